/*
 * Filters and sorts the card list by restriction status. Each RestrictionItem selects cards by
 * Restriction.Number, by having a scheduled date, or by having neither. Compare orders rows by the
 * same classification, mapping each card to one integer key.
 */
namespace App.Filters
{
    using CardBrowser;
    using Cards;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class RestrictionFilter : ColumnFilterMenuBase, IComparer
    {
        public RestrictionFilter(DataGridViewColumn column) : base(column, false)
        {
        }

        public RestrictionFilter(DataGridViewColumn column, bool rebuild) : base(column, rebuild)
        {
        }

        protected override List<ColumnFilterMenuBase.FilterMenuItem> CreateExtraItems()
        {
            List<ColumnFilterMenuBase.FilterMenuItem> list = new List<ColumnFilterMenuBase.FilterMenuItem>();
            RestrictionItem none = new RestrictionItem();
            none.Text = "制限なし";
            // A null limitValue with isUnreleased false marks the "制限なし" case in Matches.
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

        public int Compare(object x, object y)
        {
            RecordRow first = (RecordRow) x;
            RecordRow second = (RecordRow) y;
            if ((first.Card != null) && (second.Card != null))
            {
                // The key is the restriction number when there is one, otherwise 3 for a card with
                // a scheduled date and 4 for the rest. Example: a card with restriction Number 1
                // against an unrestricted, unscheduled card compares 1 to 4, so ascending order
                // puts the restricted card first.
                int firstKey = (first.Card.Restriction != null) ? first.Card.Restriction.Number : (first.Card.ScheduledDate.HasValue ? 3 : 4);
                int secondKey = (second.Card.Restriction != null) ? second.Card.Restriction.Number : (second.Card.ScheduledDate.HasValue ? 3 : 4);
                int result = firstKey.CompareTo(secondKey);
                // A descending SortDirection reverses the order.
                return ((this.SortDirection != System.ComponentModel.ListSortDirection.Ascending) ? -result : result);
            }
            // Rows without a card compare equal to any row.
            return 0;
        }

        protected class RestrictionItem : ColumnFilterMenuBase.FilterMenuItem
        {
            public bool isUnreleased;
            public int? limitValue = null;

            public override string GetCaption()
            {
                return this.Text;
            }

            public override bool Matches(DataGridViewCell cell)
            {
                Card card = ((RecordRow) cell.OwningRow).Card;
                // The checks run in order, so a restricted card with a scheduled date matches its
                // limit item and the "未発売カード" item, but never "制限なし".
                if (this.limitValue.HasValue)
                {
                    return ((card.Restriction != null) && (this.limitValue.Value == card.Restriction.Number));
                }
                if (this.isUnreleased)
                {
                    return card.ScheduledDate.HasValue;
                }
                return ((card.Restriction == null) && !card.ScheduledDate.HasValue);
            }
        }
    }
}
