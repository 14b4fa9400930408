/*
 * A numeric text column for a DataGridView that offers a context menu and passes its actions to
 * the owning grid through events. The delete and copy menu items only raise DeleteRequested or
 * CopyRequested; the column itself removes or copies nothing. GetCountSource asks the owner for a
 * Deck through ValueRequested. The delete and copy event args carry no data, but the column is the
 * sender, so handlers can use its Ordinal to tell columns apart.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Favorites;

namespace DataGridCells
{
    partial class CopyCountColumn : DataGridViewTextBoxColumn
    {
        public delegate void DeleteRequestedHandler(object sender, DeleteRequestedEventArgs e);
        public event DeleteRequestedHandler DeleteRequested;
        /// <summary>
        /// With no subscribers this call does nothing.
        /// </summary>
        private void OnDeleteRequested(DeleteRequestedEventArgs e) { if (DeleteRequested != null) { DeleteRequested(this, e); } }

        public delegate void CopyRequestedHandler(object sender, CopyRequestedEventArgs e);
        public event CopyRequestedHandler CopyRequested;
        private void OnCopyRequested(CopyRequestedEventArgs e) { if (CopyRequested != null) { CopyRequested(this, e); } }

        public delegate void ValueRequestedHandler(object sender, ValueRequestedEventArgs e);
        public event ValueRequestedHandler ValueRequested;
        /// <summary>
        /// Follows the same pattern, and subscribers answer by filling in Value on the args.
        /// </summary>
        private void OnValueRequested(ValueRequestedEventArgs e) { if (ValueRequested != null) { ValueRequested(this, e); } }

        /// <summary>
        /// Set once in the constructor, it decides whether GetMenuItems returns the full menu or an
        /// empty one.
        /// </summary>
        private bool hasCountMenu;
        private Deck _CountSource;
        private int _Ordinal;

        /// <summary>
        /// A plain stored value, kept separately from the Deck that GetCountSource asks the owner
        /// for.
        /// </summary>
        public Deck CountSource { get { return _CountSource; } set { _CountSource = value; } }
        public int Ordinal
        {
            get { return _Ordinal; }
            private set { _Ordinal = value; }
        }

        /// <summary>
        /// 新規作成
        /// </summary>
        /// <param name="addMenu">Trueの場合、メニューを追加</param>
        /// <param name="ordinal">列の番号</param>
        public CopyCountColumn(bool addMenu, int ordinal)
            : base()
        {
            this.Ordinal = ordinal;
            // The column is 55 pixels wide and right-aligned so counts line up, and its cells are
            // created from BoundTextCell.
            this.Width = 55;
            this.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.CellTemplate = new BoundTextCell();

            hasCountMenu = addMenu;
        }

        /// <summary>
        /// 数量調整メニューと列操作メニュー
        /// </summary>
        /// <returns></returns>
        public ToolStripItem[] BuildCountMenu()
        {
            // Each call builds new items and subscribes new handlers, so a returned array shares
            // nothing with an earlier call.
            List<ToolStripItem> result = new List<ToolStripItem>();

            ToolStripMenuItem countMenu = new ToolStripMenuItem("数量調整");
            result.Add(countMenu);

            result.Add(new ToolStripSeparator());
            // The result holds, in order, the count submenu, a separator, then the delete and copy
            // items.
            result.AddRange(UserDefinedMenu());

            ToolStripMenuItem addToOwned = new ToolStripMenuItem("保有数へ加算");
            ToolStripMenuItem subtractFromOwned = new ToolStripMenuItem("保有数から減算");
            countMenu.DropDownItems.Add(addToOwned);
            countMenu.DropDownItems.Add(subtractFromOwned);

            addToOwned.Click += new EventHandler(Cards_AddToOwned_Click);
            subtractFromOwned.Click += new EventHandler(Cards_SubtractFromOwned_Click);

            return result.ToArray();
        }

        /// <summary>
        /// 空のメニュー
        /// </summary>
        /// <returns></returns>
        public ToolStripItem[] EmptyMenuItems()
        {
            // Returns a zero-length array rather than null, so callers can add the result without
            // a check.
            List<ToolStripItem> result = new List<ToolStripItem>();

            return result.ToArray();
        }

        /// <summary>
        /// 列のメニュー
        /// </summary>
        /// <returns></returns>
        public ToolStripItem[] GetMenuItems()
        {
            // Columns built with addMenu false get no items at all, not even delete or copy.
            if (this.hasCountMenu)
            {
                return BuildCountMenu();
            }
            return EmptyMenuItems();
        }

        private ToolStripMenuItem[] UserDefinedMenu()
        {
            ToolStripMenuItem deleteItem = new ToolStripMenuItem("列の削除");
            deleteItem.Click += new EventHandler(Selected_Delete_Click);

            ToolStripMenuItem copyItem = new ToolStripMenuItem("列の複写");
            copyItem.Click += new EventHandler(Selected_Add_Click);
            // The delete item raises DeleteRequested and the copy item raises CopyRequested.
            return new ToolStripMenuItem[2] { deleteItem, copyItem };
        }

        private Deck GetCountSource()
        {
            ValueRequestedEventArgs args = new ValueRequestedEventArgs();
            OnValueRequested(args);
            // Returns null when nobody handles ValueRequested or a handler leaves Value unset; if
            // several handlers write Value, the last one wins.
            return args.Value;
        }

        void Selected_Delete_Click(object sender, EventArgs e)
        {
            // The column is passed as sender, so a handler can read its Ordinal.
            OnDeleteRequested(new DeleteRequestedEventArgs());
        }

        void Selected_Add_Click(object sender, EventArgs e)
        {
            OnCopyRequested(new CopyRequestedEventArgs());
        }

        public class DeleteRequestedEventArgs
        {
            public DeleteRequestedEventArgs()
            {
            }
        }

        public class CopyRequestedEventArgs
        {
            public CopyRequestedEventArgs()
            {
            }
        }

        public class ValueRequestedEventArgs
        {
            /// <summary>
            /// Starts as null, and a ValueRequested handler sets it to answer the request.
            /// </summary>
            public Deck Value;
            public ValueRequestedEventArgs()
            {
                Value = null;
            }
        }
    }
}
