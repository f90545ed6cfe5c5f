/*
 * Splits one line of text into a flat list of typed tokens inside the constructor, then exposes
 * them through Count and an indexer. The constructor walks the line with a single index and looks
 * at the first character of each token to pick a branch: identifier, number, quoted string, or
 * one-character punctuation. Whitespace only separates tokens. A malformed number or string, or
 * any character outside these cases, throws ArgumentException from the constructor, so no
 * half-filled tokenizer is ever handed back. The shared buffer is replaced after each
 * multi-character token so the next one starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TellaLor.File
{

    class MQTokenaizer
    {
        /// <summary>
        /// Filled only by the constructor; Count and the indexer just read it, and nothing adds or
        /// removes tokens afterwards.
        /// </summary>
        private List<MQToken> tokenList = new List<MQToken>();

        public MQTokenaizer(string line)
        {
            if (line == null) throw new ArgumentNullException("line == null");
            // An empty line is not an error; it gives a tokenizer whose Count is 0.
            if (line.Length == 0) return;
            int idx = 0;
            StringBuilder buf = new StringBuilder();

            while (idx < line.Length)
            {
                // Whitespace ends the current token but produces no token of its own.
                if (char.IsWhiteSpace(line[idx]))
                {
                    //空白
                    ++idx;
                }
                else if (char.IsLetter(line[idx]))
                {
                    //英単語
                    for (; idx < line.Length && (char.IsLetterOrDigit(line[idx]) || line[idx] == '_'); ++idx)
                    {
                        buf.Append(line[idx]);
                    }
                    // A keyword starts with a letter and then takes letters, digits and
                    // underscores, so "abc_1 x" yields "abc_1" and then "x". A leading underscore
                    // is not a letter and ends up in the default case, which throws.
                    MQToken token = new MQToken();
                    token.type = MQTokenType.KEYWORD;
                    token.tokenValue = buf.ToString();
                    tokenList.Add(token);
                    buf = new StringBuilder();
                }
                else if (line[idx] == '-' || char.IsNumber(line[idx]))
                {
                    //数値
                    if (line[idx] == '-')
                    {
                        // A minus sign must be followed directly by a digit, so "-" at the end of
                        // the line or "- 1" throws. A number can only begin with '-' or a digit,
                        // so ".5" also ends in the default case and throws.
                        buf.Append(line[idx]);
                        ++idx;
                        if (idx >= line.Length)
                        {
                            throw new ArgumentException("line[last] == '-'");
                        }
                        if (!char.IsNumber(line[idx]))
                        {
                            throw new ArgumentException("Not Number");
                        }
                    }
                    // Reads the integer part. For "-12.5" the buffer holds "-12" after this loop.
                    for (; idx < line.Length && char.IsNumber(line[idx]); ++idx)
                    {
                        buf.Append(line[idx]);
                    }
                    // A dot must be followed by at least one digit, so "3." throws while "3.25"
                    // gives one NUM token. The text is stored as written and never parsed into a
                    // number here.
                    if (idx < line.Length && line[idx] == '.')
                    {
                        buf.Append(line[idx]);
                        ++idx;
                        if (idx >= line.Length)
                        {
                            throw new ArgumentException("Not Number");
                        }
                        if (!char.IsNumber(line[idx]))
                        {
                            throw new ArgumentException("Not Number");
                        }
                        for (; idx < line.Length && char.IsNumber(line[idx]); ++idx)
                        {
                            buf.Append(line[idx]);
                        }
                    }
                    // The type is only NUM. Integers and decimals are not told apart, and a
                    // leading minus is part of the value.
                    MQToken token = new MQToken();
                    token.type = MQTokenType.NUM;
                    token.tokenValue = buf.ToString();
                    tokenList.Add(token);
                    buf = new StringBuilder();
                }
                else if (line[idx] == '\"')
                {
                    // Skips the opening quote, so the token value leaves out both quotes. There is
                    // no escape character, so the string stops at the next quote. For "ab c" in
                    // quotes, the value is ab c.
                    ++idx;
                    if (idx >= line.Length)
                    {
                        throw new ArgumentException("Not String");
                    }
                    for (; idx < line.Length && line[idx] != '\"'; ++idx)
                    {
                        buf.Append(line[idx]);
                    }
                    // Hitting the end of the line without a closing quote throws.
                    if (idx >= line.Length || line[idx] != '\"')
                    {
                        throw new ArgumentException("Not String");
                    }
                    // Steps past the closing quote so the main loop starts after the string.
                    ++idx;
                    MQToken token = new MQToken();
                    token.type = MQTokenType.STRNG;
                    token.tokenValue = buf.ToString();
                    tokenList.Add(token);
                    buf = new StringBuilder();
                }
                else
                {
                    // Each remaining character becomes a one-character token. Its text is set
                    // before the switch, and the default case throws, so no untyped token is ever
                    // added.
                    MQToken token = new MQToken();
                    token.tokenValue = "" + line[idx];
                    switch (line[idx])
                    {
                        case ',':
                            token.type = MQTokenType.COMMA;
                            break;
                        case '{':
                            token.type = MQTokenType.L_BRACE;
                            break;
                        case '}':
                            token.type = MQTokenType.R_BRACE;
                            break;
                        case '(':
                            token.type = MQTokenType.L_PARENTHESIS;
                            break;
                        case ')':
                            token.type = MQTokenType.R_PARENTHESIS;
                            break;
                        case '=':
                            token.type = MQTokenType.SUBSTITUTE;
                            break;
                        default:
                            throw new ArgumentException("Unkown Token:" + line[idx]);
                    }
                    ++idx;
                    tokenList.Add(token);
                }
            }
        }

        public int Count
        {
            get
            {
                return tokenList.Count;
            }
        }

        /// <summary>
        /// An out-of-range idx throws the exception from List's own indexer; there is no extra
        /// check.
        /// </summary>
        public MQToken this[int idx]
        {
            get
            {
                return tokenList[idx];
            }
        }
    }
}
