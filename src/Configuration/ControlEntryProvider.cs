/*
 * Provides two SettingsBinder entries that each store a whole object as one comma-separated string
 * through the owner's LoadMember and SaveMember. One entry handles a Form's position, size and
 * maximized state, and the other handles the widths of a ListView's column headers. Reading
 * applies the stored text onto the object passed in and returns that same object, and when nothing
 * is stored the object comes back unchanged. Writing always rebuilds the full string from the
 * current object.
 */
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
        public SettingsBinder.BinderEntry[] CreateEntries(SettingsBinder binder)
        {
            SettingsBinder.BinderEntry[] entries = new SettingsBinder.BinderEntry[2];
            entries[0] = new FormEntry(binder);
            entries[1] = new ColumnHeadersEntry(binder);
            return entries;
        }

        private class FormEntry : SettingsBinder.BinderEntry
        {
            public FormEntry(SettingsBinder owner) : base(owner)
            {
            }

            /// <summary>
            /// 位置・大きさ・最大化を "x,y,幅,高さ,最大化" の一行で保存します。
            /// </summary>
            public override object ReadValue(string key, object value)
            {
                // The load uses a null default, so null means no value has been stored under this
                // key.
                string text = (string) this.owner.LoadMember(typeof(string), key, null);
                if (text == null)
                {
                    return value;
                }
                // Five fields are expected. For example, "10,20,800,600,True" sets the bounds to x
                // 10, y 20, width 800 and height 600, and maximizes the form. Fewer fields, or
                // text that does not parse, makes the index, int.Parse or bool.Parse throw.
                string[] fields = text.Split(',');
                Form form = (Form) value;
                // A manual start position stops Windows Forms from replacing the restored bounds
                // with its default placement when the form is shown.
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = new Rectangle(int.Parse(fields[0]), int.Parse(fields[1]), int.Parse(fields[2]), int.Parse(fields[3]));
                // False leaves the current window state as it is.
                if (bool.Parse(fields[4]))
                {
                    form.WindowState = FormWindowState.Maximized;
                }
                return form;
            }

            public override void WriteValue(string key, object value, object defaultValue)
            {
                Form form = (Form) value;
                // When the form is maximized or minimized, RestoreBounds holds its normal-window
                // rectangle, so the saved size is the one to restore to rather than the
                // screen-filling one.
                Rectangle bounds = (form.WindowState == FormWindowState.Normal) ? form.Bounds : form.RestoreBounds;
                // The bool is written as "True" or "False", which bool.Parse reads back.
                this.owner.SaveMember<object>(key, string.Format("{0},{1},{2},{3},{4}", bounds.X, bounds.Y, bounds.Width, bounds.Height, form.WindowState == FormWindowState.Maximized), null);
            }

            public override bool Accepts(object value)
            {
                return (value is Form);
            }

            public override bool AcceptsType(Type type)
            {
                // Exact type match only, so Form subclasses fail here even though Accepts
                // accepts instances of them.
                return (type == typeof(Form));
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
            public ColumnHeadersEntry(SettingsBinder owner) : base(owner)
            {
            }

            /// <summary>
            /// 列の幅をカンマ区切りの一行で保存します。
            /// </summary>
            public override object ReadValue(string key, object value)
            {
                string text = (string) this.owner.LoadMember(typeof(string), key, null);
                if (text == null)
                {
                    return value;
                }
                string[] fields = text.Split(',');
                ListView.ColumnHeaderCollection headers = (ListView.ColumnHeaderCollection) value;
                // The loop stops at the shorter of the two lists. For example, "50,80" with three
                // headers changes only the first two widths, and stored widths beyond the header
                // count are ignored.
                for (int i = 0; (i < fields.Length) && (i < headers.Count); i++)
                {
                    headers[i].Width = int.Parse(fields[i]);
                }
                return headers;
            }

            public override void WriteValue(string key, object value, object defaultValue)
            {
                List<string> list = new List<string>();
                foreach (ColumnHeader header in (ListView.ColumnHeaderCollection) value)
                {
                    list.Add(header.Width.ToString());
                }
                // Widths are joined in header order, which is the order ReadValue applies them
                // back in.
                this.owner.SaveMember<object>(key, string.Join(",", list.ToArray()), null);
            }

            public override bool Accepts(object value)
            {
                return (value is ListView.ColumnHeaderCollection);
            }

            public override bool AcceptsType(Type type)
            {
                return (type == typeof(ListView.ColumnHeaderCollection));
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
