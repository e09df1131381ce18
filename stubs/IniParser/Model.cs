// Stand-in for the data model of the ini-parser fork that 3D Fix Manager calls (IniParser.Model).
// Written from the program's calls, not the library's code. Section and key names are case-insensitive
// (3DMigoto's own rule); a missing section reads as null; the order of sections and keys is kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IniParser.Model
{
    public class Comment
    {
        public Comment(string content)
        {
            Content = content;
        }

        public string Content { get; set; }

        public string CommentString { get; set; } = ";";

        // the blanks between the comment string and the content, kept for the write-back
        internal string Spacer = " ";

        public override string ToString()
        {
            return string.IsNullOrEmpty(Content) ? CommentString : CommentString + Spacer + Content;
        }
    }

    public class KeyData
    {
        public KeyData(string keyName, string value = null)
        {
            KeyName = keyName;
            Value = value;
        }

        public string KeyName { get; set; }

        public string Value { get; set; }

        public Comment InlineComment { get; set; }

        public List<Comment> Comments { get; } = new List<Comment>();
    }

    public class KeyDataCollection : IEnumerable<KeyData>
    {
        private readonly List<KeyData> keys = new List<KeyData>();

        public int Count
        {
            get { return keys.Count; }
        }

        /// <summary>The value of the key, null when the key is missing; setting a missing key adds it.</summary>
        public string this[string keyName]
        {
            get { return GetKeyData(keyName)?.Value; }
            set
            {
                KeyData keyData = GetKeyData(keyName);
                if (keyData == null)
                    keys.Add(new KeyData(keyName, value));
                else
                    keyData.Value = value;
            }
        }

        public KeyData GetKeyData(string keyName)
        {
            return keys.FirstOrDefault(key => string.Equals(key.KeyName, keyName, StringComparison.OrdinalIgnoreCase));
        }

        public bool ContainsKey(string keyName)
        {
            return GetKeyData(keyName) != null;
        }

        public bool AddKey(string keyName, string value = "")
        {
            if (ContainsKey(keyName))
                return false;
            keys.Add(new KeyData(keyName, value));
            return true;
        }

        public bool AddKey(KeyData keyData)
        {
            if (ContainsKey(keyData.KeyName))
                return false;
            keys.Add(keyData);
            return true;
        }

        public bool RemoveKey(string keyName)
        {
            return keys.Remove(GetKeyData(keyName));
        }

        public IEnumerator<KeyData> GetEnumerator()
        {
            return keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SectionData
    {
        public SectionData(string sectionName)
        {
            SectionName = sectionName;
        }

        public string SectionName { get; set; }

        public KeyDataCollection Keys { get; set; } = new KeyDataCollection();

        public List<Comment> Comments { get; } = new List<Comment>();

        // comment lines after the last key of the last section
        internal List<Comment> TrailingComments { get; } = new List<Comment>();

        public void ClearComments()
        {
            Comments.Clear();
            TrailingComments.Clear();
            foreach (KeyData keyData in Keys)
            {
                keyData.Comments.Clear();
                keyData.InlineComment = null;
            }
        }
    }

    public class SectionDataCollection : IEnumerable<SectionData>
    {
        private readonly List<SectionData> sections = new List<SectionData>();

        public int Count
        {
            get { return sections.Count; }
        }

        public SectionData GetSectionData(string sectionName)
        {
            return sections.FirstOrDefault(section => string.Equals(section.SectionName, sectionName, StringComparison.OrdinalIgnoreCase));
        }

        public bool ContainsSection(string sectionName)
        {
            return GetSectionData(sectionName) != null;
        }

        public bool AddSection(string sectionName)
        {
            if (ContainsSection(sectionName))
                return false;
            sections.Add(new SectionData(sectionName));
            return true;
        }

        /// <summary>Adds the section; a section of that name already there is replaced.</summary>
        public void Add(SectionData sectionData)
        {
            RemoveSection(sectionData.SectionName);
            sections.Add(sectionData);
        }

        public bool RemoveSection(string sectionName)
        {
            return sections.Remove(GetSectionData(sectionName));
        }

        public IEnumerator<SectionData> GetEnumerator()
        {
            return sections.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class IniData
    {
        /// <summary>Keys above the first section.</summary>
        public KeyDataCollection Global { get; } = new KeyDataCollection();

        public SectionDataCollection Sections { get; } = new SectionDataCollection();

        /// <summary>The keys of the section, null when there is no such section.</summary>
        public KeyDataCollection this[string sectionName]
        {
            get { return Sections.GetSectionData(sectionName)?.Keys; }
        }
    }
}
