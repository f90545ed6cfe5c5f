/*
 * Checks the vertex weights of a model's skinned meshes against limits the user picks, and shows
 * the findings as text. The constructor copies the saved settings from AppConfig into the
 * controls, and FormClosing copies them back. The Model property must be set before the run button
 * is clicked. runButton_Click passes each node to CheckSkinMesh. That method groups the skin's
 * per-bone weights by vertex into VertexWeight objects, runs each enabled check, and all checks
 * append to one shared StringBuilder that ResultForm then displays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TellaLor.Scene;

namespace MikotoToFBX
{
	public partial class CheckSkinForm : Form
	{
		/// <summary>
		/// InitializeComponent must come first because it creates the controls. Each
		/// NumericUpDown.Value assignment throws ArgumentOutOfRangeException if the config value
		/// lies outside the designer range: 0.001–0.999 for min, 1.001–2 for max, and at least 2
		/// for count.
		/// </summary>
		public CheckSkinForm(AppConfig config)
		{
			InitializeComponent();
			this.config = config;
			checkMinWeightCheckBox.Checked = config.CheckMinTotalWeight;
			checkMinWeightNumericUpDown.Value = (decimal)config.CheckMinTotalWeightValue;
			checkMaxWeightCheckBox.Checked = config.CheckMaxTotalWeight;
			checkMaxWeightNumericUpDown.Value = (decimal)config.CheckMaxTotalWeightValue;
			checkWeightCountCheckBox.Checked = config.CheckWeightCount;
			checkWeightCountNumericUpDown.Value = config.CheckWeightCountValue;
			checkNoWeightCheckBox.Checked = config.CheckNoWeight;
		}

		/// <summary>
		/// Holds every bone influence on one vertex in two parallel lists, where NodeList[i] pairs
		/// with WeightList[i], plus their running sum.
		/// </summary>
		private class VertexWeight
		{

			private bool assign;
			private float totalWeight = 0;
			private List<Node> nodeList = new List<Node>();
			private List<float> weightList = new List<float>();
			public VertexWeight()
			{
				// The read-only wrappers are views over the live lists, so later Add calls show
				// through NodeList and WeightList without rebuilding them.
				readOnlyNodeList = new System.Collections.ObjectModel.ReadOnlyCollection<Node>(nodeList);
				readOnlyWeightList = new System.Collections.ObjectModel.ReadOnlyCollection<float>(weightList);
			}

			public void Add(Node node, float weight)
			{
				// Set on any Add, even one with weight 0, so Assign means "listed by some bone",
				// not "has nonzero weight".
				assign = true;
				// For example, Add(a, 0.5f) and then Add(b, 0.3f) give TotalWeight 0.8.
				totalWeight += weight;
				nodeList.Add(node);
				weightList.Add(weight);
			}

			public bool Assign
			{
				get { return assign; }
			}

			public float TotalWeight
			{
				get { return totalWeight; }
			}

			private System.Collections.ObjectModel.ReadOnlyCollection<Node> readOnlyNodeList;
			public System.Collections.Generic.IList<Node> NodeList
			{
				get { return readOnlyNodeList; }
			}

			private System.Collections.ObjectModel.ReadOnlyCollection<float> readOnlyWeightList;
			public System.Collections.Generic.IList<float> WeightList
			{
				get { return readOnlyWeightList; }
			}
		}

		private AppConfig config;

		private void checkMinWeightCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			checkMinWeightNumericUpDown.Enabled = checkMinWeightCheckBox.Checked;
		}

		private void checkMaxWeightCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			checkMaxWeightNumericUpDown.Enabled = checkMaxWeightCheckBox.Checked;

		}

		private void checkWeightCountCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			checkWeightCountNumericUpDown.Enabled = checkWeightCountCheckBox.Checked;
		}

		/// <summary>
		/// Set-only; runButton_Click reads it, so it must be non-null before a run.
		/// </summary>
		TellaLor.Scene.Model mikotoModel;
		public TellaLor.Scene.Model Model
		{
			set { mikotoModel = value; }
		}

		/// <summary>
		/// Reports vertices whose summed weight is strictly below the threshold. A vertex with no
		/// weights has total 0, so it is reported here too. With threshold 0.999, a total of 0.998
		/// is listed and 0.999 is not.
		/// </summary>
		void CheckMinWeight(TellaLor.Scene.Mesh mesh, VertexWeight[] weightList, StringBuilder message) 
		{
			message.Append("・合計ウェイト値の下限をチェック\r\n");
			int vertexCount = mesh.VertexList.Count;
			float checkValue = (float)checkMinWeightNumericUpDown.Value;
			bool find = false;
			for (int idx = 0; idx < vertexCount; ++idx)
			{
				if (weightList[idx].TotalWeight < checkValue)
				{
					find = true;
					message.Append("Index[");
					message.Append(idx);
					message.Append("]: ");
					message.Append("TotalWeight(");
					message.Append(weightList[idx].TotalWeight);
					message.Append("): ");
					message.Append("Position ");
					message.Append(mesh.VertexList[idx].ToString());
					message.Append("\r\n");
				}
			}
			// Writes "なし" when nothing matched, so every enabled check still gets a body under its
			// heading.
			if (!find)
			{
				message.Append("なし\r\n");
			}
			message.Append("\r\n");
		}

		/// <summary>
		/// Strict greater-than: with the default 1.001, a total of 1.0 or 1.001 passes and 1.002 is
		/// listed.
		/// </summary>
		void CheckMaxWeight(TellaLor.Scene.Mesh mesh, VertexWeight[] weightList, StringBuilder message) 
		{
			message.Append("・合計ウェイト値の上限をチェック\r\n");
			int vertexCount = mesh.VertexList.Count;
			float checkValue = (float)checkMaxWeightNumericUpDown.Value;
			bool find = false;
			for (int idx = 0; idx < vertexCount; ++idx)
			{
				if (weightList[idx].TotalWeight > checkValue)
				{
					find = true;
					message.Append("Index[");
					message.Append(idx);
					message.Append("]: ");
					message.Append("TotalWeight(");
					message.Append(weightList[idx].TotalWeight);
					message.Append("): ");
					message.Append("Position ");
					message.Append(mesh.VertexList[idx].ToString());
					message.Append("\r\n");
				}
			}
			if (!find)
			{
				message.Append("なし\r\n");
			}
			message.Append("\r\n");
		}

		/// <summary>
		/// Lists vertices with more influences than the limit, followed by each bone name and
		/// weight. With limit 2, a vertex with three entries is reported. The same node added twice
		/// counts twice.
		/// </summary>
		void CheckWeightCount(TellaLor.Scene.Mesh mesh, VertexWeight[] weightList, StringBuilder message)
		{
			message.Append("・ウェイト数のチェック\r\n");
			int vertexCount = mesh.VertexList.Count;
			int checkValue = (int)checkWeightCountNumericUpDown.Value;
			bool find = false;
			for (int idx = 0; idx < vertexCount; ++idx)
			{
				var weight = weightList[idx];
				int count = weight.NodeList.Count;
				if (count > checkValue)
				{
					find = true;
					message.Append("Index[");
					message.Append(idx);
					message.Append("]: ");
					message.Append("Position ");
					message.Append(mesh.VertexList[idx].ToString());
					message.Append("\r\n");
					int weightIdx;
					for (weightIdx = 0; weightIdx < count; ++weightIdx)
					{
						message.Append("    ");
						message.Append("Node:");
						message.Append(weight.NodeList[weightIdx].Name);
						message.Append(" Weight(");
						message.Append(weight.WeightList[weightIdx]);
						message.Append(")\r\n");
					}
				}
			}
			if (!find)
			{
				message.Append("なし\r\n");
			}
			message.Append("\r\n");
		}

		/// <summary>
		/// Tests Assign rather than TotalWeight, so a vertex given only zero weights is skipped
		/// here even though CheckMinWeight reports it.
		/// </summary>
		void CheckNoWeight(TellaLor.Scene.Mesh mesh, VertexWeight[] weightList, StringBuilder message)
		{
			message.Append("・ウェイトが設定されていない頂点のチェック\r\n");
			int vertexCount = mesh.VertexList.Count;
			bool find = false;
			for (int idx = 0; idx < vertexCount; ++idx)
			{
				if (!weightList[idx].Assign)
				{
					find = true;
					message.Append("Index[");
					message.Append(idx);
					message.Append("]: ");
					message.Append("Position ");
					message.Append(mesh.VertexList[idx].ToString());
					message.Append("\r\n");
				}
			}
			if (!find)
			{
				message.Append("なし\r\n");
			}
			message.Append("\r\n");
		}

		/// <summary>
		/// Nodes without a mesh or skin deform are skipped with no header. Every vw.index must lie
		/// in 0..vertexCount-1, or the weightList lookup throws IndexOutOfRangeException.
		/// </summary>
		void CheckSkinMesh(Node node, StringBuilder message)
		{
			var mesh = node.Mesh;
			if (mesh == null)
				return;
			var skinDeform = mesh.SkinDeform;
			if (skinDeform == null)
				return;
			message.Append("----");
			message.Append(node.Name);
			message.Append("----\r\n");

			int vertexCount = mesh.VertexList.Count;
			VertexWeight[] weightList = new VertexWeight[vertexCount];
			for (int idx = 0; idx < vertexCount; ++idx)
			{
				weightList[idx] = new VertexWeight();
			}
			// ウェイトを振り分ける
			foreach (var nodeweight in skinDeform.NodeWeightList)
			{
				foreach (var vw in nodeweight.WeightList)
				{
					weightList[vw.index].Add(nodeweight.Node, vw.weight);
				}
			}

			// The checks run in a fixed order (min, max, count, unweighted), and each appends its
			// own section under this node's header.
			if (checkMinWeightCheckBox.Checked)
			{
				CheckMinWeight(mesh, weightList, message);
			}

			if (checkMaxWeightCheckBox.Checked)
			{
				CheckMaxWeight(mesh, weightList, message);
			}

			if (checkWeightCountCheckBox.Checked)
			{
				CheckWeightCount(mesh, weightList, message);
			}

			if (checkNoWeightCheckBox.Checked)
			{
				CheckNoWeight(mesh, weightList, message);
			}

			message.Append("\r\n");
		}

		private void runButton_Click(object sender, EventArgs e)
		{
			StringBuilder message = new StringBuilder();

			foreach (var node in mikotoModel.NodeList)
			{
				CheckSkinMesh(node, message);
			}

			// ShowDialog blocks until the result window closes; using then disposes it.
			using (var showResult = new ResultForm())
			{
				showResult.ResultText = message.ToString();
				showResult.ShowDialog();
			}
		}

		/// <summary>
		/// Settings are written back on every close, whether or not a check was run.
		/// </summary>
		private void CheckSkinForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			config.CheckMinTotalWeight = checkMinWeightCheckBox.Checked;
			config.CheckMinTotalWeightValue = (float)checkMinWeightNumericUpDown.Value;

			config.CheckMaxTotalWeight = checkMaxWeightCheckBox.Checked;
			config.CheckMaxTotalWeightValue = (float)checkMaxWeightNumericUpDown.Value;

			config.CheckWeightCount = checkWeightCountCheckBox.Checked;
			config.CheckWeightCountValue = (int)checkWeightCountNumericUpDown.Value;

			config.CheckNoWeight = checkNoWeightCheckBox.Checked;
		}
	}
}
