/*
 * Shows one grid row per tribe tallied from a deck, with its keyword, count and related total, and
 * reports which tribes the user has selected. Handle rebuilds the rows and then recomputes the
 * selection once. UpdateSelection collects the distinct tribes under the selected cells into
 * SelectedTribes and raises Changed.
 */
namespace Views
{
    using App.Favorites;
    using Cards;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class GenealogyStatusView : UserControl, IEventHandler
    {
        private IContainer components;
        private DataGridView _List;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn tribeColumn;
        private DataGridViewTextBoxColumn countColumn;
        private DataGridViewTextBoxColumn relatedColumn;
        /// <summary>
        /// True while Handle rebuilds the rows, so SelectionChanged events raised by clearing and
        /// adding rows are ignored.
        /// </summary>
        private bool isUpdating;
        private Tribe[] selectedTribes;

        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a read-only, non-sortable grid that fills the control, with tribe, count and
        /// related columns in that order. TribeRow.Bind fills cells by these positions.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            this._List = new DataGridView();
            this.tribeColumn = new DataGridViewTextBoxColumn();
            this.countColumn = new DataGridViewTextBoxColumn();
            this.relatedColumn = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize) this._List).BeginInit();
            base.SuspendLayout();
            this._List.AllowUserToAddRows = false;
            this._List.AllowUserToDeleteRows = false;
            this._List.AllowUserToResizeColumns = false;
            this._List.AllowUserToResizeRows = false;
            this._List.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._List.Columns.AddRange(new DataGridViewColumn[] {
                this.tribeColumn, this.countColumn, this.relatedColumn
             });
            this._List.Dock = DockStyle.Fill;
            this._List.Location = new Point(0, 0);
            this._List.Name = "_List";
            this._List.RowHeadersVisible = false;
            this._List.RowTemplate.Height = 0x15;
            this._List.Size = new Size(0x22b, 0xea);
            this._List.TabIndex = 0;
            this._List.SelectionChanged += new EventHandler(this.OnListSelectionChanged);
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.tribeColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.tribeColumn.Frozen = true;
            this.tribeColumn.HeaderText = "系統";
            this.tribeColumn.Name = "Column1";
            this.tribeColumn.ReadOnly = true;
            this.tribeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.tribeColumn.Width = 40;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.countColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.countColumn.Frozen = true;
            this.countColumn.HeaderText = "枚数";
            this.countColumn.Name = "Column2";
            this.countColumn.ReadOnly = true;
            this.countColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.countColumn.Width = 40;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.relatedColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.relatedColumn.Frozen = true;
            this.relatedColumn.HeaderText = "関連";
            this.relatedColumn.Name = "Column3";
            this.relatedColumn.ReadOnly = true;
            this.relatedColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.relatedColumn.Width = 40;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn1.Frozen = true;
            this.dataGridViewTextBoxColumn1.HeaderText = "系統";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 40;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewTextBoxColumn2.Frozen = true;
            this.dataGridViewTextBoxColumn2.HeaderText = "枚数";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 40;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this._List);
            base.Name = "GenealogyStatus";
            base.Size = new Size(0x22b, 0xea);
            ((ISupportInitialize) this._List).EndInit();
            base.ResumeLayout(false);
        }

        public event EventHandler Changed;

        private void OnChanged(EventArgs e)
        {
            if (this.Changed != null)
            {
                this.Changed(this, e);
            }
        }

        public Tribe[] SelectedTribes
        {
            get
            {
                return this.selectedTribes;
            }
            private set
            {
                this.selectedTribes = value;
            }
        }

        public GenealogyStatusView()
        {
            this.InitializeComponent();
            // Starts empty rather than null, so readers can enumerate it before the first Handle.
            this.SelectedTribes = new Tribe[0];
        }

        /// <summary>
        /// Rows follow DeckAnalysis.TallyByTribe's order. A single UpdateSelection after the
        /// rebuild makes Changed fire once per call.
        /// </summary>
        public void Handle(Deck deck)
        {
            this.isUpdating = true;
            this._List.Rows.Clear();
            foreach (DeckAnalysis.TribeTally tally in DeckAnalysis.TallyByTribe(deck))
            {
                int index = this._List.Rows.Add(new TribeRow());
                TribeRow row = (TribeRow) this._List.Rows[index];
                row.Bind(tally);
            }
            this.isUpdating = false;
            this.UpdateSelection();
        }

        private void OnListSelectionChanged(object sender, EventArgs e)
        {
            if (this.isUpdating)
            {
                return;
            }
            this.UpdateSelection();
        }

        /// <summary>
        /// Several selected cells in one row add that row's tribe only once. Changed is raised on
        /// every call, even when the selection has not changed.
        /// </summary>
        public void UpdateSelection()
        {
            List<Tribe> list = new List<Tribe>();
            foreach (DataGridViewCell cell in this._List.SelectedCells)
            {
                TribeMatcher matcher = new TribeMatcher();
                matcher.Tribe = ((TribeRow) cell.OwningRow).Tribe;
                if (list.Exists(new Predicate<Tribe>(matcher.Matches)) == false)
                {
                    list.Add(matcher.Tribe);
                }
            }
            this.SelectedTribes = list.ToArray();
            this.OnChanged(EventArgs.Empty);
        }
        private class TribeRow : DataGridViewRow
        {
            private Tribe tribe;

            public Tribe Tribe
            {
                get
                {
                    return this.tribe;
                }
                private set
                {
                    this.tribe = value;
                }
            }

            public void Bind(DeckAnalysis.TribeTally tally)
            {
                Tribe = tally.Record;
                base.Cells[0].Value = tally.Record.Keyword;
                base.Cells[1].Value = tally.Count;
                // A related total of zero shows as a blank cell instead of 0.
                base.Cells[2].Value = (tally.Total == 0) ? null : ((object) tally.Total);
            }
        }
        private sealed class TribeMatcher
        {
            public Tribe Tribe;

            public bool Matches(Tribe tribe)
            {
                return tribe == this.Tribe;
            }
        }
    }
}
