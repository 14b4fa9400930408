/*
 * Steps through a list of columns with previous and next buttons and shows the caption of the
 * selected one in a read-only box. The list is kept ordered by Position, and AddColumn and
 * RemoveColumn update both it and the selection. Every change of selection goes through
 * SelectIndex, which raises IndexChanged with the entry's Number and sets the text. The selection
 * is a nullable index into the list, where null means nothing is selected.
 */
namespace CardBrowser {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;


    internal class ColumnSelector : UserControl
    {
        //====================================
        // コントロール
        //====================================
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button _IndexDown;

        private System.Windows.Forms.Button _IndexUp;

        private System.Windows.Forms.TextBox _ColumnNumber;


        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コードはデザイナで生成
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this._IndexDown = new System.Windows.Forms.Button();
            this._IndexUp = new System.Windows.Forms.Button();
            this._ColumnNumber = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _IndexDown
            // 
            this._IndexDown.Dock = System.Windows.Forms.DockStyle.Left;
            this._IndexDown.Location = new System.Drawing.Point(0, 0);
            this._IndexDown.Name = "_IndexDown";
            this._IndexDown.Size = new System.Drawing.Size(40, 21);
            this._IndexDown.TabIndex = 0;
            this._IndexDown.Text = "<<";
            this._IndexDown.UseVisualStyleBackColor = true;
            this._IndexDown.Click += new System.EventHandler(this.IndexDown_Click);
            // 
            // _IndexUp
            // 
            this._IndexUp.Dock = System.Windows.Forms.DockStyle.Right;
            this._IndexUp.Location = new System.Drawing.Point(343, 0);
            this._IndexUp.Name = "_IndexUp";
            this._IndexUp.Size = new System.Drawing.Size(40, 21);
            this._IndexUp.TabIndex = 1;
            this._IndexUp.Text = ">>";
            this._IndexUp.UseVisualStyleBackColor = true;
            this._IndexUp.Click += new System.EventHandler(this.IndexUp_Click);
            // 
            // _ColumnNumber
            // 
            this._ColumnNumber.BackColor = System.Drawing.SystemColors.Window;
            this._ColumnNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ColumnNumber.Location = new System.Drawing.Point(40, 0);
            this._ColumnNumber.Name = "_ColumnNumber";
            this._ColumnNumber.ReadOnly = true;
            this._ColumnNumber.Size = new System.Drawing.Size(303, 19);
            this._ColumnNumber.TabIndex = 2;
            this._ColumnNumber.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ColumnSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ColumnNumber);
            this.Controls.Add(this._IndexUp);
            this.Controls.Add(this._IndexDown);
            this.Name = "ColumnSelector";
            this.Size = new System.Drawing.Size(383, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// イベント用のデリゲート。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void IndexChangedHandler(object sender, IndexChangedEventArgs e);

        /// <summary>
        /// Raised by SelectIndex when the selected index changes; its argument is the entry's
        /// Number, not the list index.
        /// </summary>
        public event IndexChangedHandler IndexChanged;

        /// <summary>
        /// OnIndexChanged の実体。
        /// </summary>
        /// <param name="e"></param>
        private void OnIndexChanged(IndexChangedEventArgs e)
        {
            if (IndexChanged != null)
            {
                IndexChanged(this, e);
            }
        }


        /// <summary>
        /// Number identifies the column to listeners and is renumbered on removal, Position only
        /// orders the list, and Caption is the displayed text.
        /// </summary>
        private class ColumnEntry
        {
            public int Number;

            public int Position;

            public string Caption;
        }

        private List<ColumnEntry> columns = new List<ColumnEntry>();

        public ColumnSelector()
        {
            InitializeComponent();
        }
        #region 公開メソッド
        /// <summary>
        /// Add
        /// </summary>
        /// <param name="number"></param>
        /// <param name="position"></param>
        /// <param name="caption"></param>
        public void AddColumn(int number, int position, string caption)
        {
            ColumnEntry entry = new ColumnEntry();
            entry.Number = number;
            entry.Position = position;
            entry.Caption = caption;

            // Finds the first entry with a larger Position, so the list stays sorted and an equal
            // Position goes after existing entries. Example: positions 1, 3, 5 and a new 4 give
            // index 2, inserting before 5.
            int index = columns.FindIndex(item => item.Position.CompareTo(position) == 1);
            if (index == -1)
            {
                columns.Add(entry);
            }
            else
            {
                columns.Insert(index, entry);
            }

            if (index == -1)
            {
                // 追加の場合
                SelectIndex(columns.Count - 1);
            }
            else
            {
                // 挿入の場合
                SelectedIndex = null;    // onIndexChanged の処理を必ず行う

                // Clearing the selection first lets SelectIndex raise IndexChanged even when the
                // insert index equals the old selection, since a different entry now sits there.
                SelectIndex(index);
            }
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="number"></param>
        public void RemoveColumn(int number)
        {
            // Numbers are matched exactly; an unknown number changes nothing.
            int found = -1;
            for (int i = 0; i < columns.Count; ++i)
            {
                if (columns[i].Number == number)
                {
                    found = i;
                    break;
                }
            }
            if (found == -1)
            {
                // 該当する列がなければ何もしない
                return;
            }

            // Remove した ID より大きい ID を持つ全ての要素について、
            // ID を -1 する
            foreach (ColumnEntry entry in columns.FindAll(item => number < item.Number))
            {
                // Numbers above the removed one move down by one. Example: with numbers 0, 1, 2
                // and 1 removed, the entry numbered 2 becomes 1.
                --entry.Number;
            }

            if (columns[found].Number == number)
            {
                // No が同じだったら
                columns.RemoveAt(found);

                if (columns.Count == 0)
                {
                    // An empty list clears the text, and SelectIndex raises no event for null.
                    SelectIndex(null);
                }
                else if (found == 0)
                {
                    SelectedIndex = null;    // 先頭が別の列になるので onIndexChanged の処理を必ず行う
                    SelectIndex(0);
                }
                else
                {
                    // Otherwise the entry before the removed one is selected; the event fires only
                    // if that index differs from the stored one.
                    SelectIndex(found - 1);
                }
            }
        }
        #endregion

        private void SelectIndex(int? index)
        {
            // Fires when going from no selection to one or between two different indexes;
            // selecting null or the same index fires nothing.
            if (SelectedIndex == null && index != null || index != null && SelectedIndex.Value != index.Value)
            {
                OnIndexChanged(new IndexChangedEventArgs(columns[index.Value].Number));
            }
            SelectedIndex = index;
            if (index != null)
            {
                _ColumnNumber.Text = columns[index.Value].Caption;
            }
            else
            {
                _ColumnNumber.Text = string.Empty;
            }
        }
        /// <summary>
        /// _IndexDown click ハンドラ。
        /// </summary>
        private void IndexDown_Click(object sender, EventArgs e)
        {
            // No wrap-around: the buttons stop at the first and last entries.
            if (SelectedIndex != null && 0 < SelectedIndex.Value)
            {
                SelectIndex(SelectedIndex.Value - 1);
            }
        }


        //-------------------------------------

        /// <summary>
        /// _IndexUp click ハンドラ。
        /// </summary>
        private void IndexUp_Click(object sender, EventArgs e)
        {
            if (SelectedIndex != null && SelectedIndex.Value < columns.Count - 1)
            {
                SelectIndex(SelectedIndex.Value + 1);
            }
        }

        private int? SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                selectedIndex = value;
            }
        }
        private int? selectedIndex;

        /// <summary>
        /// Null when nothing is selected, otherwise the Number of the selected entry.
        /// </summary>
        public int? GetSelectedColumnNumber()
        {
            return SelectedIndex == null ? null : (int?)columns[SelectedIndex.Value].Number;
        }

        /// <summary>
        /// OnIndexChange イベント引数をカプセル化するクラス。
        /// </summary>
        public class IndexChangedEventArgs
        {
            public readonly int ColumnIndex;

            public IndexChangedEventArgs(int columnIndex)
            {
                this.ColumnIndex = columnIndex;
            }
        }
    }
}
