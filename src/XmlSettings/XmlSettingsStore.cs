/*
 * Keeps settings in memory as a Hashtable of SettingSection objects keyed by section name, loaded
 * once from an XML file when the store is created. Reading streams through the file node by node:
 * a Section element with a Name starts a section, a Key element names the pending key, a text node
 * buffers its value and the end of the Key stores the pair. Lookups create any missing section on
 * demand through getSectionTable. Every assignment or deletion writes the whole map back to the
 * file at once, and sections left empty are not written.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace XmlSettings
{
    /// <summary>
    /// 個別設定を XML 形式で保存するクラスです。
    /// </summary>
    partial class XmlSettingsStore : SettingsBase
    {
        /// <summary>
        /// フィールドです。
        /// </summary>
        private Hashtable table;

        /// <summary>
        /// フィールドです。
        /// </summary>
        private string _path;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="path">
        /// 個別設定ファイルのパスです。
        /// </param>
        public XmlSettingsStore(string path)
        {
            this._path = path;
            this.table = new Hashtable();
            // Must come after the path and the table are set, because read opens this._path and
            // fills this.table.
            read();
        }

        #region インスタンスメソッド

        /// <summary>
        /// 個別設定をファイルから読み込みます。
        /// </summary>
        private void read()
        {
            // With no file the table stays empty and every lookup returns its default value.
            if (!File.Exists(this._path)) return;

            System.IO.FileStream fs =
                new System.IO.FileStream(this._path, System.IO.FileMode.Open);
            XmlTextReader r = new XmlTextReader(fs);
            // With a null resolver, the reader does not fetch external resources such as DTDs.
            r.XmlResolver = null;
            // This local shadows the field: it is the section being filled, while this.table is
            // the whole map.
            SettingSection table = null;
            string key = null;
            string value = "";

            // A malformed file ends the loop at the XmlException, which is swallowed; sections and
            // keys read before that point stay loaded.
            try
            {
                // The reader starts on no node, so the first pass falls to the default case and
                // r.Read at the bottom moves to the first real node.
                while (!r.EOF)
                {
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            // Elements without a Name attribute, such as the root Setting element,
                            // are ignored.
                            string name = r.GetAttribute("Name");
                            if (name != null)
                            {
                                switch (r.Name)
                                {
                                    case "Section":
                                        table = new SettingSection(name);
                                        // A later Section with the same Name replaces the earlier
                                        // one in this.table.
                                        this.table[name] = table;
                                        break;
                                    case "Key":
                                        key = name;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        case XmlNodeType.Text:
                            value = r.Value;
                            break;
                        case XmlNodeType.EndElement:
                            // Example: for a Key element named "a" with text "1", the Element sets
                            // key to "a", the Text sets value to "1" and this end tag stores "1"
                            // under "a".
                            if (key != null)
                            {
                                switch (r.Name)
                                {
                                    case "Section":
                                        table = null;
                                        break;
                                    case "Key":
                                        table[key] = value;
                                        key = null;
                                        // Resetting value keeps one key's text from carrying over
                                        // into the next key.
                                        value = "";
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    r.Read();
                }
            }
            catch (XmlException)
            {
                /* NOP */
            }
            finally
            {
                r.Close();
            }
        }

        /// <summary>
        /// 個別設定をファイルに保存します。
        /// </summary>
        private void save()
        {
            // FileMode.Create truncates an existing file, so each save rewrites every section from
            // this.table.
            System.IO.FileStream fs =
                new System.IO.FileStream(this._path, System.IO.FileMode.Create);
            XmlTextWriter w = new XmlTextWriter(fs, Encoding.UTF8);
            w.Formatting = Formatting.Indented;
            w.WriteStartDocument();
            w.WriteStartElement("Setting");
            // Hashtable enumeration order is unspecified, so sections may be written in a
            // different order than they were read.
            foreach (SettingSection table in this.table.Values)
            {
                // Skips sections that were only created by lookups or were emptied by deletions.
                if (table.Count == 0) continue;
                w.WriteStartElement("Section");
                w.WriteAttributeString("Name", table.daf);
                foreach (SettingEntry pair in table.dah())
                {
                    w.WriteStartElement("Key");
                    w.WriteAttributeString("Name", pair.asn);
                    // WriteString escapes characters such as < and & in the value.
                    w.WriteString(pair.aso);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.Close();
        }

        /// <summary>
        /// セクション名に対応したセクションテーブルを返却します。
        /// </summary>
        /// <param name="sectionName">
        /// セクション名です。
        /// </param>
        /// <returns>
        /// セクションテーブルです。
        /// </returns>
        private SettingSection getSectionTable(string sectionName)
        {
            // The Hashtable indexer returns null for a missing key, which triggers creating the
            // section.
            object o = this.table[sectionName];
            if (o == null)
            {
                SettingSection table = new SettingSection(sectionName);
                // The new empty section is kept, so even a plain read adds it to this.table; save
                // skips it while it stays empty.
                this.table[sectionName] = table;

                return table;
            }
            return (SettingSection)o;
        }

        #endregion

        #region SettingsBase のメソッド

        /// <summary>
        /// 指定したセクション名の設定ファイル上のキーの値を文字列形式で返却します。
        /// </summary>
        /// <param name="key">
        /// 文字列形式で設定ファイル上のキーの値を取得するための設定ファイル上のキーです。
        /// </param>
        /// <param name="defaultValue">
        /// キー値の初期値です。
        /// </param>
        /// <param name="sectionName">
        /// このセッションからキー値を取得するセッションの名前です。
        /// </param>
        /// <returns>
        /// 文字列形式によるキー値です。
        /// </returns>
        protected override string cfm(
            string key, string defaultValue, string sectionName)
        {
            string rtn = getSectionTable(sectionName)[key];
            // A null from the section means the key is absent, so the caller's default is
            // returned.
            if (rtn == null) return defaultValue;
            return rtn;
        }

        /// <summary>
        /// 指定したセクション名の設定ファイル上のキーを取得します。
        /// </summary>
        /// <param name="sectionName">
        /// このセッションからキーを取得するセッションの名前です。
        /// </param>
        /// <returns>
        /// pair の一覧です。
        /// </returns>
        protected override List<SettingEntry> cfm(string sectionName)
        {
            // An unknown section is created empty before dah is called on it.
            return getSectionTable(sectionName).dah();
        }

        /// <summary>
        /// 値を指定したキーに割り当てられているテキストによって変更します。
        /// </summary>
        /// <param name="key">
        /// 文字列形式で設定ファイル上のキーの値を取得するための設定ファイル上のキーです。
        /// </param>
        /// <param name="value">
        /// 値です。
        /// </param>
        /// <param name="sectionName">
        /// キー値を変更するセッションの名前です。
        /// </param>
        protected override void cfn(
            string key, string value, string sectionName)
        {
            this.getSectionTable(sectionName)[key] = value;
            // Each single assignment rewrites the whole file right away.
            this.save();
        }

        /// <summary>
        /// 設定ファイルの特定セクションのキーを削除します。
        /// </summary>
        /// <param name="key">
        /// 削除するキー名です。
        /// nullを指定するとセクションごと削除されます。
        /// </param>
        /// <param name="sectionName">
        /// 削除するセクション名です。
        /// </param>
        protected override void cfm(string key, string sectionName)
        {
            // A null key removes the entire section; either form rewrites the file, as an
            // assignment does.
            if (key == null)
            {
                // Removing a section name that is not in the table raises no error.
                this.table.Remove(sectionName);
            }
            else
            {
                // getSectionTable creates the section if it is missing before dwp removes the key
                // from it.
                this.getSectionTable(sectionName).dwp(key);
            }
            this.save();
        }

        #endregion

        /// <summary>
        /// セクション情報を管理するクラスです。
        /// </summary>
        private partial class SettingSection : DictionaryBase
        {
            /// <summary>
            /// コンストラクタです。
            /// </summary>
            /// <param name="sectionName">
            /// セクション名です。
            /// </param>
            public SettingSection(string sectionName)
            {
                // daf holds the name that save writes as the section's Name attribute.
                this.daf = sectionName;
            }
        }
    }
}
