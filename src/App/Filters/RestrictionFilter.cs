namespace App.Filters
{
    using CardBrowser;
    using Cards;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Filter and sort for the restriction column; its comparer orders rows by restriction level.
    /// </summary>
    internal class RestrictionFilter : ColumnFilterMenu2, IComparer
    {
        public RestrictionFilter(DataGridViewColumn a) : base(a, false)
        {
        }

        public RestrictionFilter(DataGridViewColumn a, bool b) : base(a, b)
        {
        }

        protected override List<ColumnFilterMenu2.FilterMenuItem> CreateExtraItems()
        {
            List<ColumnFilterMenu2.FilterMenuItem> list = new List<ColumnFilterMenu2.FilterMenuItem>();
            // "制限なし" and "未発売" both carry a null limit; isUnreleased is what tells them apart in
            // Matches.
            RestrictionItem none = new RestrictionItem();
            none.Text = "制限なし";
            none.limitValue = null;
            list.Add(none);
            RestrictionItem banned = new RestrictionItem();
            banned.Text = "禁止カード";
            banned.limitValue = 0;
            list.Add(banned);
            RestrictionItem limit1 = new RestrictionItem();
            limit1.Text = "制限1カード";
            limit1.limitValue = 1;
            list.Add(limit1);
            RestrictionItem limit2 = new RestrictionItem();
            limit2.Text = "制限2カード";
            limit2.limitValue = 2;
            list.Add(limit2);
            RestrictionItem unreleased = new RestrictionItem();
            unreleased.Text = "未発売カード";
            unreleased.limitValue = null;
            unreleased.isUnreleased = true;
            list.Add(unreleased);
            return list;
        }

        public int Compare(object a, object b)
        {
            RecordRow fVar = (RecordRow) a;
            RecordRow fVar2 = (RecordRow) b;
            if ((fVar.Card != null) && (fVar2.Card != null))
            {
                // Sort key: the restriction level when present, else 3 for a scheduled
                // (unreleased) card and 4 for an unrestricted one, so both sort after restricted
                // levels 0 to 2.
                int num = (fVar.Card.Restriction != null) ? fVar.Card.Restriction.Number : (fVar.Card.ScheduledDate.HasValue ? 3 : 4);
                int num2 = (fVar2.Card.Restriction != null) ? fVar2.Card.Restriction.Number : (fVar2.Card.ScheduledDate.HasValue ? 3 : 4);
                int num3 = num.CompareTo(num2);
                // A nonzero SortDirection reverses the order.
                return ((this.SortDirection != 0) ? -num3 : num3);
            }
            // Rows without a card compare as equal to everything.
            return 0;
        }

        protected class RestrictionItem : ColumnFilterMenu2.FilterMenuItem
        {
            public bool isUnreleased;
            public int? limitValue = null;

            public override string Apply()
            {
                return this.Text;
            }

            /// <summary>
            /// A card with a restriction matches its exact level. Unreleased means any scheduled
            /// date, even if restricted. "制限なし" needs neither.
            /// </summary>
            public override bool Matches(DataGridViewCell a)
            {
                Card s = ((RecordRow) a.OwningRow).Card;
                if (this.limitValue.HasValue)
                {
                    return ((s.Restriction != null) && (this.limitValue.Value == s.Restriction.Number));
                }
                if (this.isUnreleased)
                {
                    return s.ScheduledDate.HasValue;
                }
                return ((s.Restriction == null) && !s.ScheduledDate.HasValue);
            }
        }
    }
}
