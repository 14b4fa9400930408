/*
 * Shows a simulated draw from a deck. Handle stores the deck, and RedrawCards shuffles every copy
 * of every card and lists the first 15 in a read-only grid, with draw numbers in the row headers.
 * The redraw button reshuffles the same deck. Cells that implement a custom-paint interface, such
 * as the mana bar cell in the first column, paint themselves through the CellPainting handler.
 * Selecting a row while the grid has focus raises ItemSelected with that row's card.
 */
namespace Views
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using App.Favorites;
    using Cards;
    using Cells;
    using CardBrowser;
    using System;
    using System.Collections.Generic;
    
    
    internal class RandomDrawControl : UserControl, IEventHandler
    {
        private Deck deck;
        private IContainer components;
        private DataGridView grid;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private Button redrawButton;
        private DataGridViewTextBoxColumn colorColumn;
        private DataGridViewTextBoxColumn typeColumn;
        private DataGridViewTextBoxColumn costColumn;
        private DataGridViewTextBoxColumn nameColumn;

        public event ItemSelectedHandler ItemSelected;

        private void OnItemSelected(CardSelectedArgs args)
        {
            if (this.ItemSelected != null)  {
                this.ItemSelected(this, args);
            }
        }

        public RandomDrawControl()
        {
            this.InitializeComponent();
            this.grid.RowHeadersWidth = 60;
            // This runs after InitializeComponent because the column is created there. New rows
            // take their first cell from this template, and RedrawCards casts that cell to
            // ManaBarCell.
            this.colorColumn.CellTemplate = new ManaBarCell();
        }

        /// <summary>
        /// A null deck clears the grid and leaves it empty.
        /// </summary>
        public void Handle(Deck deck)
        {
            this.deck = deck;
            this.RedrawCards();
        }

        private void RedrawCards()
        {
            this.grid.Rows.Clear();
            if (this.deck == null)  {
                return;
            }
            // Each card gets one entry per copy, with a random weight. Sorting by weight then
            // gives a shuffled order. A card with a null Quantity adds no copies at all.
            List<WeightedCard> cards = new List<WeightedCard>();
            // A fresh generator is made on each redraw, so each click gives a new order.
            Random random = new Random();
            foreach (DeckCard deckCard in this.deck)
            {
                if (deckCard.Quantity == null)  {
                    continue;
                }
                for (int i = 0; i < deckCard.Quantity.Value; i++)  {
                    cards.Add(new WeightedCard { Card = deckCard.Card, Weight = random.NextDouble() });
                }
            }
            cards.Sort(CompareByWeight);
            int drawNumber = 1;
            foreach (WeightedCard drawn in cards)
            {
                // Rows are added as CardRow so that a selection can recover the card.
                int rowIndex = this.grid.Rows.Add(new CardRow());
                CardRow row = (CardRow)this.grid.Rows[rowIndex];
                row.Card = drawn.Card;
                ((ManaBarCell)row.Cells[0]).Reset();
                row.Cells[1].Value = Card.CardTypeName(drawn.Card.CardType);
                switch (drawn.Card.CardType)
                {
                    case Card.CardKind.Spirit:
                    case Card.CardKind.Brave:
                    {
                        row.Cells[1].Style.BackColor = Color.FromArgb(128, 255, 255);
                        break;
                    }
                }
                // Shows the cost followed by the color cost total, so a cost of 3 with a total of
                // 2 displays as "3 (2)".
                row.Cells[2].Value = string.Format("{0} ({1})", drawn.Card.Cost, drawn.Card.ColorCost.Total);
                // Among the first five draws, spirit and brave costs are tinted: cyan up to 3,
                // yellow at exactly 4, and none above 4.
                if (drawNumber <= 5 && (drawn.Card.CardType == Card.CardKind.Spirit || drawn.Card.CardType == Card.CardKind.Brave))  {
                    if (drawn.Card.Cost <= 3)  {
                        row.Cells[2].Style.BackColor = Color.FromArgb(128, 255, 255);
                    }
                    else {
                        if (drawn.Card.Cost <= 4)  {
                            row.Cells[2].Style.BackColor = Color.FromArgb(255, 255, 128);
                        }
                    }
                }
                row.Cells[3].Value = drawn.Card.Title;
                if (drawNumber <= 5)  {
                    row.Cells[3].Style.Font = new Font(this.nameColumn.DefaultCellStyle.Font, FontStyle.Bold);
                }
                row.HeaderCell.Value = drawNumber.ToString();
                row.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                drawNumber++;
                // The counter reaches 16 after the 15th row, so at most 15 rows appear. A smaller
                // deck lists every copy.
                if (15 < drawNumber)  {
                    break;
                }
            }
        }

        private void OnGridCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Negative indexes mean header cells, which keep their default painting.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)  {
                return;
            }
            if (this.grid[e.ColumnIndex, e.RowIndex] is ICustomPaintedCell cell && cell.IsCustomPainted)  {
                cell.PaintCell(e);
            }
        }

        private void OnRedrawClick(object sender, EventArgs e)
        {
            this.RedrawCards();
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            // Selection changes while the grid lacks focus raise nothing.
            if (!this.grid.Focused)  {
                return;
            }
            // Only a CardRow with a non-null card raises ItemSelected.
            if (this.grid.SelectedCells.Count > 0 && this.grid.SelectedCells[0].OwningRow is CardRow)  {
                CardRow cardRow = (CardRow)this.grid.SelectedCells[0].OwningRow;
                if (cardRow.Card == null)  {
                    return;
                }
                this.OnItemSelected(new CardSelectedArgs(cardRow.Card));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)  {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Panel headerPanel = new Panel();
            this.redrawButton = new Button();
            Label titleLabel = new Label();
            this.grid = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.colorColumn = new DataGridViewTextBoxColumn();
            this.typeColumn = new DataGridViewTextBoxColumn();
            this.costColumn = new DataGridViewTextBoxColumn();
            this.nameColumn = new DataGridViewTextBoxColumn();
            headerPanel.SuspendLayout();
            ((ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();

            // panel4
            headerPanel.Controls.Add(this.redrawButton);
            headerPanel.Controls.Add(titleLabel);
            headerPanel.Dock = DockStyle.Top;
            headerPanel.Location = new Point(0, 0);
            headerPanel.Name = "panel4";
            headerPanel.Size = new Size(454, 21);
            headerPanel.TabIndex = 12;

            // _Redraw
            this.redrawButton.Dock = DockStyle.Right;
            this.redrawButton.Location = new Point(357, 0);
            this.redrawButton.Name = "_Redraw";
            this.redrawButton.Size = new Size(97, 21);
            this.redrawButton.TabIndex = 8;
            this.redrawButton.Text = "再シャフル";
            this.redrawButton.UseVisualStyleBackColor = true;
            this.redrawButton.Click += this.OnRedrawClick;

            // label5
            titleLabel.AutoSize = true;
            titleLabel.Font = new Font("ＭＳ Ｐゴシック", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
            titleLabel.Location = new Point(3, 3);
            titleLabel.Name = "label5";
            titleLabel.Size = new Size(82, 15);
            titleLabel.TabIndex = 6;
            titleLabel.Text = "ドローテスト";
            
            // _List
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new DataGridViewColumn[] { this.colorColumn, this.typeColumn, this.costColumn, this.nameColumn });
            this.grid.Dock = DockStyle.Fill;
            this.grid.Location = new Point(0, 21);
            this.grid.Name = "_List";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.RowTemplate.Height = 21;
            this.grid.Size = new Size(454, 158);
            this.grid.TabIndex = 0;
            this.grid.CellPainting += this.OnGridCellPainting;
            this.grid.SelectionChanged += this.OnGridSelectionChanged;

            // dataGridViewTextBoxColumn1
            DataGridViewCellStyle cs0 = new DataGridViewCellStyle();
            cs0.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = cs0;
            this.dataGridViewTextBoxColumn1.Frozen = true;
            this.dataGridViewTextBoxColumn1.HeaderText = "色";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 45;

            // dataGridViewTextBoxColumn2
            DataGridViewCellStyle cs1 = new DataGridViewCellStyle();
            cs1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = cs1;
            this.dataGridViewTextBoxColumn2.Frozen = true;
            this.dataGridViewTextBoxColumn2.HeaderText = "タイプ";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn2.Width = 50;

            // dataGridViewTextBoxColumn3
            DataGridViewCellStyle cs2 = new DataGridViewCellStyle();
            cs2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = cs2;
            this.dataGridViewTextBoxColumn3.Frozen = true;
            this.dataGridViewTextBoxColumn3.HeaderText = "コスト";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 50;

            // dataGridViewTextBoxColumn4
            DataGridViewCellStyle cs3 = new DataGridViewCellStyle();
            cs3.Font = new Font("ＭＳ Ｐゴシック", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = cs3;
            this.dataGridViewTextBoxColumn4.Frozen = true;
            this.dataGridViewTextBoxColumn4.HeaderText = "名前";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn4.Width = 150;

            // _ColumnColor
            DataGridViewCellStyle cs4 = new DataGridViewCellStyle();
            cs4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colorColumn.DefaultCellStyle = cs4;
            this.colorColumn.Frozen = true;
            this.colorColumn.HeaderText = "色";
            this.colorColumn.Name = "_ColumnColor";
            this.colorColumn.ReadOnly = true;
            this.colorColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colorColumn.Width = 45;

            // _ColumnType
            DataGridViewCellStyle cs5 = new DataGridViewCellStyle();
            cs5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.typeColumn.DefaultCellStyle = cs5;
            this.typeColumn.Frozen = true;
            this.typeColumn.HeaderText = "タイプ";
            this.typeColumn.Name = "_ColumnType";
            this.typeColumn.ReadOnly = true;
            this.typeColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.typeColumn.Width = 50;

            // ColumnCost
            DataGridViewCellStyle cs6 = new DataGridViewCellStyle();
            cs6.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.costColumn.DefaultCellStyle = cs6;
            this.costColumn.Frozen = true;
            this.costColumn.HeaderText = "コスト";
            this.costColumn.Name = "ColumnCost";
            this.costColumn.ReadOnly = true;
            this.costColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.costColumn.Width = 50;

            // _ColumnName
            DataGridViewCellStyle cs7 = new DataGridViewCellStyle();
            cs7.Font = new Font("ＭＳ Ｐゴシック", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.nameColumn.DefaultCellStyle = cs7;
            this.nameColumn.Frozen = true;
            this.nameColumn.HeaderText = "名前";
            this.nameColumn.Name = "_ColumnName";
            this.nameColumn.ReadOnly = true;
            this.nameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.nameColumn.Width = 180;

            // RandomDraw
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Controls.Add(headerPanel);
            this.Name = "RandomDraw";
            this.Size = new Size(454, 179);
            headerPanel.ResumeLayout(false);
            headerPanel.PerformLayout();
            ((ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sorts ascending by random weight, which produces the shuffled order.
        /// </summary>
        private static int CompareByWeight(WeightedCard x, WeightedCard y)
        {
            return x.Weight.CompareTo(y.Weight);
        }

        public class CardSelectedArgs
        {
            public readonly Card Card;

            public CardSelectedArgs(Card card)
            {
                this.Card = card;
            }
        }

        /// <summary>
        /// Holds one copy of a card with its random weight. Summary joins the text of each of the
        /// card's color elements.
        /// </summary>
        private class WeightedCard
        {
            public Card Card;
            public double Weight;

            public string Summary
            {
                get
                {
                    string summary = string.Empty;
                    foreach (Card.Element element in this.Card.Colors)
                    {
                        summary += Card.ElementsToText(element);
                    }
                    return summary;
                }
            }
        }

        /// <summary>
        /// A grid row that carries its card, which OnGridSelectionChanged reads back.
        /// </summary>
        private class CardRow : DataGridViewRow, CardBrowser.CardGridRow
        {
            private Card card;

            public Card Card
            {
                get
                {
                    return this.card;
                }
                set
                {
                    this.card = value;
                }
            }
        }

        public delegate void ItemSelectedHandler(object sender, CardSelectedArgs e);
    }
}
