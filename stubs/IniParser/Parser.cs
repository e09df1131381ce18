// Stand-in for the ini-parser fork that 3D Fix Manager calls (IniParser, IniParser.Parser): reads and
// writes the 3DMigoto d3dx.ini, HelixMod DX9Settings.ini, CMU and OpenGL-wrapper ini files.
// Written from the program's calls, not the library's code. The rules the program relies on:
// - "; text" lines are comments of the key or section below them; "; text" after a value is its InlineComment;
// - a key that repeats in a section is read as name__duplicate__N and written back under its own name;
// - a line without "=" (CMU "NewKey(...)", 3DMigoto "if"/"endif") is kept as key invalidParserLine_N whose
//   value is the line, and written back bare; so is a condition line such as 3DMigoto's "if $x == 1".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IniParser.Model;
using IniParser.Parser;

namespace IniParser.Parser
{
    /// <summary>
    /// Holds only the spacer written around "=", which Write reads. The library's configuration
    /// also carries settings such as the comment string and the handling of duplicate keys and
    /// invalid lines; they have no counterpart here, because Parse follows fixed rules.
    /// </summary>
    public class IniParserConfiguration
    {
        /// <summary>What is written on each side of "=".</summary>
        public string AssigmentSpacer { get; set; } = " ";
    }

    public class IniDataParser
    {
        public const string DuplicateMarker = "__duplicate__";
        public const string InvalidLineKey = "invalidParserLine_";

        public IniParserConfiguration Configuration { get; } = new IniParserConfiguration();

        public IniData Parse(string iniDataString)
        {
            var iniData = new IniData();
            KeyDataCollection keys = iniData.Global;
            var pendingComments = new List<Comment>();
            int invalidLineCount = 0;

            foreach (string rawLine in (iniDataString ?? "").Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0)
                    continue;

                if (line.StartsWith(";"))
                {
                    pendingComments.Add(ReadComment(line));
                    continue;
                }

                if (line.StartsWith("["))
                {
                    int end = line.IndexOf(']');
                    if (end > 0)
                    {
                        var section = new SectionData(line.Substring(1, end - 1).Trim());
                        section.Comments.AddRange(pendingComments);
                        pendingComments.Clear();
                        iniData.Sections.Add(section);
                        keys = section.Keys;
                        invalidLineCount = 0;
                        continue;
                    }
                }

                KeyData keyData;
                int assignment = line.IndexOf('=');
                if (assignment <= 0 || IsComparison(line, assignment))
                {
                    invalidLineCount++;
                    keyData = new KeyData(InvalidLineKey + invalidLineCount, line);
                }
                else
                {
                    string keyName = line.Substring(0, assignment).Trim();
                    string value = line.Substring(assignment + 1);
                    int commentStart = IndexOfInlineComment(value);
                    if (commentStart >= 0)
                    {
                        keyData = new KeyData(keyName) { InlineComment = ReadComment(value.Substring(commentStart)) };
                        value = value.Substring(0, commentStart);
                    }
                    else
                    {
                        keyData = new KeyData(keyName);
                    }
                    keyData.Value = value.Trim();

                    for (int duplicate = 1; keys.ContainsKey(keyData.KeyName); duplicate++)
                        keyData.KeyName = keyName + DuplicateMarker + duplicate;
                }

                keyData.Comments.AddRange(pendingComments);
                pendingComments.Clear();
                keys.AddKey(keyData);
            }

            SectionData lastSection = iniData.Sections.LastOrDefault();
            if (lastSection != null)
                lastSection.TrailingComments.AddRange(pendingComments);

            return iniData;
        }

        // "==", "!=", "<=", ">=" belong to a condition line (3DMigoto "if $x == 1"), not to an assignment
        private static bool IsComparison(string line, int assignment)
        {
            return assignment + 1 < line.Length && line[assignment + 1] == '=' || "!<>".IndexOf(line[assignment - 1]) >= 0;
        }

        // the first ';' outside double quotes
        private static int IndexOfInlineComment(string value)
        {
            bool quoted = false;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '"')
                    quoted = !quoted;
                else if (value[i] == ';' && !quoted)
                    return i;
            }
            return -1;
        }

        private static Comment ReadComment(string text)
        {
            string afterCommentString = text.Substring(1);
            string content = afterCommentString.TrimStart();
            return new Comment(content.TrimEnd())
            {
                Spacer = afterCommentString.Substring(0, afterCommentString.Length - content.Length)
            };
        }

        public string Write(IniData iniData)
        {
            var text = new StringBuilder();
            WriteKeys(text, iniData.Global);

            foreach (SectionData section in iniData.Sections)
            {
                if (text.Length > 0)
                    text.AppendLine();
                WriteComments(text, section.Comments);
                text.AppendLine("[" + section.SectionName + "]");
                WriteKeys(text, section.Keys);
                WriteComments(text, section.TrailingComments);
            }

            return text.ToString();
        }

        private void WriteKeys(StringBuilder text, KeyDataCollection keys)
        {
            foreach (KeyData keyData in keys)
            {
                WriteComments(text, keyData.Comments);

                string line;
                if (keyData.KeyName.StartsWith(InvalidLineKey, StringComparison.OrdinalIgnoreCase))
                {
                    line = keyData.Value;
                }
                else
                {
                    string keyName = Regex.Replace(keyData.KeyName, DuplicateMarker + "[0-9]+$", "", RegexOptions.IgnoreCase);
                    line = keyName + Configuration.AssigmentSpacer + "=" + Configuration.AssigmentSpacer + keyData.Value;
                }

                string inlineComment = keyData.InlineComment?.ToString();
                if (!string.IsNullOrEmpty(inlineComment))
                    line += " " + inlineComment;

                text.AppendLine(line);
            }
        }

        private static void WriteComments(StringBuilder text, List<Comment> comments)
        {
            foreach (Comment comment in comments)
                text.AppendLine(comment.ToString());
        }
    }
}

namespace IniParser
{
    public class FileIniDataParser
    {
        public IniDataParser Parser { get; } = new IniDataParser();

        public IniData ReadFile(string filePath)
        {
            return Parser.Parse(File.ReadAllText(filePath));
        }

        public Task<IniData> ReadFileTaskAsync(string filePath)
        {
            return Task.Run(() => ReadFile(filePath));
        }

        public void WriteFile(string filePath, IniData parsedData, Encoding fileEncoding = null)
        {
            File.WriteAllText(filePath, Parser.Write(parsedData), fileEncoding ?? Encoding.UTF8);
        }
    }
}
