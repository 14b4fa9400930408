namespace Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Supplies binder entries for whole forms and ListView column header collections, both without
    /// defaults.
    /// </summary>
    internal class ControlEntryProvider : IEntryProvider
    {
        public SettingsBinder.BinderEntry[] CreateEntries(SettingsBinder a)
        {
            SettingsBinder.BinderEntry[] entries = new SettingsBinder.BinderEntry[2];
            entries[0] = new FormEntry(a);
            entries[1] = new ColumnHeadersEntry(a);
            return entries;
        }

        private class FormEntry : SettingsBinder.BinderEntry
        {
            public FormEntry(SettingsBinder a) : base(a)
            {
            }

            /// <summary>
            /// 位置・大きさ・最大化を "x,y,幅,高さ,最大化" の一行で保存します。
            /// </summary>
            public override object ReadValue(string a, object b)
            {
                string str = (string) this.owner.LoadMember(typeof(string), a, null);
                if (str == null)
                {
                    return b;
                }
                string[] strArray = str.Split(',');
                Form form = (Form) b;
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = new Rectangle(int.Parse(strArray[0]), int.Parse(strArray[1]), int.Parse(strArray[2]), int.Parse(strArray[3]));
                if (bool.Parse(strArray[4]))
                {
                    form.WindowState = FormWindowState.Maximized;
                }
                return form;
            }

            public override void WriteValue(string a, object b, object c)
            {
                Form form = (Form) b;
                Rectangle bounds = (form.WindowState == FormWindowState.Normal) ? form.Bounds : form.RestoreBounds;
                this.owner.SaveMember<object>(a, string.Format("{0},{1},{2},{3},{4}", bounds.X, bounds.Y, bounds.Width, bounds.Height, form.WindowState == FormWindowState.Maximized), null);
            }

            public override bool Accepts(object a)
            {
                return (a is Form);
            }

            public override bool AcceptsType(Type a)
            {
                // Exact type match only, so Form subclasses fail here even though Accepts
                // accepts instances of them.
                return (a == typeof(Form));
            }

            protected override object DefaultValue
            {
                get
                {
                    return null;
                }
            }
        }

        private class ColumnHeadersEntry : SettingsBinder.BinderEntry
        {
            public ColumnHeadersEntry(SettingsBinder a) : base(a)
            {
            }

            /// <summary>
            /// 列の幅をカンマ区切りの一行で保存します。
            /// </summary>
            public override object ReadValue(string a, object b)
            {
                string str = (string) this.owner.LoadMember(typeof(string), a, null);
                if (str == null)
                {
                    return b;
                }
                string[] strArray = str.Split(',');
                ListView.ColumnHeaderCollection headers = (ListView.ColumnHeaderCollection) b;
                for (int i = 0; (i < strArray.Length) && (i < headers.Count); i++)
                {
                    headers[i].Width = int.Parse(strArray[i]);
                }
                return headers;
            }

            public override void WriteValue(string a, object b, object c)
            {
                List<string> list = new List<string>();
                foreach (ColumnHeader header in (ListView.ColumnHeaderCollection) b)
                {
                    list.Add(header.Width.ToString());
                }
                this.owner.SaveMember<object>(a, string.Join(",", list.ToArray()), null);
            }

            public override bool Accepts(object a)
            {
                return (a is ListView.ColumnHeaderCollection);
            }

            public override bool AcceptsType(Type a)
            {
                return (a == typeof(ListView.ColumnHeaderCollection));
            }

            protected override object DefaultValue
            {
                get
                {
                    return null;
                }
            }
        }
    }
}
