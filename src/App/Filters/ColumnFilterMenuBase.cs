/*
 * Builds a column's context menu of filter checkboxes for a card grid, tells listeners when a
 * filter is checked or unchecked, and decides whether a row passes. Derived classes supply the
 * filter items through CreateExtraItems, and can add a per-row item through CreateFilterItem and
 * extra entries through CreateToolItems. The menu holds only a placeholder until it first opens;
 * BuildItems then lays the items out and collects the leaf filters into filterItems. Clicking a
 * leaf toggles its check, raises FilterChecked or FilterUnchecked with that item, then
 * FilterChanged, and PassesFilter ORs the checked leaves against the row's cell in this column.
 * ToggleSort flips SortDirection and sorts the grid, through the menu itself when a derived class
 * implements IComparer.
 */
namespace App.Filters {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using App.Settings;
    using CardBrowser;
    using Cards;
    using DataGridCells;


    internal abstract partial class ColumnFilterMenuBase : ContextMenuStrip
    {
        /// <summary>
        /// Raised with the item after a leaf is toggled on; the event args expose it only as a
        /// FilterCondition.
        /// </summary>
        public delegate void FilterCheckedHandler(object sender, FilterCheckedEventArgs e);

        //====================================
        // メンバー
        //====================================

        public event FilterCheckedHandler FilterChecked;

        /// <summary>
        /// FilterChecked のイベント呼出しメソッド。
        /// </summary>
        private void OnFilterChecked(FilterCheckedEventArgs e)
        {
            if (FilterChecked != null)
            {
                FilterChecked(this, e);
            }
        }


        /// <summary>
        /// Counterpart of FilterChecked, raised after a leaf is toggled off, both by a click and by
        /// UncheckAll.
        /// </summary>
        public delegate void FilterUncheckedHandler(object sender, FilterUncheckedEventArgs e);

        public event FilterUncheckedHandler FilterUnchecked;

        /// <summary>
        /// FilterUnchecked のイベント呼出しメソッド。
        /// </summary>
        private void OnFilterUnchecked(FilterUncheckedEventArgs e)
        {
            if (FilterUnchecked != null)
            {
                FilterUnchecked(this, e);
            }
        }

        /// <summary>
        /// Raised once after each click on a leaf and once per UncheckAll, after the per-item
        /// events, so a listener can reapply all filters in one pass.
        /// </summary>
        public event EventHandler FilterChanged;

        /// <summary>
        /// FilterChanged のイベント呼出しメソッド。
        /// </summary>
        protected void RaiseFilterChanged(EventArgs e)
        {
            if (FilterChanged != null)
            {
                FilterChanged(this, e);
            }
        }

        /// <summary>
        /// Equivalence test used by GetCellsMatching to decide whether two cells fall into the same
        /// group.
        /// </summary>
        protected delegate bool CellComparer(DataGridViewCell c1, DataGridViewCell c2);

        //--対象カラム--
        protected readonly DataGridViewColumn column;
        public DataGridViewColumn Column
        {
            get
            {
                return column;
            }
        }

        //--遅延初期化対象カラム一覧--
        private List<FilterMenuItem> filterItems;

        //--前回開いたときに作成した FilterMenuItem--
        private FilterMenuItem rowItem;


        //--各設定値--
        private bool initialized;
        /// <summary>
        /// When set, the next opening rebuilds every item from CreateExtraItems.
        /// </summary>
        private bool rebuildRequired;
        public bool RebuildRequired
        {
            get
            {
                return rebuildRequired;
            }
            set
            {
                rebuildRequired = value;
            }
        }
        /// <summary>
        /// When set, each opening also offers an item made by CreateFilterItem for the card in the
        /// row under the mouse.
        /// </summary>
        private bool showRowItem;
        public bool ShowRowItem
        {
            get
            {
                return showRowItem;
            }
            set
            {
                showRowItem = value;
            }
        }

        /// <summary>
        /// With rebuild true the flag is also set, though the first opening builds the items either
        /// way because initialized starts false.
        /// </summary>
        public ColumnFilterMenuBase(DataGridViewColumn column, bool rebuild)
        {
            this.column = column;
            Opening += new CancelEventHandler(this.Menu_Opening);

            initialized = false;
            if (rebuild)
            {
                AddDummyItem();
                this.RebuildRequired = true;
            }
            else
            {
                //遅延初期化指定なら collection に dummy を登録しておく
                AddDummyItem();
            }

            //新しく作ったので、ソート方式切替
            if (this is IComparer)
            {
                // A derived class that implements IComparer does its own sorting, so the grid must
                // not sort this column by itself; ToggleSort then hands the menu to
                // DataGridView.Sort.
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
        }

        //--ソート方向--
        private ListSortDirection sortDirection = ListSortDirection.Descending;

        /// <summary>
        /// メニューを開くときのイベントハンドラ。
        /// </summary>
        private void Menu_Opening(object sender, CancelEventArgs e)
        {
            //初遅延 初回 init run
            if (this.RebuildRequired || !initialized)
            {
                // Runs on the first opening and whenever RebuildRequired was set, so the items
                // reflect the grid's rows at that moment.
                BuildItems();
                initialized = true;
            }

            // The mouse position is read when the menu opens, so the row item belongs to the row
            // under the pointer at that time.
            if (this.ShowRowItem)
            {
                // click　location
                Point location
                    = column.DataGridView.PointToClient(Control.MousePosition);

                //クリックされた位置から行を取得
                DataGridView.HitTestInfo hit
                    = column.DataGridView.HitTest(location.X, location.Y);

                // A header or empty area gives RowIndex -1, and the placeholder row has no card;
                // then no row item is offered.
                Card clickedCard = hit.RowIndex < 0 ? null : ((RecordRow)column.DataGridView.Rows[hit.RowIndex]).Card;


                //前選択中のメニュー項目を削除（チェック中なら解除できるよう残す）
                if (rowItem == null || !rowItem.Checked)
                {
                    // Only the reference in rowItem moves to the new item, so a checked item kept
                    // here stays in the menu and in filterItems but is no longer tracked by
                    // rowItem.
                    Items.Remove(rowItem);
                    filterItems.Remove(rowItem);
                }
                // No card means no row item; CreateFilterItem may also return null, as the base
                // version does.
                rowItem = clickedCard == null ? null : CreateFilterItem(clickedCard);

                if (rowItem != null)
                {
                    //現在あるオートフィルタリングメニューをリストに登録
                    Items.Add(rowItem);
                    rowItem.Click += new EventHandler(this.MenuItem_Click);
                    // Listing it in filterItems makes PassesFilter treat it like any other leaf.
                    filterItems.Add(rowItem);
                }
            }

            // Cleared after every opening, so a rebuild request applies to one opening only.
            this.RebuildRequired = false;
        }

        /// <summary>
        /// クリアー操作
        /// </summary>
        /// <remarks>
        /// 遅延対応用ダミー Item 登録。
        /// </remarks>
        private void AddDummyItem()
        {
            // Replaces whatever is present with one text item; BuildItems clears it away on the
            // first opening.
            this.Items.Clear();
            this.Items.Add("Dummy");
        }
        /// <summary>
        /// UI アイテム割当て処理
        /// </summary>
        private void BuildItems()
        {
            // Starts from an empty strip, so a rebuild drops every earlier item, a kept row item
            // included.
            this.Items.Clear();
            List<FilterMenuItem> items = this.CreateExtraItems();
            if (items == null)
            {
                // A null list leaves the strip empty and filterItems as it was.
                return;
            }

            //子クラス備付けメニュー追加
            if (column is CopyCountColumn)
            {
                // Only this column type puts entries above the filters, which makes Items
                // non-empty below and moves the filters into a submenu.
                this.Items.AddRange(((CopyCountColumn)column).GetMenuItems());
                this.Items.Add(new ToolStripSeparator());
            }

            ToolStripItemCollection target;

            //メニュー項目があるなら、親カーソール項目作成
            if (this.Items.Count != 0)
            {
                //--フィルタ項目親メニュー作成--
                ToolStripMenuItem filterMenu
                        = new ToolStripMenuItem("フィルタ");

                //--親メニューを登録
                this.Items.Add(filterMenu);
                // Otherwise the filters go straight into the top-level strip.
                target = filterMenu.DropDownItems;
            }
            else
            {
                target = this.Items;
            }

            //--1．「すべて表示」メニュー項目作成
            ToolStripMenuItem showAll
                    = new ToolStripMenuItem();
            showAll.Text = "すべて表示";

            //--1．「すべて表示」メニュー項目を登録
            target.Add(showAll);

            // Show all is not a filter: it calls UncheckAll and never enters filterItems.
            showAll.Click += new EventHandler(this.ShowAll_Click);

            target.Add(new ToolStripSeparator());

            //--遅延初期化対象一覧作成--
            filterItems = new List<FilterMenuItem>();


            //--子メニュー項目を2次元展開--
            Queue<FilterMenuItem> itemQueue = new Queue<FilterMenuItem>(items);
            // Breadth-first walk: an item with children is only a container and gets no click
            // handler, while leaves are wired and collected, and children that are not
            // FilterMenuItem, such as separators, are skipped. Example: a parent holding leaves A
            // and B, followed by a top-level leaf C, yields filterItems C, A, B.
            while (itemQueue.Count != 0)
            {
                FilterMenuItem item = itemQueue.Dequeue();
                if (item.DropDownItems.Count != 0)
                {
                    //メニュー項目が存在したら--
                    foreach (object dropDownItem in item.DropDownItems)
                    {
                        FilterMenuItem child
                            = dropDownItem as FilterMenuItem;
                        if (child != null)
                        {
                            itemQueue.Enqueue(child);
                        }
                    }
                }
                else
                {
                    //メニュー項目が存在しなかったらイベント登録
                    item.Click += new EventHandler(this.MenuItem_Click);
                    filterItems.Add(item);
                }
            }

            //--アイテムを登録
            target.AddRange(items.ToArray());
            // Only the top-level items are added, each child staying in its parent's drop-down;
            // the derived class's tool items come last.
            target.AddRange(this.CreateToolItems());
        }

        /// <summary>
        /// 子クラスに対して、オートフィルタリングメニュー要素作成後にメニューに登録するように依頼。
        /// </summary>
        protected void AddFilterItem(FilterMenuItem item)
        {
            // Unlike BuildItems, this adds to the top-level strip even when the filters sit in the
            // submenu.
            Items.Add(item);
            filterItems.Add(item);
            item.Click += new EventHandler(this.MenuItem_Click);
        }

        /// <summary>
        /// オートフィルタリングメニュー項目を削除に対して依頼。
        /// </summary>
        protected void RemoveFilterItem(FilterMenuItem item)
        {
            // Keeps a back-reference so that Clear can add the item again later through
            // AddFilterItem.
            item.Owner = this;

            // Leaving filterItems also takes the item out of PassesFilter, whether or not it is
            // checked.
            Items.Remove(item);
            filterItems.Remove(item);
            // A new delegate over the same target and method compares equal, so this detaches the
            // handler attached earlier.
            item.Click -= new EventHandler(this.MenuItem_Click);
        }
        /// <summary>
        /// 項目作成。
        /// </summary>
        protected virtual FilterMenuItem CreateFilterItem(Card card)
        {
            // The base version offers no row item.
            return null;
        }
        /// <summary>
        /// Returns the top-level filter items, whose nested items BuildItems flattens; null leaves
        /// the menu empty.
        /// </summary>
        protected abstract List<FilterMenuItem> CreateExtraItems();

        /// <summary>
        /// アイテム作成。
        /// </summary>
        /// <returns>
        /// ToolStripItem();
        /// </returns>
        protected virtual ToolStripItem[] CreateToolItems()
        {
            // Entries appended after the filters without click wiring; none by default.
            return new ToolStripItem[0];
        }

        /// <summary>
        /// Maps a cell to the values it contributes to GetDistinctValues; one cell may give
        /// several.
        /// </summary>
        protected delegate string[] CellValueSelector(DataGridViewCell c1);

        /// <summary>
        /// Keeps one representative cell per group, the first met in grid order, comparing each new
        /// cell with every cell kept so far and skipping placeholder rows. Example: values 2, 3, 2
        /// under an equality comparer keep the cells of the first two rows.
        /// </summary>
        protected List<DataGridViewCell> GetCellsMatching(CellComparer comparer)
        {
            List<DataGridViewCell> result = new List<DataGridViewCell>();
            foreach (DataGridViewRow row in column.DataGridView.Rows)
            {
                if (!(row is CardBrowser.CardList.PlaceholderRow))
                {
                    DataGridViewCell cell = row.Cells[column.Index];
                    if (!result.Exists(existing => comparer(existing, cell)))
                    {
                        result.Add(cell);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Flattens the values of all real rows into a list without duplicates, in first-seen
        /// order, using ordinal case-sensitive comparison. Example: cells giving A, B and B, C
        /// result in A, B, C.
        /// </summary>
        protected List<string> GetDistinctValues(CellValueSelector selector)
        {
            List<string> result = new List<string>();
            foreach (DataGridViewRow row in column.DataGridView.Rows)
            {
                if (!(row is CardBrowser.CardList.PlaceholderRow))
                {
                    DataGridViewCell cell = row.Cells[column.Index];
                    string[] values
                        = selector(cell);
                    foreach (string each in values)
                    {
                        if (!result.Exists(existing => string.Equals(existing, each)))
                        {
                            result.Add(each);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// show all match メニューハンドラ
        /// </summary>
        private void ShowAll_Click(object sender, EventArgs e)
        {
            // FilterChanged is raised even when no filter was checked.
            UncheckAll();
        }

        /// <summary>
        /// クリックしたメニューのON/OFFをスイッチ
        /// </summary>
        private void MenuItem_Click(object sender, EventArgs e)
        {
            // The check is flipped before notifying, so listeners see the new state;
            // FilterMenuItem.Clear reaches this through PerformClick.
            FilterMenuItem item = (FilterMenuItem)sender;
            item.Checked = !item.Checked;

            //変更ベントハンドラ起動
            this.NotifyCheckedChanged(item);

            this.RaiseFilterChanged(EventArgs.Empty);
        }
        #region 公開メソッド
        /// <summary>
        /// 該当するかどうかを判定する。
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public bool PassesFilter(DataGridViewRow row)
        {
            // Before the first build there are no filters, so every row passes.
            if (filterItems == null)
            {
                return true;
            }
            DataGridViewCell cell = row.Cells[column.Index];
            bool anyChecked = false;
            // Checked leaves combine with OR and the first match returns. Example: with items for
            // 2 and 3 checked, a cell holding 3 passes and one holding 5 does not; with nothing
            // checked every row passes.
            foreach (FilterMenuItem item in filterItems.FindAll(IsChecked))
            {
                anyChecked = true;

                if (item.Matches(cell))
                {
                    return true;
                }
            }

            return !anyChecked;
        }
        /// <summary>
        /// VALUE との一致式と一緒にメニュー項目を初期状態に戻す。
        /// </summary>
        public void UncheckAll()
        {
            // Before the first build there is nothing to uncheck and no event is raised.
            if (filterItems == null)
            {
                return;
            }

            // Each checked leaf raises its own FilterUnchecked, then a single FilterChanged
            // follows.
            foreach (FilterMenuItem item in this.filterItems)
            {
                //マッチ式フラグ True なら
                if (item.Checked == true)
                {
                    //マッチ式処理を跳ばして、メニューのON/OFFフラグを変更する
                    item.Checked = false;

                    //変更ベントハンドラ起動
                    this.NotifyCheckedChanged(item);
                }
            }
            this.RaiseFilterChanged(EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// 最終ソート方向
        /// </summary>
        public ListSortDirection SortDirection
        {
            get
            {
                return sortDirection;
            }
            protected set
            {
                sortDirection = value;
            }
        }
        
        /// <summary>
        /// ソートメソッドを呼出し。
        /// </summary>
        public void ToggleSort()
        {
            // The direction starts Descending, so the first toggle sorts ascending.
            this.SortDirection
                        = this.SortDirection == ListSortDirection.Ascending
                            ? ListSortDirection.Descending
                            : ListSortDirection.Ascending;

            IComparer sortMethod
                      = this as IComparer;

            if (sortMethod != null)
            {
                // The comparer gets no direction argument; it can only read SortDirection.
                column.DataGridView.Sort(sortMethod);
            }
            else
            {
                column.DataGridView.Sort(column, this.SortDirection);
                System.Console.WriteLine(column.HeaderText);
            }
        }
        /// <summary>
        /// チェック状態に応じたイベントを呼出し。
        /// </summary>
        /// <param name="item"></param>
        private void NotifyCheckedChanged(FilterMenuItem item)
        {
            // The event is chosen by the state after the toggle.
            if (item.Checked)
            {
                // オートフィルタリング条件追加
                this.OnFilterChecked(new FilterCheckedEventArgs(item));

                return;
            }
            //オートフィルタリング条件削除
            this.OnFilterUnchecked(new FilterUncheckedEventArgs(item));
        }



        private static bool IsChecked(FilterMenuItem item)
        {
            return item.Checked;
        }

        /// <summary>
        /// A leaf filter that decides by itself whether a cell matches and supplies a caption; it
        /// is also the condition handed out in the event args.
        /// </summary>
        protected abstract class FilterMenuItem : ToolStripMenuItem, FilterStripManager.FilterCondition
        {
            /// <summary>
            /// Set by RemoveFilterItem while the item is outside the menu, and reset by Clear.
            /// </summary>
            private ColumnFilterMenuBase owner;

            public abstract bool Matches(DataGridViewCell cell);

            public abstract string GetCaption();

            /// <summary>
            /// Puts a removed item back, then goes through the normal click path so the owner
            /// raises the usual events.
            /// </summary>
            public void Clear()
            {
                if (Owner != null)
                {
                    Owner.AddFilterItem(this);
                    // Owner is cleared so that a second Clear does not register the item twice.
                    Owner = null;
                }

                // PerformClick toggles the check state, so Clear on an item that is already
                // checked unchecks it.
                PerformClick();
            }


            public ColumnFilterMenuBase Owner
            {
                get
                {
                    return owner;
                }
                set
                {
                    owner = value;
                }
            }
        }

        /// <summary>
        /// FilterChecked のイベント引数クラス。
        /// </summary>
        public class FilterCheckedEventArgs
        {
            /// <summary>
            /// The toggled item, seen only through the condition interface.
            /// </summary>
            public readonly FilterStripManager.FilterCondition Item;

            public FilterCheckedEventArgs(FilterStripManager.FilterCondition item)
            {
                this.Item = item;
            }
        }

        /// <summary>
        /// FilterUnchecked のイベント引数クラス。
        /// </summary>
        public class FilterUncheckedEventArgs
        {
            public readonly FilterStripManager.FilterCondition Item;

            public FilterUncheckedEventArgs(FilterStripManager.FilterCondition item)
            {
                this.Item = item;
            }
        }
    }
}
