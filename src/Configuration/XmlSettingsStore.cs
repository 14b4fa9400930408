/*
 * Keeps key/value settings per named section in an XML file and serves them to SettingsBinder
 * through the protected overrides. The constructor reads the whole file into a Hashtable of
 * SettingsSection dictionaries, and lookups run against that copy in memory. Every store or remove
 * rewrites the file from that copy. The file has a Setting root holding Section elements, each
 * containing Key elements whose Name attribute is the key and whose text is the value.
 */
namespace Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    internal class XmlSettingsStore : SettingsBinder
    {
        private string path;
        /// <summary>
        /// Maps section names to SettingsSection objects; filled by Load and, on demand, by
        /// GetSection.
        /// </summary>
        private Hashtable sections;

        public XmlSettingsStore(string path)
        {
            this.path = path;
            this.sections = new Hashtable();
            this.Load();
        }

        private void Load()
        {
            // A missing file leaves the store empty; the first Save creates it.
            if (File.Exists(this.path))
            {
                FileStream input = new FileStream(this.path, FileMode.Open);
                XmlTextReader reader = new XmlTextReader(input);
                // DTDs are ignored and no resolver is set, so reading the file doesn't resolve
                // external entities.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.XmlResolver = null;
                // Parser state carried across nodes: the current section, the pending key name and
                // the last text seen.
                SettingsSection section = null;
                string name = null;
                string text = "";
                // Malformed XML ends parsing with an XmlException that is swallowed, so the
                // sections read up to that point are kept.
                try
                {
                    while (!reader.EOF)
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                            {
                                // Only elements with a Name attribute matter; the root and unnamed
                                // elements are passed over.
                                string nameAttribute = reader.GetAttribute("Name");
                                if (nameAttribute != null)
                                {
                                    string element = reader.Name;
                                    if (element == "Section")
                                    {
                                        // A repeated Section name replaces the earlier section and
                                        // its keys.
                                        section = new SettingsSection(nameAttribute);
                                        this.sections[nameAttribute] = section;
                                    }
                                    else if (element == "Key")
                                    {
                                        name = nameAttribute;
                                    }
                                }
                                break;
                            }
                            case XmlNodeType.Text:
                                // Only the last text node before the end tag is kept as the value.
                                text = reader.Value;
                                break;

                            case XmlNodeType.EndElement:
                                if (name != null)
                                {
                                    string endElement = reader.Name;
                                    if (endElement == "Section")
                                    {
                                        section = null;
                                    }
                                    else if (endElement == "Key")
                                    {
                                        // A Key with no text stores the empty string, because text
                                        // is reset after each key.
                                        section[name] = text;
                                        name = null;
                                        text = "";
                                    }
                                }
                                break;
                        }
                        // The reader starts before the first node, so the first pass sees no node
                        // and this call moves onto it.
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

        private void Save()
        {
            // FileMode.Create truncates the file, so each save writes out every non-empty section
            // from memory; section order follows the Hashtable and is not fixed.
            FileStream output = new FileStream(this.path, FileMode.Create);
            XmlTextWriter writer = new XmlTextWriter(output, Encoding.UTF8) {
                Formatting = Formatting.Indented
            };
            writer.WriteStartDocument();
            writer.WriteStartElement("Setting");
            foreach (SettingsSection section in this.sections.Values)
            {
                // Empty sections, including ones GetSection created only for a lookup, are not
                // written.
                if (section.Count != 0)
                {
                    writer.WriteStartElement("Section");
                    writer.WriteAttributeString("Name", section.sectionName);
                    foreach (SettingRecord record in section.GetEntries())
                    {
                        writer.WriteStartElement("Key");
                        writer.WriteAttributeString("Name", record.Key);
                        writer.WriteString(record.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            writer.Close();
        }

        private SettingsSection GetSection(string name)
        {
            // Hashtable returns null for a missing key instead of throwing.
            object found = this.sections[name];
            // A missing section is created and registered, so even a read leaves an empty section
            // in memory.
            if (found == null)
            {
                SettingsSection section = new SettingsSection(name);
                this.sections[name] = section;
                return section;
            }
            return (SettingsSection) found;
        }

        protected override List<SettingRecord> GetEntries(string section)
        {
            return this.GetSection(section).GetEntries();
        }

        protected override string GetValue(string key, string defaultValue, string section)
        {
            // A stored empty string is returned as it is; only an absent key yields defaultValue.
            string value = this.GetSection(section)[key];
            if (value == null)
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// A null key removes the whole section; either form rewrites the file, as a store does.
        /// </summary>
        protected override void RemoveValue(string key, string section)
        {
            if (key == null)
            {
                this.sections.Remove(section);
            }
            else
            {
                this.GetSection(section).RemoveKey(key);
            }
            this.Save();
        }

        protected override void StoreValue(string key, string value, string section)
        {
            // Each call rewrites the whole file, so a run of stores means a full rewrite per
            // value.
            this.GetSection(section)[key] = value;
            this.Save();
        }

        private class SettingsSection : DictionaryBase
        {
            public readonly string sectionName;

            public SettingsSection(string name)
            {
                this.sectionName = name;
            }

            /// <summary>
            /// Removing a key that isn't present does nothing.
            /// </summary>
            public void RemoveKey(string key)
            {
                base.Dictionary.Remove(key);
            }

            public List<SettingRecord> GetEntries()
            {
                List<SettingRecord> list = new List<SettingRecord>();
                foreach (string key in base.Dictionary.Keys)
                {
                    list.Add(new SettingRecord(this.sectionName, key, (string) base.Dictionary[key]));
                }
                // Entries come back sorted by key using culture-aware string comparison, and Save
                // writes keys in this order.
                list.Sort(delegate (SettingRecord x, SettingRecord y) {
                    return x.Key.CompareTo(y.Key);
                });
                return list;
            }

            public string this[string key]
            {
                get
                {
                    // A missing key reads as null, which GetValue turns into its default.
                    object value = base.Dictionary[key];
                    if (value == null)
                    {
                        return null;
                    }
                    return (string) value;
                }
                set
                {
                    base.Dictionary[key] = value;
                }
            }
        }
    }
}
