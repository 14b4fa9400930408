/*
 * A grid cell bound to a DeckCard's quantity that shows it and highlights itself and its related
 * cells when their combined quantity goes over the card's limit. It refreshes whenever the source
 * raises QuantityChanged, and PushValueToSource writes an edited value back.
 */
namespace DataGridCells {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using App.Favorites;
    using App.Settings;
    using Cards;


    internal class BoundTextCell : DataGridViewTextBoxCell
    {

        private DeckCard dataSource;
        /// <summary>
        /// Cells counted together with this one; each must have a DataSource before the highlight
        /// is computed.
        /// </summary>
        public BoundTextCell[] relatedCells;

        /// <summary>
        /// Setting this subscribes to QuantityChanged again on every assignment and never detaches from
        /// an earlier source, so assign each cell once.
        /// </summary>
        public DeckCard DataSource
        {
            //プロパティアクセサget
            get
            {
                return dataSource;
            }
            //プロパティアクセサset
            set
            {
                dataSource = value;
                UpdateHighlight();
                dataSource.QuantityChanged += new DeckCard.QuantityChangedHandler(this.OnQuantityChanged);
            }
        }

        /// <summary>
        /// 初期値定義
        /// </summary>
        public BoundTextCell()
            : base()
        {
            this.Style.BackColor = Color.Azure;
            // Holds int values; null stands for an unset quantity.
            ValueType = typeof(int);
            this.Style.DataSourceNullValue = null;
        }

        private void UpdateHighlight()
        {
            this.Value = dataSource.Quantity == null ? null : (object)dataSource.Quantity.Value;

            // Sums this quantity and the related cells' quantities, counting null as 0.
            int total = dataSource.Quantity == null ? 0 : dataSource.Quantity.Value;
            if (relatedCells != null)
            {
                Array.ForEach(relatedCells, cell => total += cell.dataSource.Quantity == null ? 0 : cell.dataSource.Quantity.Value);
            }

            // 上限枚数を超えているかどうか
            bool highlight = (dataSource.Card.Restriction != null ? dataSource.Card.Restriction.Number : 3) < total
                || dataSource.Card.ScheduledDate != null && 0 < total;
            // Highlights when the total exceeds the restriction's Number, or 3 if the card has
            // none, or when the card has a ScheduledDate and any copies are present. Example: no
            // restriction and quantities 2 and 2 give a total of 4, which is over 3, so every
            // linked cell turns red and bold.
            ApplyHighlight(this, highlight);
            if (relatedCells != null)
            {
                Array.ForEach(relatedCells, cell => ApplyHighlight(cell, highlight));
            }
        }
        //-------------------------------------

        private void ApplyHighlight(BoundTextCell cell, bool highlight)
        {
            if (highlight)
            {
                // フォントを変える
                cell.Style.BackColor = Color.Azure;
                cell.Style.ForeColor = Color.Red;
                cell.Style.Font = AppResources.BoldFont;
            }
            else
            {
                // Setting Style to null returns the cell to its default look.
                cell.Style = null;
            }
        }


        public void RefreshFromSource()
        {
            UpdateHighlight();
        }
        //-------------------------------------

        public void PushValueToSource()
        {
            DeckCard source = DataSource;
            // A null or DBNull value clears the quantity; any other value must be a boxed int.
            source.Quantity = Value == null || Value is DBNull ? (int?)null : (int)Value;
        }
        //-------------------------------------

        private void OnQuantityChanged(object sender, DeckCard.QuantityChangedEventArgs e)
        {
            // Keeps Value and the highlight in step with the source.
            UpdateHighlight();
        }
        //-------------------------------------
    }
}
