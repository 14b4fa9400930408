/*
 * Serves both as a column filter menu and as the row comparer for that column. Rows are ordered by
 * card cost and then by total color cost.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using App.Settings;
using Cards;
using CardBrowser;

namespace App.Filters {
	class ColumnOrderFilter: ValueRangeFilter, IComparer{
		public ColumnOrderFilter(DataGridViewColumn column): base(column, false) {
		}
		public int Compare(object x, object y) {
			RecordRow first=(RecordRow)x;
			RecordRow second=(RecordRow)y;
			if(first.Card==null || second.Card==null)
				return 0;

			// Cost 3 with color total 2 gives 3002; cost dominates as long as totals stay under
			// 1000.
			int firstKey=(first.Card.Cost*1000)+first.Card.ColorCost.Total;
			int secondKey=(second.Card.Cost*1000)+second.Card.ColorCost.Total;
			int result=firstKey.CompareTo(secondKey);
			if(this.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
				return result;
			return -result;
		}
	}
}
