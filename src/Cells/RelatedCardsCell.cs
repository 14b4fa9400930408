/*
 * A text cell that shows the tribes of the card on its owning row. Reset sets the value to the
 * tribe keywords joined by "・", or to null when there are none, and sets the tooltip from GetText.
 * Refresh does nothing.
 */
using System;
using System.Windows.Forms;

#region 関連カードセル //

namespace Cells
{
    class RelatedCardsCell : DataGridViewTextBoxCell,
        ICellState
    {
        #region プロパティ //

        public global::Cards.Tribe[] Tribes
        {
            get
            {
                // Tribes are read through the owning row on each access, so the cell must sit in a
                // CardGridRow.
                return ((global::CardBrowser.CardGridRow)OwningRow).Card.Tribes;
            }
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// Returns null when the row has no tribes, so no tooltip is shown. Otherwise it shows the
        /// value followed by the readings, e.g. "A・B ( a・b )".
        /// </summary>
        public string GetText()
        {
            if (this.Tribes == null || Tribes.Length == 0)
                return null;
            return Value + string.Format(" ( {0} )",
                string.Join("・",
                    Array.ConvertAll<global::Cards.Tribe, string>(
                        this.Tribes,
                        tribe => tribe.Reading)));
        }
        public Object GetCellValue()
        {
            // This method does not check for missing tribes itself; Reset makes that check before
            // calling it.
            return string.Join("・",
                Array.ConvertAll<global::Cards.Tribe, string>(
                    this.Tribes,
                    tribe => tribe.Keyword));
        }

        #endregion

        #region ICellState //

        public void Reset()
        {
            if (this.Tribes == null || this.Tribes.Length == 0)
            {
                Value = null;
            }
            else
                Value = this.GetCellValue();

            // The tooltip is set after Value because GetText builds it from the new value.
            ToolTipText = this.GetText();
        }
        public void Refresh()
        {
        }

        #endregion
    }
}

#endregion
