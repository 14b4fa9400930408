/*
 * Loads the effect timing master file into EffectEntry objects and keeps a second copy of the list
 * sorted by query length. Load returns false, and sets neither list, when LoadIfCurrent returns
 * null.
 */
using System.Collections.Generic;

namespace Cards {
	class EffectTimingList : CardDataFile, ICatalog {
		private List<EffectEntry> items;
		private List<EffectEntry> sortedItems;

		public List<EffectEntry> Items {
			get { return items; }
			private set { items = value; }
		}

		/// <summary>
		/// The entries sorted by query length, longest first.
		/// </summary>
		public List<EffectEntry> SortedItems {
			get { return sortedItems; }
			private set { sortedItems = value; }
		}

		public EffectTimingList()
			: base(global::App.Settings.MasterFileKind.Variant4) {
			base.Title = "効果発動タイミング";
		}

		public bool Load() {
			string[] rows;
			if ((rows = LoadIfCurrent()) == null)
				return false;

			Items = new List<EffectEntry>();
			// Rows 0 and 1 are not parsed as entries.
			for (int i = 2; i < rows.Length; i++) {
				EffectEntry entry = new EffectEntry(rows[i]);
				Items.Add(entry);
			}

			SortedItems = new List<EffectEntry>(this.Items);
			// Longest query first; for example, lengths 5, 12 and 8 sort to 12, 8, 5. List.Sort is
			// not stable, so entries with equal lengths may come out in any order.
			SortedItems.Sort(delegate(EffectEntry x, EffectEntry y) {
				return y.Info.Query.Length.CompareTo(x.Info.Query.Length);
			});
			return true;
		}
	}
}
