/*
 * Parses a text motion file into a list of MKMMotion clips. Load opens the file through the util
 * field and walks its token lines; each Motion line hands control to ReadMotionBlock, which reads
 * further lines from the same util and passes Vector, Quaternion and String headers to their own
 * readers. Each reader consumes lines up to and including its closing brace line, so the nesting
 * of blocks is tracked only by which method is reading from util at the time. The block readers
 * therefore depend on Load having set util first, and the parsed clips are exposed read-only
 * through MotionList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using TellaLor.Math;

namespace TellaLor.File
{
    /// <summary>
    /// Animation clip: endFrame is the last frame, and loop marks whether playback repeats.
    /// </summary>
    public struct MKMMotion {
        public string name;
        public int endFrame;
        public bool loop;

        /// <summary>
        /// Each list holds that clip's tracks of one value type in the order they appear in the
        /// file.
        /// </summary>
        public List<MKMVector> vectorMotionList;
        public List<MKMQuaternion> quaternionMotionList;
        public List<MKMString> stringMotionList;
    }
    /// <summary>
    /// keyFrameList and vectorList are matched by position, one key value per frame number.
    /// </summary>
    public struct MKMVector {
        public string name;
        public string cls;
        public string member;
        public string curve;
        public List<int> keyFrameList;
        public List<Vector3> vectorList;
    }
    /// <summary>
    /// Same shape as MKMVector, but each key value is a quaternion, and keyFrameList and
    /// quaternionList are matched by position.
    /// </summary>
    public struct MKMQuaternion {
        public string name;
        public string cls;
        public string member;
        public string curve;
        public List<int> keyFrameList;
        public List<Quaternion> quaternionList;
    }
    /// <summary>
    /// Has no curve field; keyFrameList and stringList are matched by position, one string per
    /// frame number.
    /// </summary>
    public struct MKMString {
        public string name;
        public string cls;
        public string member;
        public List<int> keyFrameList;
        public List<string> stringList;
    }
    /// <summary>
    /// Reads a motion file made of Motion blocks, each holding Vector, Quaternion and String tracks
    /// of keyframes.
    /// </summary>
    public class MKMFile
    {
        /// <summary>
        /// Shared by Load and all the block readers, which pull lines from it in turn; it is
        /// replaced on each Load.
        /// </summary>
        private MikotoFileUtil util;

        private List<MKMMotion> motionList = new List<MKMMotion>();

        private ReadOnlyCollection<MKMMotion> readOnlyMotionList;

        public MKMFile()
        {
            // ReadOnlyCollection wraps motionList rather than copying it, so motions added later
            // by Load are visible through MotionList.
            readOnlyMotionList = new ReadOnlyCollection<MKMMotion>(motionList);
        }

        /// <summary>
        /// Top-level lines other than Motion are skipped. The file is closed even when a line
        /// fails to parse.
        /// </summary>
        public void Load(string fileName)
        {
            // motionList is never cleared, so calling Load on a second file appends its motions
            // after those of the first.
            util = new MikotoFileUtil();
            util.Open(fileName);

            try
            {
                MQTokenaizer tokens = util.ReadNextTokenList();
                while (tokens != null)
                {
                    // Reads tokens[0] without checking, so an empty token list here would throw.
                    if (tokens[0].tokenValue == "Motion")
                    {
                        util.CheckToken(tokens, 0, "Motion");
                        // ReadMotionBlock consumes every line through the block's closing brace,
                        // so the next ReadNextTokenList call returns the first line after the
                        // block.
                        MKMMotion motion = ReadMotionBlock();
                        motionList.Add(motion);
                    }
                    tokens = util.ReadNextTokenList();
                }
            }
            finally
            {
                util.Close();
            }
        }

        /// <summary>
        /// Reads lines until a line that starts with } or the end of the file. Fields that are
        /// never set keep their defaults: an empty name, endFrame 0 and loop false.
        /// </summary>
        public MKMMotion ReadMotionBlock()
        {
            // All three lists are created before any line is read, so a block with no tracks still
            // gives empty, non-null lists.
            MKMMotion blk = new MKMMotion();
            blk.name = "";
            blk.vectorMotionList = new List<MKMVector>();
            blk.quaternionMotionList = new List<MKMQuaternion>();
            blk.stringMotionList = new List<MKMString>();
            // The closing brace line is consumed by this loop and not handed back, and reaching
            // the end of the file ends the block the same way a brace would.
            for (MQTokenaizer tokens = util.ReadNextTokenList(); tokens != null && tokens[0].type != MQTokenType.R_BRACE; tokens = util.ReadNextTokenList())
            {
                if (tokens[0].tokenValue == "name")
                {
                    // Keyword lines have the form key = value: the = is checked at token 1 and the
                    // value is read from token 2.
                    util.CheckToken(tokens, 1, "=");
                    blk.name = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "endframe")
                {
                    util.CheckToken(tokens, 1, "=");
                    // A keyword given twice is not an error; the later line overwrites the earlier
                    // value.
                    blk.endFrame = util.TokenToInt(tokens, 2);
                }
                else if (tokens[0].tokenValue == "loop")
                {
                    util.CheckToken(tokens, 1, "=");
                    // Any value other than zero counts as true.
                    blk.loop = (util.TokenToInt(tokens, 2) != 0);
                }
                else if (tokens[0].tokenValue == "Vector")
                {
                    // The nested reader consumes lines through its own closing brace, so that
                    // brace does not end this Motion block and the loop resumes with the line
                    // after the sub-block.
                    util.CheckBlock(tokens, 0, "Vector");
                    MKMVector vec = ReadVectorBlock();
                    blk.vectorMotionList.Add(vec);
                }
                else if (tokens[0].tokenValue == "Quaternion")
                {
                    util.CheckBlock(tokens, 0, "Quaternion");
                    MKMQuaternion qua = ReadQuaternionBlock();
                    blk.quaternionMotionList.Add(qua);
                }
                else if (tokens[0].tokenValue == "String")
                {
                    util.CheckBlock(tokens, 0, "String");
                    MKMString str = ReadStringBlock();
                    blk.stringMotionList.Add(str);
                }
                else
                {
                    // Inside a Motion block only name, endframe, loop, Vector, Quaternion and
                    // String are accepted.
                    UnkownLine();
                }
            }
            return blk;
        }

        /// <summary>
        /// Each keyframe line is a frame number followed by a vector. Frame numbers and values are
        /// added as a pair, so both lists always have the same length.
        /// </summary>
        public MKMVector ReadVectorBlock()
        {
            MKMVector blk = new MKMVector();
            blk.name = "";
            blk.cls = "";
            blk.member = "";
            blk.curve = "";
            blk.keyFrameList = new List<int>();
            blk.vectorList = new List<Vector3>();
            for (MQTokenaizer tokens = util.ReadNextTokenList(); tokens != null && tokens[0].type != MQTokenType.R_BRACE; tokens = util.ReadNextTokenList())
            {
                if (tokens[0].tokenValue == "name")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.name = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "class")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.cls = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "member")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.member = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "curve")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.curve = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].type == MQTokenType.NUM)
                {
                    // int.Parse throws on a fractional frame number such as "1.5", even though the
                    // tokenizer accepts it.
                    int f = int.Parse(tokens[0].tokenValue);
                    Vector3 vec = util.TokenToVector3(tokens, 1, false);
                    // Keys are stored in file order without sorting or merging, so a frame number
                    // that appears twice gives two entries.
                    blk.keyFrameList.Add(f);
                    blk.vectorList.Add(vec);
                }
                else
                {
                    UnkownLine();
                }
            }
            return blk;
        }

        /// <summary>
        /// Uses the same line forms as ReadVectorBlock, except that each keyframe value is read as
        /// a quaternion starting at token 1.
        /// </summary>
        public MKMQuaternion ReadQuaternionBlock()
        {
            MKMQuaternion blk = new MKMQuaternion();
            blk.name = "";
            blk.cls = "";
            blk.member = "";
            blk.curve = "";
            blk.keyFrameList = new List<int>();
            blk.quaternionList = new List<TellaLor.Math.Quaternion>();

            // As in the other readers, this loop stops at a closing brace line or at the end of
            // the file.
            for (MQTokenaizer tokens = util.ReadNextTokenList(); tokens != null && tokens[0].type != MQTokenType.R_BRACE; tokens = util.ReadNextTokenList())
            {
                if (tokens[0].tokenValue == "name")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.name = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "class")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.cls = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "member")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.member = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "curve")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.curve = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].type == MQTokenType.NUM)
                {
                    int f = int.Parse(tokens[0].tokenValue);
                    Quaternion qua = util.TokenToQuaternion(tokens, 1, false);
                    blk.keyFrameList.Add(f);
                    blk.quaternionList.Add(qua);
                }
                else
                {
                    UnkownLine();
                }
            }
            return blk;
        }

        /// <summary>
        /// Unlike the vector and quaternion readers, this one has no curve keyword, so a curve line
        /// in a String block stops the load through UnkownLine.
        /// </summary>
        public MKMString ReadStringBlock()
        {
            MKMString blk = new MKMString();
            blk.name = "";
            blk.cls = "";
            blk.member = "";
            blk.keyFrameList = new List<int>();
            blk.stringList = new List<string>();
            for (MQTokenaizer tokens = util.ReadNextTokenList(); tokens != null && tokens[0].type != MQTokenType.R_BRACE; tokens = util.ReadNextTokenList())
            {
                if (tokens[0].tokenValue == "name")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.name = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "class")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.cls = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].tokenValue == "member")
                {
                    util.CheckToken(tokens, 1, "=");
                    blk.member = util.TokenToString(tokens, 2);
                }
                else if (tokens[0].type == MQTokenType.NUM)
                {
                    int f = int.Parse(tokens[0].tokenValue);
                    // The key value is the single token after the frame number, read as a string.
                    string str = util.TokenToString(tokens, 1);
                    blk.keyFrameList.Add(f);
                    blk.stringList.Add(str);
                }
                else
                {
                    UnkownLine();
                }
            }
            return blk;
        }

        /// <summary>
        /// Any keyword not known in the current block stops the whole load, and the message gives
        /// the current line number.
        /// </summary>
        private void UnkownLine()
        {
            throw new System.Exception("Unkown Line:" + util.LineNumber);
        }

        /// <summary>
        /// Callers cannot add or remove motions through this list, but each element is a struct, so
        /// indexing returns a copy; the track lists inside that copy are still the same List
        /// objects the file holds.
        /// </summary>
        public System.Collections.Generic.IList<MKMMotion> MotionList
        {
            get
            {
                return readOnlyMotionList;
            }
        }
    }
}
