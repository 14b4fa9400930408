namespace Configuration
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Supplies binder entries for whole forms and ListView column header collections, both without
    /// defaults.
    /// </summary>
    internal class TargetFilterFactory : IEffectProvider
    {
        public SettingsBinder.BinderEntry[] GetEffects(SettingsBinder a)
        {
            SettingsBinder.BinderEntry[] entries = new SettingsBinder.BinderEntry[2];
            entries[0] = new FormFilter(a);
            entries[1] = new ColumnHeaderFilter(a);
            return entries;
        }

        private class FormFilter : SettingsBinder.BinderEntry
        {
            public FormFilter(SettingsBinder a) : base(a)
            {
            }

            public override bool MatchesObject(object a)
            {
                return (a is Form);
            }

            public override bool MatchesType(Type a)
            {
                // Exact type match only, so Form subclasses fail here even though MatchesObject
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

        private class ColumnHeaderFilter : SettingsBinder.BinderEntry
        {
            public ColumnHeaderFilter(SettingsBinder a) : base(a)
            {
            }

            public override bool MatchesObject(object a)
            {
                return (a is ListView.ColumnHeaderCollection);
            }

            public override bool MatchesType(Type a)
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
