/*
 * Shows deck statistics in a grid of label, value and ratio. The constructor adds one row per
 * report column from DeckAnalysis and stores that column's label and two formatters on the row.
 * Handle then recomputes every row for a given deck by calling those formatters. Rows hold
 * converters rather than values, so the grid shows nothing, not even labels, until Handle has run
 * once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using App.Favorites;

namespace Views
{
	internal class CostStatusControl : UserControl, IEventHandler
	{
		/// <summary>
		/// Holds the same rows as the grid, in the same order, typed so that Handle can call
		/// Refresh without casting.
		/// </summary>
		private List <CostStatusRow> rows;
		private IContainer components;
		private DataGridView grid;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private DataGridViewTextBoxColumn itemColumn;
		private DataGridViewTextBoxColumn dataColumn;
		private DataGridViewTextBoxColumn rateColumn;

		public CostStatusControl ()
		{
			InitializeComponent ();
			rows = new List <CostStatusRow> ();

			foreach (DeckAnalysis.ReportColumn item in DeckAnalysis.BuildReportColumns ())
				AddRow (item);
		}

		private void AddRow (DeckAnalysis.ReportColumn column)
		{
			CostStatusRow statusRow;
			// The row is read back from the grid by its index, so the stored reference is the row
			// the grid actually holds.
			int rowIndex = grid.Rows.Add (new CostStatusRow ());
			statusRow = (CostStatusRow) grid.Rows [rowIndex];
			rows.Add (statusRow);
			// The label and converters are only stored here; the cells stay empty until the row is
			// refreshed.
			statusRow.itemText = column.Label;
			statusRow.dataConverter = column.Formatter;
			statusRow.rateConverter = column.RatioFormatter;
		}

		public void Handle (Deck deck)
		{
			// Each row is recomputed from scratch on every call; nothing is cached between decks.
			foreach (CostStatusRow item in rows)
				item.Refresh (deck);
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
				components.Dispose ();
			base.Dispose (disposing);
		}

		/// <summary>
		/// Visual Studio コード エディタを使用して、このメソッドの内容を変更しないでください。
		/// </summary>
		private void InitializeComponent ()
		{
			DataGridViewCellStyle cellStyle1 = new DataGridViewCellStyle ();
			DataGridViewCellStyle cellStyle2 = new DataGridViewCellStyle ();
			DataGridViewCellStyle cellStyle3 = new DataGridViewCellStyle ();
			DataGridViewCellStyle cellStyle4 = new DataGridViewCellStyle ();
			this.grid = new DataGridView ();
			this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn ();
			this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn ();
			this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn ();
			this.itemColumn = new DataGridViewTextBoxColumn ();
			this.dataColumn = new DataGridViewTextBoxColumn ();
			this.rateColumn = new DataGridViewTextBoxColumn ();
			((ISupportInitialize)(this.grid)).BeginInit ();
			this.SuspendLayout ();
			// 
			// grid
			// 
			this.grid.AllowUserToAddRows = false;
			this.grid.AllowUserToDeleteRows = false;
			this.grid.AllowUserToResizeColumns = false;
			this.grid.AllowUserToResizeRows = false;
			this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			// Only these three columns go into the grid, so the cell indexes 0, 1 and 2 used by
			// CostStatusRow map to item, data and ratio.
			this.grid.Columns.AddRange (new DataGridViewColumn [] {this.itemColumn, this.dataColumn, this.rateColumn});
			this.grid.Dock = DockStyle.Fill;
			this.grid.Location = new System.Drawing.Point (0, 0);
			this.grid.Name = "_List";
			// Without row headers, the label column is the leftmost thing shown.
			this.grid.RowHeadersVisible = false;
			this.grid.RowTemplate.Height = 21;
			this.grid.Size = new System.Drawing.Size (450, 140);
			this.grid.TabIndex = 0;
			// 
			// dataGridViewTextBoxColumn1
			// 
			dataGridViewTextBoxColumn1.Frozen = true;
			dataGridViewTextBoxColumn1.HeaderText = "項目";
			dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			dataGridViewTextBoxColumn1.ReadOnly = true;
			dataGridViewTextBoxColumn1.Width = 150;
			// 
			// dataGridViewTextBoxColumn2
			// 
			cellStyle1.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.dataGridViewTextBoxColumn2.DefaultCellStyle = cellStyle1;
			this.dataGridViewTextBoxColumn2.Frozen = true;
			this.dataGridViewTextBoxColumn2.HeaderText = "データ";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn3
			// 
			cellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.dataGridViewTextBoxColumn3.DefaultCellStyle = cellStyle2;
			this.dataGridViewTextBoxColumn3.Frozen = true;
			this.dataGridViewTextBoxColumn3.HeaderText = "比率";
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.ReadOnly = true;
			// 
			// itemColumn
			// 
			this.itemColumn.Frozen = true;
			this.itemColumn.HeaderText = "項目";
			this.itemColumn.Name = "_Koumoku";
			this.itemColumn.ReadOnly = true;
			// Sorting is off, so the rows keep the order of the report columns.
			this.itemColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.itemColumn.Width = 150;
			// 
			// dataColumn
			// 
			cellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.dataColumn.DefaultCellStyle = cellStyle3;
			this.dataColumn.Frozen = true;
			this.dataColumn.HeaderText = "データ";
			this.dataColumn.Name = "_Data";
			this.dataColumn.ReadOnly = true;
			this.dataColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// rateColumn
			// 
			cellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
			this.rateColumn.DefaultCellStyle = cellStyle4;
			// The columns are frozen, so they stay in place when the grid scrolls sideways.
			this.rateColumn.Frozen = true;
			this.rateColumn.HeaderText = "比率";
			this.rateColumn.Name = "_Rate";
			this.rateColumn.ReadOnly = true;
			this.rateColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// CostStatus
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.grid);
			this.Name = "CostStatus";
			this.Size = new System.Drawing.Size (450, 140);
			((ISupportInitialize)(this.grid)).EndInit ();
			this.ResumeLayout (false);
		}

		private class CostStatusRow : DataGridViewRow
		{
			/// <summary>
			/// Both converters must be set before Refresh, since they are called without a null
			/// check.
			/// </summary>
			public Converter<Deck, string> dataConverter;
			public Converter<Deck, string> rateConverter;
			public string itemText;

			public void Refresh (Deck deck)
			{
				// The label is rewritten on every refresh, so it first appears with the first
				// deck.
				this.Cells [0].Value = itemText;
				this.RefreshValues (deck);
			}

			private void RefreshValues (Deck deck)
			{
				// Cells 1 and 2 are the data and ratio columns; each converter gets the same deck,
				// so the two values always describe one deck.
				this.Cells [1].Value = dataConverter (deck);
				this.Cells [2].Value = rateConverter (deck);
			}
		}
	}
}
