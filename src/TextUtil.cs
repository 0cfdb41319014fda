/*
 * Collects string helpers: comma joining, format-placeholder lists, a translation-file reader,
 * random Base64 tokens, zero-padded numbers and length-limited substrings. The reader turns a
 * two-level, JSON-like text of categories holding key/value pairs into (language, category, key,
 * value) tuples appended to a caller's list. It works by plain string splitting on braces, quotes,
 * commas and colons rather than by a JSON library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Engine
{
    public static class TextUtil
    {
        /// <summary>
        /// Joins items with commas, and an empty list gives "". The first-item test looks at the
        /// text built so far, so a leading empty item adds no comma: ["", "a"] gives "a".
        /// </summary>
        public static string CombineText(List<string> list)
        {
            string str = "";

            foreach (string item in list)
            {
                str += str == "" ? item : "," + item;
            }

            return str;
        }

        /// <summary>
        /// Yields "{0},{1},{2}" for 3 with the default separator and "" for 0.
        /// </summary>
        public static string GenerateStringFormatParam(int paramCount, string separator = ",")
        {
            string str = "";

            for (int i = 0; i < paramCount; i++)
            {
                str += str == "" ? "{" + i.ToString() + "}" : separator + "{" + i.ToString() + "}";
            }

            return str;
        }

        /// <summary>
        /// Reads the whole file, trims it, drops its first character and last two, and removes line
        /// breaks before parsing; results are appended to the caller's list. Trimmed text shorter
        /// than three characters makes Substring throw.
        /// </summary>
        public static void GetTranslatorList(string language, string filePath, List<Tuple<string, string, string, string>> list)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                string str = sr.ReadToEnd().Trim();

                str = str.Substring(1, str.Length - 3).Replace("\r\n", "").Replace("\n", "");

                GetCategoryKeyList(language, str, list);
            }
        }

        private static string[] SplitOutTitleAndContent(string groupName, string splitIcon)
        {
            return groupName.Split(splitIcon);
        }

        private static string RemoveQuotes(string words)
        {
            return words.Replace("\"", "");
        }

        private static void GetCategoryKeyList(string language, string fileContent, List<Tuple<string, string, string, string>> langList)
        {
            // Cuts one more character from the front and two from the end, splits categories at
            // "},", and puts the '}' back on each piece.
            var fileContentList = fileContent.Substring(1, fileContent.Length - 3).Split("},");
            foreach (string content in fileContentList.Select(x => x + "}").ToArray())
            {
                // The first token before ":{" is the category name, which is stored with its
                // quotes removed.
                string[] tokenizing = SplitOutTitleAndContent(content, ":{");
                string category = "";

                for (int i = 0; i < tokenizing.Length; i++)
                {
                    if (i == 0)
                    {
                        category = RemoveQuotes(tokenizing[0].Trim());
                    }
                    else
                    {
                        // Entries are separated where a closing quote is followed by a comma, and
                        // each is split at ':'. Only the text between the first and second colon
                        // becomes the value, with quotes and '}' removed, and entries without a
                        // colon are skipped.
                        string[] groupArray = SplitOutTitleAndContent(tokenizing[i], "\",");

                        foreach (string group in groupArray)
                        {
                            string[] keyAndValue = SplitOutTitleAndContent(group, ":");

                            if (keyAndValue.Length >= 2)
                                langList.Add(new Tuple<string, string, string, string>(language, category, RemoveQuotes(keyAndValue[0].Trim()), RemoveQuotes(keyAndValue[1].Replace("}", "").Trim())));
                        }
                    }
                }
            }
        }

        public static string GetRandomBase64String()
        {
            // Sixteen bytes from the cryptographic generator encode to a 24-character Base64
            // string ending in "==".
            var bytes = new byte[16];
            RandomNumberGenerator.Fill(bytes);
            return Convert.ToBase64String(bytes);
        }

        public static string LeadZeroPrefix(int runningNo, int leadZero)
        {
            // The D format pads with zeros but never truncates: (7, 3) gives "007", (12345, 3)
            // gives "12345" and (-7, 3) gives "-007".
            return runningNo.ToString("D" + leadZero.ToString());
        }

        public static string LeadZeroPrefixHex(int runningNo, int leadZero)
        {
            // The X format gives upper-case hex: (255, 4) gives "00FF", and negative values appear
            // in two's complement, so -1 gives "FFFFFFFF".
            return runningNo.ToString("X" + leadZero.ToString());
        }

        /// <summary>
        /// Clamps length to the string's length, so ("abc", 5) gives "abc"; a negative length makes
        /// Substring throw.
        /// </summary>
        public static string CutText(string value, int length)
        {
            if (length > value.Length)
                length = value.Length;

            return value.Substring(0, length);
        }
    }
}
