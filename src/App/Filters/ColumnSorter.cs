/*
 * Builds the extra filter menus for a card column and compares rows for sorting by card name.
 * CreateExtraItems makes two roots. The コード root groups booster sets by code prefix and then in
 * blocks of ten, and adds a non-promo entry. The 製品 root is a tree that BuildProductMenu builds
 * from each product's SeriesPathParts. Each FilterMenuItem carries one condition (isNonPromo,
 * SourceSet or products), and Matches tests it against the row's card. Compare orders RecordRow
 * objects by FullName and follows the SortDirection of the base class.
 */
using App.Settings;
using CardBrowser;
using Cards;

namespace App.Filters
{
	/// <summary>
	/// 比較クラス
	/// </summary>
	class ColumnSorter : ColumnFilterMenuBase, System.Collections.IComparer
	{
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="column">対象の列</param>
		public ColumnSorter(System.Windows.Forms.DataGridViewColumn column) : base(column, false)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="column">対象の列</param>
		/// <param name="rebuild">基底クラスに渡す設定</param>
		public ColumnSorter(System.Windows.Forms.DataGridViewColumn column, bool rebuild) : base(column, rebuild)
		{
		}

		/// <summary>
		/// 追加の絞り込み項目を作る
		/// </summary>
		protected override System.Collections.Generic.List<ColumnFilterMenuBase.FilterMenuItem> CreateExtraItems()
		{
			System.Collections.Generic.List<ColumnFilterMenuBase.FilterMenuItem> items = new System.Collections.Generic.List<ColumnFilterMenuBase.FilterMenuItem>();

			// コードによる分類
			FilterMenuItem codeItem = new FilterMenuItem();
			codeItem.Text = "コード";
			items.Add(codeItem);
			FilterMenuItem bsItem = new FilterMenuItem();
			bsItem.Text = "BS";
			codeItem.DropDownItems.Add(bsItem);
			FilterMenuItem sdItem = new FilterMenuItem();
			sdItem.Text = "SD";
			codeItem.DropDownItems.Add(sdItem);
			FilterMenuItem bscItem = new FilterMenuItem();
			bscItem.Text = "BSC";
			codeItem.DropDownItems.Add(bscItem);

			foreach (NumberedName name in CardRepository.BoosterInfos.Items)
			{
				FilterMenuItem item = new FilterMenuItem();
				item.Text = name.Category;
				item.SourceSet = name;
				// Zero-based block of ten by set number. Example: Number 23 gives (23 - 1) / 10 =
				// 2, and the block is labelled "21～30".
				int group = (name.Number - 1) / 10;

				FilterMenuItem parent;
				// BSC must be tested before BS, because every "BSC" code also starts with "BS".
				if (name.Code.StartsWith("BSC"))
				{
					parent = bscItem;
				}
				else if (name.Code.StartsWith("BS"))
				{
					parent = bsItem;
				}
				else if (name.Code.StartsWith("SD"))
				{
					parent = sdItem;
				}
				else
				{
					// Codes with any other prefix go straight under コード, ungrouped. They land
					// above プロモ以外, which is added after the loop.
					codeItem.DropDownItems.Add(item);
					continue;
				}

				// 10弾ごとにまとめる
				FilterMenuItem groupItem;
				// The block index is also used as a position in parent.DropDownItems. A new block
				// item is appended only when that position does not exist yet.
				if (group < parent.DropDownItems.Count)
				{
					groupItem = (FilterMenuItem)parent.DropDownItems[group];
				}
				else
				{
					groupItem = new FilterMenuItem();
					groupItem.Text = string.Format("{0}～{1}", group * 10 + 1, (group + 1) * 10);
					parent.DropDownItems.Add(groupItem);
				}
				groupItem.DropDownItems.Add(item);
			}

			FilterMenuItem notPromoItem = new FilterMenuItem();
			notPromoItem.Text = "プロモ以外";
			notPromoItem.isNonPromo = true;
			codeItem.DropDownItems.Add(notPromoItem);

			// 製品による分類
			FilterMenuItem productRoot = new FilterMenuItem();
			productRoot.Text = "製品";
			items.Add(productRoot);
			this.BuildProductMenu(productRoot);
			return items;
		}

		/// <summary>
		/// 製品の階層メニューを作る
		/// </summary>
		private void BuildProductMenu(FilterMenuItem root)
		{
			foreach (CardProduct product in CardRepository.Printings.Products)
			{
				// 分類の階層をたどる
				FilterMenuItem parent = root;
				// Walks the series path one name at a time, reusing a child with the same Text or
				// creating it. Products that share a path end up under the same node.
				foreach (string groupName in product.SeriesPathParts)
				{
					FilterMenuItem found = null;
					foreach (FilterMenuItem child in parent.DropDownItems)
					{
						if (child.Text == groupName)
						{
							found = child;
							break;
						}
					}
					if (found == null)
					{
						found = new FilterMenuItem();
						found.Text = groupName;
						parent.DropDownItems.Add(found);
					}
					parent = found;
				}

				// 製品の項目
				FilterMenuItem productItem = null;
				// There is no break here, so if several children share BaseName the last one wins.
				// Products with the same BaseName collect into one item's products list.
				foreach (FilterMenuItem child in parent.DropDownItems)
				{
					if (child.Text == product.BaseName)
					{
						productItem = child;
					}
				}
				if (productItem == null)
				{
					productItem = new FilterMenuItem();
					productItem.Text = product.BaseName;
					parent.DropDownItems.Add(productItem);
					productItem.products = new System.Collections.Generic.List<CardProduct>();
				}
				productItem.products.Add(product);

				// 種類違いの項目
				if (product.Variant != string.Empty)
				{
					FilterMenuItem variantItem = new FilterMenuItem();
					variantItem.Text = product.Variant;
					variantItem.products = new System.Collections.Generic.List<CardProduct>();
					variantItem.products.Add(product);
					productItem.DropDownItems.Add(variantItem);
				}
			}

			// 複数の製品をまとめる項目に「すべて」を付ける
			System.Collections.Generic.Queue<FilterMenuItem> queue = new System.Collections.Generic.Queue<FilterMenuItem>();
			// Breadth-first walk. An item grouping two or more products gets a すべて entry sharing
			// its list, and its children are not visited further. All other items are queued so
			// deeper nodes are checked.
			queue.Enqueue(root);
			while (queue.Count != 0)
			{
				FilterMenuItem current = queue.Dequeue();
				foreach (FilterMenuItem child in current.DropDownItems)
				{
					if (child.products != null && 2 <= child.products.Count)
					{
						// The separator is inserted at 0 first and すべて after it, also at 0. This
						// leaves すべて on top with the separator below it.
						child.DropDownItems.Insert(0, new System.Windows.Forms.ToolStripSeparator());
						FilterMenuItem allItem = new FilterMenuItem();
						allItem.Text = "すべて";
						allItem.products = child.products;
						child.DropDownItems.Insert(0, allItem);
					}
					else
					{
						queue.Enqueue(child);
					}
				}
			}
		}

		/// <summary>
		/// 行の比較
		/// </summary>
		public int Compare(object x, object y)
		{
			RecordRow rowX = (RecordRow)x;
			RecordRow rowY = (RecordRow)y;
			// Rows without a card compare as equal.
			if (rowX.Card == null || rowY.Card == null)
			{
				return 0;
			}

			// Cards with a non-empty category code get a leading space, so coded and uncoded cards
			// compare on different keys even when FullName is equal.
			string xName = rowX.Card.Category.Code.Length == 0 ? rowX.Card.FullName : " " + rowX.Card.FullName;
			string yName = rowY.Card.Category.Code.Length == 0 ? rowY.Card.FullName : " " + rowY.Card.FullName;
			int result = xName.CompareTo(yName);
			if (this.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
			{
				return result;
			}
			// Descending order simply negates the ascending result.
			return -result;
		}

		/// <summary>
		/// ToolStripItem の拡張クラス
		/// </summary>
		protected class FilterMenuItem : ColumnFilterMenuBase.FilterMenuItem
		{
			/// <summary>
            /// プロモ以外を一括で表現できる特別なフラグ
            /// </summary>
			public bool isNonPromo;
			/// <summary>
			/// 収録弾の条件
			/// </summary>
			public NumberedName SourceSet;
			/// <summary>
            /// 製品の条件
			/// </summary>
			public System.Collections.Generic.List<CardProduct> products;
			
			/// <summary>
			/// 文字列取得
			/// </summary>
			public override string GetCaption()
			{
				return this.Text;
			}

			/// <summary>
			/// 条件判定
			/// </summary>
			public override bool Matches(System.Windows.Forms.DataGridViewCell cell)
			{
				// FilterContext holds the card so that its methods can be passed as Predicate
				// delegates to List.Exists.
				FilterContext context = new FilterContext();
				context.Card = ((RecordRow)cell.OwningRow).Card;

				// Conditions are tested in this order, and the first one set decides. An item with
				// none of them matches nothing.
				if (this.isNonPromo)
					return !(context.Card.Category.Code.Length == 0);    // 番号があるものがプロモ以外

				if (this.SourceSet != null)
					return context.Card.Category == this.SourceSet;

				if (this.products != null)
					return this.products.Exists(new System.Predicate<CardProduct>(context.HasMatchingEntry));

				return false;
			}
			/// <summary>
			/// 拡張用
			/// </summary>
            private sealed class FilterContext
            {
				/// <summary>
				/// 条件に使うカード
				/// </summary>
                public Card Card;

				/// <summary>
				/// 製品にこのカードが含まれるか
				/// </summary>
				public bool HasMatchingEntry(CardProduct product)
				{
					return product.Printings.Exists(new System.Predicate<CardProduct.CardPrinting>(this.IsSameCard));
				}

				/// <summary>
				/// 同じカードか
				/// </summary>
				public bool IsSameCard(CardProduct.CardPrinting printing)
				{
					// The printing is compared with the card by reference through Card, so a
					// copy with equal contents does not match.
					return printing.Card.Card == this.Card;
				}
            }
		}
	}
}
