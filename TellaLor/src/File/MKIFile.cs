/*
 * Parses a text file of nested brace blocks into a tree of value-type structs. The tree is a
 * character holding a skeleton of locators and bones, plus polygons that each carry one bone
 * deform built from weight blocks pairing vertex indices with floats. Load opens the file through
 * the util field, checks the header line, and hands each Character block to a chain of nested
 * readers, one per block kind. Every reader pulls lines from that same util, so it acts as the
 * shared cursor, and each reader must return exactly at its own closing brace for its caller to
 * stay in step. Results are read through Character and WorkDir after Load returns.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using TellaLor.Math;

namespace TellaLor.File {
    /// <summary>
    /// When ReadWeightBlock builds this, the two lists always end with the same length. Each weight
    /// line adds to both only after all of its tokens have been checked.
    /// </summary>
    public struct MKIWeight {
        public string coordinate;
        public List<int> vertexIdxList;
        public List<float> weightList;
    }
    /// <summary>
    /// start and end are kept as raw text; nothing here resolves them to other bones or locators.
    /// </summary>
    public struct MKIBone {
        public string name;
        public string coordinate;
        /// <summary>
        /// Both quaternions stay at the struct default when their line is absent from the Bone
        /// block.
        /// </summary>
        public Quaternion srot;
        public Quaternion rot;
        public string start;
        public string end;
    }
    public struct MKIBoneDeform {
        public string name;
        public List<MKIWeight> weightList;
    }
    public struct MKIPolygon {
        public string name;
        public string coordinate;
        /// <summary>
        /// Left at its default, with null name and weightList, when the Polygon block has no
        /// BoneDeform line.
        /// </summary>
        public MKIBoneDeform deform;
    }
    public struct MKILocate {
        public string name;
        public string coordinate;
        /// <summary>
        /// Either vector stays at its default when its line is absent from the Locate block.
        /// </summary>
        public Vector3 pos;
        public Vector3 spos;
    }
    public struct MKISkelton {
        public string name;
        public List<MKILocate> locateList;
        public List<MKIBone> boneList;
    }
    public struct MKICharacter {
        public string name;
        public string coordinate;
        /// <summary>
        /// Stays the default struct, with null name and lists, when the Character block has no
        /// Skelton line.
        /// </summary>
        public MKISkelton skelton;
        public List<MKIPolygon> polygonList;
    }

    /// <summary>
    /// Reader for the Mikoto intermediate character format; it keeps only the last Character block
    /// found.
    /// </summary>
    public class MKIFile {

        /// <summary>
        /// Created anew on every Load and closed in its finally, so the block readers can only run
        /// inside Load.
        /// </summary>
        MikotoFileUtil util;

        /// <summary>
        /// Load never resets this field. A file with no Character block keeps the value from an
        /// earlier Load, or the default struct with null strings and lists if there was none.
        /// </summary>
        MKICharacter character;

        /// <summary>
        /// Assigned before the header check, so it is updated even when Load later throws.
        /// </summary>
        string workDir;

        public MKIFile() {
        }
        public void Load(string fileName) {
            util = new MikotoFileUtil();
            util.Open(fileName);

            try {
                //ファイル名を絶対パスに変換して、ディレクトリ名を取得する
                //カレントディレクトリの問題処理のため
                string fullPath = Path.GetFullPath(fileName);
                // The directory is taken from the absolute path so that later relative lookups do not
                // depend on the current directory.
                workDir = Path.GetDirectoryName(fullPath);

                // The text is compared exactly, so trailing spaces or any other version text
                // reject the file.
                if (util.ReadLine() != "Mikoto Intermediate Ver 1") {
                    throw new Exception("1st line != Mikoto Intermediate Ver 1");
                }

                // Top-level lines other than Character are skipped without error, unlike inside
                // blocks, where unknown keywords throw.
                for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null; toka = util.ReadNextTokenList()) {
                    if (toka[0].tokenValue == "Character") {
                        util.CheckBlock(toka, 0, "Character");
                        character = ReadCharacterBlock();

                        // The Character block's own closing brace is consumed by the nested read, so
                        // this line is expected to be the outer closing brace; running out of input
                        // here is allowed.
                        toka = util.ReadNextTokenList();
                        if (toka != null) {
                            util.CheckToken(toka, 0, "}");
                        }
                    }
                }
            }
            finally {
                util.Close();
            }
        }

        /// <summary>
        /// Every nested reader below stops at the first line starting with a closing brace and
        /// throws on any keyword it does not know.
        /// </summary>
        MKICharacter ReadCharacterBlock() {
            // Created with new, so skelton starts as the default struct with null lists until a
            // Skelton line is read.
            MKICharacter cha = new MKICharacter();
            //structですから、ゼロクリアして、まっさらにしておきましょう
            cha.name = "";
            cha.coordinate = "";
            cha.polygonList = new List<MKIPolygon>();
            // A null token list ends the loop too, so a file cut short returns a partial character
            // with no error.
            for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = util.ReadNextTokenList()) {
                // Only the first token picks the case. Lines such as name = value have token 1
                // checked as = and take the value from token 2.
                switch (toka[0].tokenValue) {
                case "name":
                    util.CheckToken(toka, 1, "=");
                    cha.name = util.TokenToString(toka, 2);
                    break;
                case "coordinate":
                    util.CheckToken(toka, 1, "=");
                    cha.coordinate = util.TokenToString(toka, 2);
                    break;
                case "Skelton":
                    util.CheckToken(toka, 0, "Skelton");
                    // A second Skelton block replaces the first one instead of merging with it.
                    cha.skelton = ReadSkeltonBlock();
                    break;
                case "Polygon":
                    util.CheckToken(toka, 0, "Polygon");
                    MKIPolygon poly = ReadPolygonBlock();
                    cha.polygonList.Add(poly);
                    break;
                default:
                    // UnkwonLine always throws, so the break after it is never reached and the
                    // whole load is aborted.
                    UnkwonLine();
                    break;
                }
            }
            return cha;
        }
        MKISkelton ReadSkeltonBlock() {
            // Not created with new, so every field must be assigned before the return for the
            // struct to count as definitely assigned.
            MKISkelton skelton;
            //structですから、ゼロクリアして、まっさらにしておきましょう
            skelton.name = "";
            // Fresh lists for each block, so locators and bones keep the order in which they were
            // read.
            skelton.locateList = new List<MKILocate>();
            skelton.boneList = new List<MKIBone>();
            for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = util.ReadNextTokenList()) {
                switch (toka[0].tokenValue) {
                case "name":
                    util.CheckToken(toka, 1, "=");
                    skelton.name = util.TokenToString(toka, 2);
                    break;
                case "Locate":
                    util.CheckBlock(toka, 0, "Locate");
                    MKILocate locate = ReadLocateBlock();
                    skelton.locateList.Add(locate);
                    break;
                case "Bone":
                    util.CheckBlock(toka, 0, "Bone");
                    MKIBone bone = ReadBoneBlock();
                    skelton.boneList.Add(bone);
                    break;
                default:
                    UnkwonLine();
                    break;
                }
            }
            return skelton;
        }
        MKILocate ReadLocateBlock() {
            // Created with new, so pos and spos start at their defaults and only name and
            // coordinate need explicit setup.
            MKILocate loc = new MKILocate();
            //structですから、ゼロクリアして、まっさらにしておきましょう
            loc.name = "";
            loc.coordinate = "";
            for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = util.ReadNextTokenList()) {
                switch (toka[0].tokenValue) {
                case "name":
                    util.CheckToken(toka, 1, "=");
                    loc.name = util.TokenToString(toka, 2);
                    break;
                case "coordinate":
                    util.CheckToken(toka, 1, "=");
                    loc.coordinate = util.TokenToString(toka, 2);
                    break;
                case "spos":
                    util.CheckToken(toka, 1, "=");
                    // The trailing true is passed through to the util conversion unchanged.
                    loc.spos = util.TokenToVector3(toka, 2, true);
                    break;
                case "pos":
                    util.CheckToken(toka, 1, "=");
                    loc.pos = util.TokenToVector3(toka, 2, true);
                    break;
                default:
                    UnkwonLine();
                    break;
                }
            }
            return loc;
        }
        MKIBone ReadBoneBlock() {
            // start and end start as empty strings, so a bone without those lines never yields
            // null text.
            MKIBone bone = new MKIBone();
            //structですから、ゼロクリアして、まっさらにしておきましょう
            bone.name = "";
            bone.coordinate = "";
            bone.start = "";
            bone.end = "";
            for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = util.ReadNextTokenList()) {
                switch (toka[0].tokenValue) {
                case "name":
                    util.CheckToken(toka, 1, "=");
                    bone.name = util.TokenToString(toka, 2);
                    break;
                case "coordinate":
                    util.CheckToken(toka, 1, "=");
                    bone.coordinate = util.TokenToString(toka, 2);
                    break;
                case "start":
                    util.CheckToken(toka, 1, "=");
                    bone.start = util.TokenToString(toka, 2);
                    break;
                case "end":
                    util.CheckToken(toka, 1, "=");
                    bone.end = util.TokenToString(toka, 2);
                    break;
                case "srot":
                    util.CheckToken(toka, 1, "=");
                    bone.srot = util.TokenToQuaternion(toka, 2, true);
                    break;
                case "rot":
                    util.CheckToken(toka, 1, "=");
                    bone.rot = util.TokenToQuaternion(toka, 2, true);
                    break;
                default:
                    UnkwonLine();
                    break;
                }
            }
            return bone;
        }
        MKIPolygon ReadPolygonBlock() {
            // Created with new, so deform stays the default struct until a BoneDeform line is
            // read.
            MKIPolygon poly = new MKIPolygon();
            //structですから、ゼロクリアして、まっさらにしておきましょう
            poly.name = "";
            poly.coordinate = "";
            for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = util.ReadNextTokenList()) {
                switch (toka[0].tokenValue) {
                case "name":
                    util.CheckToken(toka, 1, "=");
                    poly.name = util.TokenToString(toka, 2);
                    break;
                case "coordinate":
                    util.CheckToken(toka, 1, "=");
                    poly.coordinate = util.TokenToString(toka, 2);
                    break;
                case "BoneDeform":
                    util.CheckBlock(toka, 0, "BoneDeform");
                    MKIBoneDeform deform = ReadBoneDeformBlock();
                    // Only one deform is kept per polygon; a later BoneDeform block overwrites an
                    // earlier one.
                    poly.deform = deform;
                    break;
                default:
                    UnkwonLine();
                    break;
                }
            }
            return poly;
        }
        MKIBoneDeform ReadBoneDeformBlock() {
            // Declared without new, so both fields must be assigned here for the return to
            // compile.
            MKIBoneDeform deform;
            //structですから、ゼロクリアして、まっさらにしておきましょう
            deform.name = "";
            deform.weightList = new List<MKIWeight>();
            for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = util.ReadNextTokenList()) {
                switch (toka[0].tokenValue) {
                case "name":
                    util.CheckToken(toka, 1, "=");
                    deform.name = util.TokenToString(toka, 2);
                    break;
                case "Weight":
                    util.CheckBlock(toka, 0, "Weight");
                    MKIWeight weight = ReadWeightBlock();
                    deform.weightList.Add(weight);
                    break;
                default:
                    UnkwonLine();
                    break;
                }
            }
            return deform;
        }
        MKIWeight ReadWeightBlock() {
            // Declared without new, so all three fields are assigned before the loop to make the
            // struct definitely assigned.
            MKIWeight weight;
            //structですから、ゼロクリアして、まっさらにしておきましょう
            weight.coordinate = "";
            weight.vertexIdxList = new List<int>();
            weight.weightList = new List<float>();
            for (MQTokenaizer toka = util.ReadNextTokenList(); toka != null && toka[0].type != MQTokenType.R_BRACE; toka = util.ReadNextTokenList()) {
                switch (toka[0].tokenValue) {
                // Both spellings are accepted and set the same field.
                case "cooridnate":
                    util.CheckToken(toka, 1, "=");
                    weight.coordinate = util.TokenToString(toka, 2);
                    break;
                case "coordinate":
                    util.CheckToken(toka, 1, "=");
                    weight.coordinate = util.TokenToString(toka, 2);
                    break;
                default:
                    // A weight line has the form index ( weight ); entries go into the two lists
                    // at the same position, so they stay paired.
                    if (toka[0].type == MQTokenType.NUM) {
                        int vtx = int.Parse(toka[0].tokenValue);
                        util.CheckToken(toka, 1, "(");
                        // The invariant culture makes 0.5 parse the same whatever decimal
                        // separator the machine's locale uses.
                        float wei = float.Parse(toka[2].tokenValue, CultureInfo.InvariantCulture);
                        util.CheckToken(toka, 3, ")");
                        weight.vertexIdxList.Add(vtx);
                        weight.weightList.Add(wei);
                    }
                    else {
                        // Any other first token, such as a string or a brace-free keyword not
                        // matched above, ends the load with an exception.
                        UnkwonLine();
                    }
                    break;
                }
            }
            return weight;
        }

        /// <summary>
        /// The message carries only the util line number, not the text of the rejected line.
        /// </summary>
        void UnkwonLine() {
            throw new Exception("Unkown Line:" + util.LineNumber);
        }

        /// <summary>
        /// Returns a copy of the struct, but its lists are shared references, so edits to their
        /// contents are seen by later reads.
        /// </summary>
        public MKICharacter Character {
            get {
                return character;
            }
        }

        /// <summary>
        /// Null until Load has run; afterwards it is the directory of the last loaded file.
        /// </summary>
        public string WorkDir {
            get {
                return workDir;
            }
        }
    }
}
