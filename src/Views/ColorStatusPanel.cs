/*
 * Shows a read-only grid of deck card counts, with one row per card type plus a count row and a
 * ratio row. Its nine columns are six colours, mixed, total and ratio. The constructor adds and
 * labels the rows after InitializeComponent has built the columns, then shades the summary row and
 * column cells. Handle copies a two-dimensional table from DeckAnalysis.BuildCostTable into the
 * cells, indexed by column and then by row.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Favorites;
using Cards;

namespace Views
{
    /// <summary>色別・種類別の枚数一覧。</summary>
    class ColorStatusPanel : UserControl, IEventHandler
    {
        /// <summary>
        /// Disposed in Dispose only when disposing is true and the container exists.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>色別・種類別の枚数一覧。</summary>
        public ColorStatusPanel()
        {
            InitializeComponent();

            _List.RowHeadersWidth = 100;
            // Two rows are added beyond the card types. With 5 card types the grid has 7 rows, and
            // indexes 5 and 6 become the count and ratio rows.
            _List.Rows.Add(Card.CardTypeOrder().Length + 2);
            int i = 0;
            foreach (var cardType in Card.CardTypeOrder())
            {
                _List.Rows[i++].HeaderCell.Value = Card.CardTypeName(cardType);
            }
            {
                // i now points just past the card-type rows, so the two summary rows take the last
                // two indexes.
                int countRow = i++;
                {
                    int ratioRow = i++;
                    _List.Rows[countRow].HeaderCell.Value = "枚数";
                    _List.Rows[ratioRow].HeaderCell.Value = "比率";
                    // Columns 7 and 8 are _TotalColumn and _RateColumn, following their order in
                    // the Columns.AddRange call.
                    _List.Columns[7].DefaultCellStyle.BackColor = SystemColors.Control;
                    _List.Columns[8].DefaultCellStyle.BackColor = SystemColors.Control;
                    _List.Rows[countRow].DefaultCellStyle.BackColor = SystemColors.Control;
                    _List.Rows[ratioRow].DefaultCellStyle.BackColor = SystemColors.Control;
                    // Three cells where the summary rows and summary columns cross are drawn
                    // darker: rate/ratio, total/ratio and rate/count.
                    _List[_List.Columns.Count - 1, _List.Rows.Count - 1].Style.BackColor = SystemColors.ControlDark;
                    _List[_List.Columns.Count - 2, _List.Rows.Count - 1].Style.BackColor = SystemColors.ControlDark;
                    _List[_List.Columns.Count - 1, _List.Rows.Count - 2].Style.BackColor = SystemColors.ControlDark;
                }
            }
        }

        /// <summary>
        /// The first array dimension is used as the column index and the second as the row index.
        /// The table may not be larger than 9 columns by (card types + 2) rows, or the cell indexer
        /// throws. Cells outside a smaller table keep their previous values.
        /// </summary>
        public void Handle(Deck deck)
        {
            var result = DeckAnalysis.BuildCostTable(deck);
            for(int i =0; i <= result.GetUpperBound(1); i++)
            {
                for(int j =0; j <= result.GetUpperBound(0); j++)
                {
                    _List[j, i].Value = result[j, i];
                }
            }
        }

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            this._List = new System.Windows.Forms.DataGridView();
            this._Red = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._Purple = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._Green = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._White = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._Yellow = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._Blue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._Mix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._TotalColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._RateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._List)).BeginInit();
            this.SuspendLayout();
            // 
            // _List
            // 
            this._List.AllowUserToAddRows = false;
            this._List.AllowUserToDeleteRows = false;
            this._List.AllowUserToResizeColumns = false;
            this._List.AllowUserToResizeRows = false;
            this._List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._Red,
            this._Purple,
            this._Green,
            this._White,
            this._Yellow,
            this._Blue,
            this._Mix,
            this._TotalColumn,
            this._RateColumn});
            this._List.Dock = System.Windows.Forms.DockStyle.Fill;
            this._List.Location = new System.Drawing.Point(0, 0);
            this._List.Name = "_List";
            this._List.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this._List.RowTemplate.Height = 21;
            this._List.ShowCellErrors = false;
            this._List.ShowCellToolTips = false;
            this._List.ShowEditingIcon = false;
            this._List.ShowRowErrors = false;
            this._List.Size = new System.Drawing.Size(557, 205);
            this._List.TabIndex = 0;
            // 
            // _Red
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._Red.DefaultCellStyle = dataGridViewCellStyle1;
            this._Red.Frozen = true;
            this._Red.HeaderText = "赤";
            this._Red.Name = "_Red";
            this._Red.ReadOnly = true;
            this._Red.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._Red.Width = 40;
            // 
            // _Purple
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._Purple.DefaultCellStyle = dataGridViewCellStyle2;
            this._Purple.Frozen = true;
            this._Purple.HeaderText = "紫";
            this._Purple.Name = "_Purple";
            this._Purple.ReadOnly = true;
            this._Purple.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._Purple.Width = 40;
            // 
            // _Green
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._Green.DefaultCellStyle = dataGridViewCellStyle3;
            this._Green.Frozen = true;
            this._Green.HeaderText = "緑";
            this._Green.Name = "_Green";
            this._Green.ReadOnly = true;
            this._Green.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._Green.Width = 40;
            // 
            // _White
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._White.DefaultCellStyle = dataGridViewCellStyle4;
            this._White.Frozen = true;
            this._White.HeaderText = "白";
            this._White.Name = "_White";
            this._White.ReadOnly = true;
            this._White.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._White.Width = 40;
            // 
            // _Yellow
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._Yellow.DefaultCellStyle = dataGridViewCellStyle5;
            this._Yellow.Frozen = true;
            this._Yellow.HeaderText = "黄";
            this._Yellow.Name = "_Yellow";
            this._Yellow.ReadOnly = true;
            this._Yellow.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._Yellow.Width = 40;
            // 
            // _Blue
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._Blue.DefaultCellStyle = dataGridViewCellStyle6;
            this._Blue.Frozen = true;
            this._Blue.HeaderText = "青";
            this._Blue.Name = "_Blue";
            this._Blue.ReadOnly = true;
            this._Blue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._Blue.Width = 40;
            // 
            // _Mix
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._Mix.DefaultCellStyle = dataGridViewCellStyle7;
            this._Mix.Frozen = true;
            this._Mix.HeaderText = "混色";
            this._Mix.Name = "_Mix";
            this._Mix.ReadOnly = true;
            this._Mix.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._Mix.Width = 40;
            // 
            // _TotalColumn
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._TotalColumn.DefaultCellStyle = dataGridViewCellStyle8;
            this._TotalColumn.Frozen = true;
            this._TotalColumn.HeaderText = "枚数";
            this._TotalColumn.Name = "_TotalColumn";
            this._TotalColumn.ReadOnly = true;
            this._TotalColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._TotalColumn.Width = 40;
            // 
            // _RateColumn
            // 
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this._RateColumn.DefaultCellStyle = dataGridViewCellStyle9;
            this._RateColumn.Frozen = true;
            this._RateColumn.HeaderText = "比率";
            this._RateColumn.Name = "_RateColumn";
            this._RateColumn.ReadOnly = true;
            this._RateColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this._RateColumn.Width = 40;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle10;
            this.dataGridViewTextBoxColumn1.Frozen = true;
            this.dataGridViewTextBoxColumn1.HeaderText = "赤";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 40;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle11;
            this.dataGridViewTextBoxColumn2.Frozen = true;
            this.dataGridViewTextBoxColumn2.HeaderText = "紫";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 40;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle12;
            this.dataGridViewTextBoxColumn3.Frozen = true;
            this.dataGridViewTextBoxColumn3.HeaderText = "緑";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 40;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle13;
            this.dataGridViewTextBoxColumn4.Frozen = true;
            this.dataGridViewTextBoxColumn4.HeaderText = "白";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn4.Width = 40;
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle14;
            this.dataGridViewTextBoxColumn5.Frozen = true;
            this.dataGridViewTextBoxColumn5.HeaderText = "黄";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn5.Width = 40;
            // 
            // dataGridViewTextBoxColumn6
            // 
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle15;
            this.dataGridViewTextBoxColumn6.Frozen = true;
            this.dataGridViewTextBoxColumn6.HeaderText = "青";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn6.Width = 40;
            // 
            // dataGridViewTextBoxColumn7
            // 
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn7.DefaultCellStyle = dataGridViewCellStyle16;
            this.dataGridViewTextBoxColumn7.Frozen = true;
            this.dataGridViewTextBoxColumn7.HeaderText = "混色";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            this.dataGridViewTextBoxColumn7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn7.Width = 40;
            // 
            // dataGridViewTextBoxColumn8
            // 
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle17;
            this.dataGridViewTextBoxColumn8.Frozen = true;
            this.dataGridViewTextBoxColumn8.HeaderText = "比率";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn8.Width = 40;
            // 
            // dataGridViewTextBoxColumn9
            // 
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn9.DefaultCellStyle = dataGridViewCellStyle18;
            this.dataGridViewTextBoxColumn9.Frozen = true;
            this.dataGridViewTextBoxColumn9.HeaderText = "枚数";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            this.dataGridViewTextBoxColumn9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn9.Width = 40;
            // 
            // ColorStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._List);
            this.Name = "ColorStatus";
            this.Size = new System.Drawing.Size(557, 205);
            ((System.ComponentModel.ISupportInitialize)(this._List)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The grid whose rows are set up in the constructor and whose cells are filled by Handle.
        /// </summary>
        private System.Windows.Forms.DataGridView _List;
        private System.Windows.Forms.DataGridViewTextBoxColumn _Red;
        private System.Windows.Forms.DataGridViewTextBoxColumn _Purple;
        private System.Windows.Forms.DataGridViewTextBoxColumn _Green;
        private System.Windows.Forms.DataGridViewTextBoxColumn _White;
        private System.Windows.Forms.DataGridViewTextBoxColumn _Yellow;
        private System.Windows.Forms.DataGridViewTextBoxColumn _Blue;
        private System.Windows.Forms.DataGridViewTextBoxColumn _Mix;
        private System.Windows.Forms.DataGridViewTextBoxColumn _TotalColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _RateColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;

        #endregion
    }
}
