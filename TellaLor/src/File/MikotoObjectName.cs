/*
 * Parses and builds object names of the form "effecter:name|parent-bone", where every part except
 * the name is optional. Parse fills the four fields, and LongName rebuilds the same syntax.
 * SafeLongName joins the parts with underscores. FindMQObject uses the parsed parts to match a
 * partial name against an object list.
 */
namespace TellaLor.File {
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class MikotoObjectName {
        string effecter;
        string name;
        string parent;
        string bone;
        public MikotoObjectName(string mikotoName) {
            this.Parse(mikotoName);
        }
        public MikotoObjectName(string e,string n, string p, string b) {
            this.effecter = e;
            this.name = n;
            this.parent = p;
            this.bone = b;
        }
        /// <summary>
        /// Example trace for "E:arm|body-b1": ':' gives effecter "E" and leaves "arm|body-b1"; '|'
        /// gives name "arm" and parent "body" and leaves "body-b1"; '-' then sets parent "body" and
        /// bone "b1". For "arm-b1", only the '-' step applies, giving name "arm" and bone "b1". A
        /// null or empty input returns before any field is assigned, so earlier values stay.
        /// </summary>
        private void Parse(string mikotoName) {
            string efName = "";
            string name = "";
            string pName = "";
            string bName = "";
                if(string.IsNullOrEmpty(mikotoName) ) { return; }
                // xxx:
                string[] names = mikotoName.Split(':');
                if (names.Length == 2) {
                    efName = names[0];
                    mikotoName = names[1];
                } else if (names.Length > 2) {
                    throw new ArgumentException("Mikoto Object Name Parse Error");
                }

                // xxx|xxx-
                names = mikotoName.Split('|');
                if (names.Length == 2) {
                    name = names[0];
                    pName = names[1].Split('-')[0];
                    mikotoName = names[1];
                } else if (names.Length > 2) {
                    throw new ArgumentException("Mikoto Object Name Parse Error");
                } 

                // xxx-
                names = mikotoName.Split('-');
                if (names.Length == 2) {
                    // Without a '|' part the text before '-' is the name, and otherwise it is the
                    // parent.
                    if (string.IsNullOrEmpty(name)) {
                        name = names[0];
                    } else {
                        pName = names[0];
                    }
                    bName = names[1];
                } else if (names.Length > 2) {
                    throw new ArgumentException("Mikoto Object Name Parse Error");
                }

                // With no separators at all, the whole remaining string is the name.
                if (string.IsNullOrEmpty(name)) {
                    name = mikotoName;
                }
                this.effecter = efName;
                this.name = name;
                this.parent = pName;
                this.bone = bName;
        }

        public string Effecter {
            get {
                return this.effecter;
            }
            set {
                this.effecter = value;
            }
        }
        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }
        public string Parent {
            get {
                return this.parent;
            }
            set {
                this.parent = value;
            }
        }
        public string Bone {
            get {
                return this.bone;
            }
            set {
                this.bone = value;
            }
        }
        public string LongName {
            get {
                StringBuilder sb = new StringBuilder();
                // An empty name yields an empty string even when the other parts are set.
                if (string.IsNullOrEmpty(this.name) ) { return ""; }
                if (!string.IsNullOrEmpty(this.effecter)) { sb.Append(this.effecter); sb.Append(':'); }
                sb.Append(this.name);
                if (!string.IsNullOrEmpty(this.parent)) { sb.Append('|'); sb.Append(this.parent); }
                if (!string.IsNullOrEmpty(this.bone)) { sb.Append('-'); sb.Append(this.bone); }
                return sb.ToString();
            }
            set {
                this.Parse(value);
            }
        }
        /// <summary>
        /// Every separator becomes '_', so unlike LongName this text would parse back as one plain
        /// name.
        /// </summary>
        public string SafeLongName {
            get {
               StringBuilder sb = new StringBuilder();
                if (string.IsNullOrEmpty(this.name) ) { return ""; }
                if (!string.IsNullOrEmpty(this.effecter)) { sb.Append(this.effecter); sb.Append('_'); }
                sb.Append(this.name);
                if (!string.IsNullOrEmpty(this.parent)) { sb.Append('_'); sb.Append(this.parent); }
                if (!string.IsNullOrEmpty(this.bone)) { sb.Append('_'); sb.Append(this.bone); }
                return sb.ToString();
           }
        }
        /// <summary>
        /// Name must match exactly, while an empty effecter, parent or bone in the query matches
        /// anything. For example, the query "arm" finds "E:arm|body-b1". Returns the first matching
        /// index, or -1 when none matches.
        /// </summary>
        public static int FindMQObject( IList<MQObject> objList,MikotoObjectName name) {
            int objCount = objList.Count;
            for (int i = 0; i < objCount; i++) {
                MikotoObjectName saveName = new MikotoObjectName(objList[i].name);
                if (name.Name == saveName.Name) {
                    if (string.IsNullOrEmpty(name.Effecter) || name.Effecter == saveName.Effecter) {
                        if (string.IsNullOrEmpty(name.Parent) || name.Parent == saveName.Parent) {
                            if (string.IsNullOrEmpty(name.Bone) || name.Bone == saveName.Bone) {
                                    return i;
                            }
                        }
                    }
                }
            }
            return -1;

        }
    }
}
