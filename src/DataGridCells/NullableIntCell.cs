/*
 * Text grid cell bound to a DeckCard's nullable quantity. Setting Limit displays the quantity and
 * follows its QuantityChanged event. WriteBack pushes the edited cell value back into the
 * quantity, with an empty cell meaning no quantity.
 */
namespace DataGridCells
{
    using App.Favorites;
    using System;
    using System.Windows.Forms;

    internal class NullableIntCell : DataGridViewTextBoxCell
    {
        private DeckCard deckCard;

        public NullableIntCell()
        {
            base.ValueType = typeof(int);
            base.Style.DataSourceNullValue = null;
        }

        public void WriteBack()
        {
            // null or DBNull clears the quantity; any other value must be a boxed int, e.g. 2 sets
            // Quantity to 2.
            this.Limit.Quantity = ((base.Value != null) && !(base.Value is DBNull)) ? new int?((int) base.Value) : null;
        }

        private void UpdateValue()
        {
            if (this.deckCard.Quantity.HasValue)
            {
                base.Value = this.deckCard.Quantity.Value;
            }
            else
            {
                base.Value = null;
            }
            // Quantities of 3 or more get an azure background and red text; otherwise the cell
            // style is reset.
            if (this.deckCard.Quantity.HasValue && (3 <= this.deckCard.Quantity.Value))
            {
                base.Style.BackColor = System.Drawing.Color.Azure;
                base.Style.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                base.Style = null;
            }
        }

        private void OnQuantityChanged(object sender, DeckCard.QuantityChangedEventArgs e)
        {
            this.UpdateValue();
        }

        public DeckCard Limit
        {
            get
            {
                return this.deckCard;
            }
            set
            {
                // Unhooking the previous DeckCard stops a replaced binding from updating this
                // cell; value must not be null, since it is read and subscribed at once.
                if (this.deckCard != null)
                {
                    this.deckCard.QuantityChanged -= new DeckCard.QuantityChangedHandler(this.OnQuantityChanged);
                }
                this.deckCard = value;
                this.UpdateValue();
                this.deckCard.QuantityChanged += new DeckCard.QuantityChangedHandler(this.OnQuantityChanged);
            }
        }
    }
}
