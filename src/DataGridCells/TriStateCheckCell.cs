/*
 * Checkbox grid cell that shows a DeckCard quantity as a yes/no flag. Setting Limit displays the
 * flag and subscribes to QuantityChanged. WriteBack converts the box back, with checked giving
 * quantity 1 and unchecked giving no quantity.
 */
namespace DataGridCells
{
    using App.Favorites;
    using System;
    using System.Windows.Forms;

    internal class TriStateCheckCell : DataGridViewCheckBoxCell
    {
        private DeckCard deckCard;

        public TriStateCheckCell()
        {
            base.ValueType = typeof(bool);
        }

        public void WriteBack()
        {
            // A checked box always writes 1, so a quantity of 2, shown as checked, becomes 1 after
            // WriteBack.
            this.Limit.Quantity = ((base.Value != null) && ((bool) base.Value)) ? new int?(1) : null;
        }

        private void OnQuantityChanged(object sender, DeckCard.QuantityChangedEventArgs e)
        {
            this.UpdateValue();
        }

        private void UpdateValue()
        {
            // The box is checked when the quantity has a nonzero value; null and 0 both show as
            // unchecked.
            if (this.Limit.Quantity.HasValue)
            {
                int? quantity = this.Limit.Quantity;
                if ((quantity.GetValueOrDefault() != 0) || !quantity.HasValue)
                {
                    base.Value = true;
                    return;
                }
            }
            base.Value = false;
        }

        public DeckCard Limit
        {
            get
            {
                return this.deckCard;
            }
            set
            {
                // value must not be null, because UpdateValue reads its quantity at once.
                this.deckCard = value;
                this.UpdateValue();
                this.deckCard.QuantityChanged += new DeckCard.QuantityChangedHandler(this.OnQuantityChanged);
            }
        }
    }
}
