/*
 * Reads a Shift_JIS text file as a series of token lines and converts those tokens into strings,
 * numbers, vectors and quaternions, checking each one. Open creates the reader and resets the line
 * counter and end flag. ReadNextTokenList needs Open to have been called first, because it uses
 * the reader without a null check. ReadLine and ReadNextTokenList advance the same reader and
 * counter, so LineNumber stays in step whichever one is used. The checking and conversion methods
 * each take a token list and an index, and throw an Exception when the token is missing or has the
 * wrong kind.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using TellaLor.Math;

namespace TellaLor.File
{
    // MikotoFormatFile用ユーティリティ
    internal class MikotoFileUtil
    {
        /// <summary>
        /// Null until Open and again after Close; while it is null, ReadLine returns null.
        /// </summary>
        private StreamReader sr;
        /// <summary>
        /// Counts every read since Open, including blank lines that ReadNextTokenList skips and a
        /// read that hits the end of the stream.
        /// </summary>
        private int lineIdx;
        /// <summary>
        /// Set once an Eof line is read; after that, ReadNextTokenList returns null without
        /// touching the stream until Open resets it.
        /// </summary>
        private bool readEnd;

        //----------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //----------------------------------------------------------
        public MikotoFileUtil()
        {
        }

        //----------------------------------------------------------
        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        //----------------------------------------------------------
        public void Open(string fileName)
        {
            // The counter and end flag are reset here, so one instance can read several files one
            // after another.
            sr = new StreamReader(fileName, Encoding.GetEncoding("Shift_JIS"));
            lineIdx = 0;
            readEnd = false;
        }

        //----------------------------------------------------------
        /// <summary>
        /// ファイルを閉じる
        /// </summary>
        //----------------------------------------------------------
        public void Close()
        {
            // A second Close, or a Close before Open, does nothing because of this null check.
            if (sr != null) {
                sr.Close();
                sr = null;
            }
        }

        //---------------------------------------------------------
        /// <summary>
        /// 一行読み込む
        /// </summary>
        /// <returns></returns>
        //---------------------------------------------------------
        public string ReadLine()
        {
            if (sr != null) {
                // The counter goes up before the read, so after reading the first line LineNumber
                // is 1.
                lineIdx++;
                return sr.ReadLine();
            } else {
                return null;
            }
        }

        //---------------------------------------------------------
        /// <summary>
        /// トークンリストを取得
        /// １行分のトークンリストを取得する
        /// </summary>
        /// <returns></returns>
        //---------------------------------------------------------
        public MQTokenaizer ReadNextTokenList()
        {
            // Once Eof has been seen, every later call returns null at once.
            if (readEnd) { return null; }
            string s = sr.ReadLine();
            lineIdx++;
            MQTokenaizer tokenaizer = new MQTokenaizer(s);
            // Lines that give no tokens, such as blank lines, are skipped. If the stream ends
            // inside this loop, it throws "No MQToken", so a file read this way must end with an
            // Eof line.
            while (tokenaizer.Count == 0) {
                s = sr.ReadLine();
                lineIdx++;
                if (s == null) {
                    throw new Exception("No MQToken");
                }
                tokenaizer = new MQTokenaizer(s);
            }
            // Only the first token is compared. A null result therefore means the Eof line was
            // reached, not the physical end of the stream.
            if (tokenaizer[0].tokenValue == "Eof") {
                readEnd = true;
                return null;
            }
            return tokenaizer;
        }

        //---------------------------------------------------------
        /// <summary>
        /// トークンチェック
        /// </summary>
        /// <param name="tokenaizer"></param>
        /// <param name="tokenIdx"></param>
        /// <param name="val"></param>
        //---------------------------------------------------------
        public void CheckToken(MQTokenaizer tokenaizer, int tokenIdx, string val)
        {
            // Checks the index before using the indexer. For example, with Count 3, index 3 throws
            // here.
            if (tokenaizer.Count <= tokenIdx) {
                throw new Exception("tokenaizer.Count <= tokenIdx");
            }
            if (tokenaizer[tokenIdx].tokenValue != val) {
                // The message includes the actual token text, which helps locate the bad input
                // together with LineNumber.
                throw new Exception("tokenaizer[" + tokenIdx + "] != " + val + "\ntoken:" + tokenaizer[tokenIdx].tokenValue);
            }
        }

        //----------------------------------------------------------
        /// <summary>
        /// トークンを文字列に
        /// </summary>
        /// <param name="tokenaizer"></param>
        /// <param name="tokenIdx"></param>
        /// <returns></returns>
        //----------------------------------------------------------
        public string TokenToString(MQTokenaizer tokenaizer, int tokenIdx)
        {
            if (tokenaizer.Count <= tokenIdx) {
                throw new Exception("tokenaizer.Count <= tokenIdx");
            }
            // Only a token of type STRNG is accepted. A number or symbol at this index throws,
            // even if its text would do.
            if (tokenaizer[tokenIdx].type != MQTokenType.STRNG) {
                throw new Exception("tokenaizer[" + tokenIdx + "] != String");
            }
            return tokenaizer[tokenIdx].tokenValue;
        }

        //----------------------------------------------------------
        /// <summary>
        /// トークンをfloatに変換
        /// </summary>
        /// <param name="tokenaizer"></param>
        /// <param name="tokenIdx"></param>
        /// <returns></returns>
        //----------------------------------------------------------
        public float TokenToFloat(MQTokenaizer tokenaizer, int tokenIdx)
        {
            if (tokenaizer.Count <= tokenIdx) {
                throw new Exception("tokenaizer.Count <= tokenIdx");
            }
            // Checks the type first, so a non-numeric token fails with this message rather than
            // with a parse error.
            if (tokenaizer[tokenIdx].type != MQTokenType.NUM) {
                throw new Exception("tokenaizer[" + tokenIdx + "] != Number");
            }
            // The files always write a dot as the decimal separator, whatever the culture.
            return float.Parse(tokenaizer[tokenIdx].tokenValue, CultureInfo.InvariantCulture);
        }

        //----------------------------------------------------------
        /// <summary>
        /// トークンをintに変換
        /// </summary>
        /// <param name="tokenaizer"></param>
        /// <param name="tokenIdx"></param>
        /// <returns></returns>
        //----------------------------------------------------------
        public int TokenToInt(MQTokenaizer tokenaizer, int tokenIdx)
        {
            if (tokenaizer.Count <= tokenIdx) {
                throw new Exception("tokenaizer.Count <= tokenIdx");
            }
            if (tokenaizer[tokenIdx].type != MQTokenType.NUM) {
                throw new Exception("tokenaizer[" + tokenIdx + "] != Number");
            }
            // A NUM token written with a decimal point, such as "1.5", makes int.Parse throw
            // FormatException, so only whole-number tokens may be read here.
            return int.Parse(tokenaizer[tokenIdx].tokenValue);
        }

        //---------------------------------------------------------
        /// <summary>
        /// トークンをVector3に変換
        /// </summary>
        /// <param name="tokenaizer"></param>
        /// <param name="tokenIdx"></param>
        /// <param name="comma"></param>
        /// <returns></returns>
        //---------------------------------------------------------
        public Vector3 TokenToVector3(MQTokenaizer tokenaizer, int tokenIdx, bool comma)
        {
            // tokenIdx is a local copy, so the caller's index does not advance. With commas the
            // vector takes seven tokens, "( x , y , z )"; without them it takes five. For example,
            // starting at 2 with comma false reads tokens 2 to 6.
            Vector3 vec = new Vector3();
            CheckToken(tokenaizer, tokenIdx++, "(");
            vec.x = TokenToFloat(tokenaizer, tokenIdx++);
            if (comma) { CheckToken(tokenaizer, tokenIdx++, ","); }
            vec.y = TokenToFloat(tokenaizer, tokenIdx++);
            if (comma) { CheckToken(tokenaizer, tokenIdx++, ","); }
            vec.z = TokenToFloat(tokenaizer, tokenIdx++);
            CheckToken(tokenaizer, tokenIdx++, ")");
            return vec;
        }

        //---------------------------------------------------------
        /// <summary>
        /// トークンをQuaternionに変換
        /// </summary>
        /// <param name="tokenaizer"></param>
        /// <param name="tokenIdx"></param>
        /// <param name="comma"></param>
        /// <returns></returns>
        //---------------------------------------------------------
        public Quaternion TokenToQuaternion(MQTokenaizer tokenaizer, int tokenIdx, bool comma)
        {
            // Reads x, y, z, w in that order between parentheses. This takes nine tokens with
            // commas and six without; any missing token or wrong separator throws through
            // CheckToken or TokenToFloat.
            Quaternion q = new Quaternion();
            CheckToken(tokenaizer, tokenIdx++, "(");
            q.x = TokenToFloat(tokenaizer, tokenIdx++);
            if (comma) { CheckToken(tokenaizer, tokenIdx++, ","); }
            q.y = TokenToFloat(tokenaizer, tokenIdx++);
            if (comma) { CheckToken(tokenaizer, tokenIdx++, ","); }
            q.z = TokenToFloat(tokenaizer, tokenIdx++);
            if (comma) { CheckToken(tokenaizer, tokenIdx++, ","); }
            q.w = TokenToFloat(tokenaizer, tokenIdx++);
            CheckToken(tokenaizer, tokenIdx++, ")");
            return q;
        }

        //---------------------------------------------------------
        /// <summary>
        /// ブロック開始チェック
        /// </summary>
        /// <param name="tokenaizer"></param>
        /// <param name="tokenIdx"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        //---------------------------------------------------------
        public void CheckBlock(MQTokenaizer tokenaizer, int tokenIdx, string block)
        {
            // Both the block name and the token after it must exist. For example, name "Object" at
            // index 0 needs a left brace at index 1.
            if (tokenaizer.Count <= tokenIdx + 1) {
                throw new Exception("tokenaizer.Count <= tokenIdx + 1");
            }
            // The name is compared by text, but the brace is compared by token type.
            if (tokenaizer[tokenIdx].tokenValue != block ||
                tokenaizer[tokenIdx + 1].type != MQTokenType.L_BRACE)
            {
                throw new Exception("Not Block");
            }
        }

        /// <summary>
        /// After ReadNextTokenList, this gives the 1-based number of the line it just returned.
        /// </summary>
        public int LineNumber { get { return lineIdx; } }
    }
}
