/*
 * Builds the filter menu for an integer column. It holds one exact-value item per gathered cell, a
 * non-blank item when a blank is present, and 上限 and 下限 submenus of bounds. Each bound item points
 * at the opposite submenu, so Matches can join the checked lower and upper bounds into one range
 * at filter time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Filters {
    class ValueRangeFilter: ColumnFilterMenuBase {
        public ValueRangeFilter(DataGridViewColumn column): base(column, false) {
        }
        public ValueRangeFilter(DataGridViewColumn column, bool option): base(column, option) {
        }

        protected override List<ColumnFilterMenuBase.FilterMenuItem> CreateExtraItems() {
            // HaveSameValue is the equality test given to GetCellsMatching; it treats two nulls as
            // equal.
            List<DataGridViewCell> cells = this.GetCellsMatching(new ColumnFilterMenuBase.CellComparer(ValueRangeFilter.HaveSameValue));

            // The sort also orders the loop and the first/last checks.
            cells.Sort(new Comparison<DataGridViewCell>(CompareByValue));

            FilterItem lowerMenu = new FilterItem();
            lowerMenu.Text = "下限";
            FilterItem upperMenu = new FilterItem();
            upperMenu.Text = "上限";
            List<ColumnFilterMenuBase.FilterMenuItem> items=new List<ColumnFilterMenuBase.FilterMenuItem>();
            foreach (DataGridViewCell cell in cells) {
                FilterItem item = new FilterItem();
                item.Text = (cell.Value != null ? cell.Value.ToString() : string.Empty);
                // Non-null values must be boxed ints, or this cast throws InvalidCastException.
                item.ExactValue = (cell.Value != null ? new Nullable<int>((int)cell.Value) : new Nullable<int>());
                // A blank cell keeps its exact item under a new label and adds a non-blank item at
                // the top of the list.
                if(item.Text == null || item.Text.Trim().Length == 0) {
                    item.Text = "<<空白>>";
                    FilterItem nonBlank = new FilterItem();
                    nonBlank.Text = "<<空白以外>>";
                    nonBlank.IsNonBlank = true;
                    items.Insert(0, nonBlank);
                } else {
                    // Cells compare by reference, so for values 1,3,5 the 下限 menu offers 3 and 5
                    // and the 上限 menu offers 1 and 3. A blank sorts first, and then the smallest
                    // number also gets a 下限 entry.
                    if(cell != cells[0]) {
                        FilterItem lower = new FilterItem();
                        lower.Text = cell.Value.ToString();
                        lower.MinValue = new Nullable<int>((int)cell.Value);
                        // Lower bounds point at the upper menu and upper bounds at the lower one;
                        // Matches reads these links.
                        lower.ParentItem = upperMenu;
                        lowerMenu.DropDownItems.Add(lower);
                    }
                    if(cell != cells[cells.Count - 1]) {
                        FilterItem upper = new FilterItem();
                        upper.Text = cell.Value.ToString();
                        upper.MaxValue = new Nullable<int>((int)cell.Value);
                        upper.ParentItem = lowerMenu;
                        upperMenu.DropDownItems.Add(upper);
                    }
                }
                items.Add(item);
            }
            // Empty submenus are left out, so a single distinct value yields neither submenu.
            if(upperMenu.DropDownItems.Count != 0)
                items.Add(upperMenu);

            if(lowerMenu.DropDownItems.Count != 0)
                items.Add(lowerMenu);

            return items;
        }

        private static bool HaveSameValue(DataGridViewCell first, DataGridViewCell second) {
            if(first.Value!=null)
                return first.Value.Equals(second.Value);

            return(second.Value == null);
        }

        private static int CompareByValue(DataGridViewCell first, DataGridViewCell second) {
            // Null and non-int values count as -1, which sorts blanks before the numbers.
            int firstValue = -1;
            int secondValue = -1;
            if(first.Value != null && first.Value is int)
                firstValue=(int)first.Value;

            if(second.Value != null && second.Value is int)
                secondValue = (int)second.Value;

            return firstValue.CompareTo(secondValue);
        }

        protected class FilterItem: ColumnFilterMenuBase.FilterMenuItem {
            public bool IsNonBlank;
            public Nullable<int> ExactValue;
            public Nullable<int> MinValue;
            public Nullable<int> MaxValue;
            public FilterItem ParentItem;

            public override string GetCaption() {
                if(this.IsNonBlank)
                    return "空白以外";

                if(this.ExactValue.HasValue)
                    return this.ExactValue.Value.ToString();

                if(this.MinValue.HasValue)
                    return this.MinValue.Value.ToString() + "以上";

                if(this.MaxValue.HasValue)
                    return this.MaxValue.Value.ToString() + "以下";

                return "空白";
            }

            public override bool Matches(DataGridViewCell cell) {
                if(this.IsNonBlank)
                    return cell.Value != null;

                // Nullable Equals against a null cell value is false, so a null cell never matches
                // an exact value.
                if(this.ExactValue.HasValue)
                    return this.ExactValue.Equals(cell.Value);

                if(this.MinValue.HasValue) {
                    int upperLimit = int.MaxValue;
                    // The tightest checked upper bound applies; with none checked, the limit stays
                    // int.MaxValue and only the minimum counts.
                    foreach(FilterItem other in this.ParentItem.DropDownItems) {
                        if(other.Checked && other.MaxValue.HasValue)
                            upperLimit = Math.Min(upperLimit, other.MaxValue.Value);
                    }
                    int value = (cell.Value == null ? 0 : (int)cell.Value);
                    // Disjoint bounds drop the upper one: min 5 with a checked max of 3 matches 5
                    // and above, while min 2 with max 4 matches 2 to 4. A null cell counts as 0.
                    if(upperLimit < this.MinValue.Value)
                        return this.MinValue.Value <= value;

                    return this.MinValue.Value <= value && value <= upperLimit;
                }

                if(this.MaxValue.HasValue) {
                    // Mirrors the minimum case, using the highest checked lower bound and starting
                    // from int.MinValue.
                    int lowerLimit = int.MinValue;
                    foreach(FilterItem other in this.ParentItem.DropDownItems) {
                        if(other.Checked && other.MinValue.HasValue)
                            lowerLimit = Math.Max(lowerLimit, other.MinValue.Value);
                    }
                    int value = (cell.Value == null ? 0 : (int)cell.Value);
                    if(this.MaxValue.Value < lowerLimit)
                        return value <= this.MaxValue.Value;

                    return lowerLimit <= value && value <= this.MaxValue.Value;
                }

                // With no value set, this is the blank item, which matches only null cells.
                return cell.Value == null;
            }
        }
    }
}
