namespace Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Settings kept as sections of named keys in one XML file; every store rewrites the whole
    /// file.
    /// </summary>
    internal class XmlSettingsStore : SettingsBinder
    {
        private string path;
        private Hashtable sections;

        public XmlSettingsStore(string a)
        {
            this.path = a;
            this.sections = new Hashtable();
            this.Load();
        }

        /// <summary>
        /// Reads Section/Key elements flatly by tracking the current section and key, not by
        /// building a tree. A missing file leaves the store empty.
        /// </summary>
        private void Load()
        {
            if (File.Exists(this.path))
            {
                FileStream input = new FileStream(this.path, FileMode.Open);
                XmlTextReader reader = new XmlTextReader(input);
                // DTDs are ignored and no resolver is set, so the file cannot pull in external
                // entities.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;
                SettingsSection section = null;
                string name = null;
                string str2 = "";
                try
                {
                    while (!reader.EOF)
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                            {
                                string str3 = reader.GetAttribute("Name");
                                if (str3 != null)
                                {
                                    string key = reader.Name;
                                    if (key == "Section")
                                    {
                                        section = new SettingsSection(str3);
                                        this.sections[str3] = section;
                                    }
                                    else if (key == "Key")
                                    {
                                        name = str3;
                                    }
                                }
                                break;
                            }
                            case XmlNodeType.Text:
                                str2 = reader.Value;
                                break;

                            case XmlNodeType.EndElement:
                                // End tags only count while a Key is open, so a Section end
                                // normally passes here without clearing the current section.
                                if (name != null)
                                {
                                    string str4 = reader.Name;
                                    if (str4 == "Section")
                                    {
                                        section = null;
                                    }
                                    else if (str4 == "Key")
                                    {
                                        // A Key outside any Section leaves section null and this
                                        // throws NullReferenceException, which the XmlException
                                        // handler does not catch.
                                        section[name] = str2;
                                        name = null;
                                        // The text resets per key so a key with no text stores ""
                                        // instead of the previous value.
                                        str2 = "";
                                    }
                                }
                                break;
                        }
                        reader.Read();
                    }
                }
                catch (XmlException)
                {
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// FileMode.Create truncates the file, so a failure partway leaves a partial file. Empty
        /// sections are skipped.
        /// </summary>
        private void Save()
        {
            FileStream w = new FileStream(this.path, FileMode.Create);
            XmlTextWriter writer = new XmlTextWriter(w, Encoding.UTF8) {
                Formatting = Formatting.Indented
            };
            writer.WriteStartDocument();
            writer.WriteStartElement("Setting");
            foreach (SettingsSection section in this.sections.Values)
            {
                if (section.Count != 0)
                {
                    writer.WriteStartElement("Section");
                    writer.WriteAttributeString("Name", section.sectionName);
                    foreach (SettingRecord b2 in section.GetEntries())
                    {
                        writer.WriteStartElement("Key");
                        writer.WriteAttributeString("Name", b2.Key);
                        writer.WriteString(b2.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.Close();
        }

        /// <summary>
        /// Creates and registers an empty section when none exists, so reads never return null
        /// sections.
        /// </summary>
        private SettingsSection GetSection(string a)
        {
            object obj2 = this.sections[a];
            if (obj2 == null)
            {
                SettingsSection section = new SettingsSection(a);
                this.sections[a] = section;
                return section;
            }
            return (SettingsSection) obj2;
        }

        protected override List<SettingRecord> GetEntries(string a)
        {
            return this.GetSection(a).GetEntries();
        }

        protected override string GetValue(string a, string b, string c)
        {
            string str = this.GetSection(c)[a];
            if (str == null)
            {
                return b;
            }
            return str;
        }

        /// <summary>
        /// A null key removes the whole section; either form rewrites the file, as a store does.
        /// </summary>
        protected override void RemoveValue(string a, string b)
        {
            if (a == null)
            {
                this.sections.Remove(b);
            }
            else
            {
                this.GetSection(b).RemoveKey(a);
            }
            this.Save();
        }

        protected override void StoreValue(string a, string b, string c)
        {
            this.GetSection(c)[a] = b;
            this.Save();
        }

        private class SettingsSection : DictionaryBase
        {
            public readonly string sectionName;

            public SettingsSection(string a)
            {
                this.sectionName = a;
            }

            public void RemoveKey(string a)
            {
                base.Dictionary.Remove(a);
            }

            /// <summary>
            /// Entries come back sorted by key for stable output.
            /// </summary>
            public List<SettingRecord> GetEntries()
            {
                List<SettingRecord> list = new List<SettingRecord>();
                foreach (string str in base.Dictionary.Keys)
                {
                    list.Add(new SettingRecord(this.sectionName, str, (string) base.Dictionary[str]));
                }
                list.Sort(delegate (SettingRecord x, SettingRecord y) {
                    return x.Key.CompareTo(y.Key);
                });
                return list;
            }

            public string this[string a]
            {
                get
                {
                    // A missing key gives null, which GetValue turns into the caller's default.
                    object obj2 = base.Dictionary[a];
                    if (obj2 == null)
                    {
                        return null;
                    }
                    return (string) obj2;
                }
                set
                {
                    base.Dictionary[a] = value;
                }
            }
        }
    }
}
