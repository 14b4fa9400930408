/*
 * Grid cell types for card details. Each one reads its data from the Card of its owning row, which
 * must be a CardGridRow, and implements ICellState. Reset stores the cell's Value, and in some
 * cells also a tooltip and styling, while Refresh applies styling. ManaCell paints itself from
 * static bitmap caches, and the filter columns read Braves and Note straight from these cells.
 */
namespace Cells
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using App.Settings;
    using CardBrowser;
    using Cards;

    /// <summary>
    /// Shows the Index of the card's first Brave record and colors it by range.
    /// </summary>
    internal class PowerCell : DataGridViewTextBoxCell, ICellState
    {
        public string GetText()
        {
            // With no records Value is null, and the text is empty.
            return Convert.ToString(this.Value);
        }

        public void Reset()
        {
            // Value is set before Refresh. Refresh only sets styles and never restores the default
            // ones.
            this.Value = this.GetValue();
            this.Refresh();
        }

        public void Refresh()
        {
            if (this.Braves.Length != 0)
            {
                // An Index of 3000 turns the text red, 12000 makes it bold blue, and 6000 keeps
                // the default style.
                int power = this.Braves[0].Index;
                // Both tests can hold only if 10000 <= 4000, which is false, so at most one
                // branch changes the style; a value in between keeps the default style.
                if (power <= 4000)
                {
                    this.Style.ForeColor = Color.Red;
                }
                if (10000 <= power)
                {
                    // A new Font derived from AppResources.SmallFont is created on each call that
                    // reaches this branch.
                    this.Style.Font = new Font(AppResources.SmallFont, FontStyle.Bold);
                    this.Style.ForeColor = Color.Blue;
                }
            }
        }

        public object GetValue()
        {
            // Braves must be non-null; an empty array gives null, which GetText turns into empty
            // text.
            if (this.Braves.Length != 0)
            {
                return this.Braves[0].Index;
            }
            return null;
        }

        public Brave[] Braves
        {
            get
            {
                return ((CardGridRow)this.OwningRow).Card.Braves;
            }
        }
    }

    /// <summary>
    /// Shows the grouped form of the row card's Braves; the source filter reads Braves from this
    /// cell directly.
    /// </summary>
    internal class CardListCell : DataGridViewTextBoxCell, ICellState
    {
        public string GetText()
        {
            return Convert.ToString(this.Value);
        }

        public void Reset()
        {
            // Only Value is set; there is no styling or tooltip here.
            this.Value = this.GetValue();
        }

        public void Refresh()
        {
        }

        public object GetValue()
        {
            // Value is whatever Brave.Groups builds from the array, so sorting and text
            // filters see that result, not the raw records.
            return Brave.Groups(this.Braves);
        }

        public Brave[] Braves
        {
            get
            {
                return ((CardGridRow)this.OwningRow).Card.Braves;
            }
        }
    }

    internal class ManaCell : DataGridViewTextBoxCell, ICustomPaintedCell, ICellState
    {
        /// <summary>
        /// These static caches are shared by all ManaCell instances, with separate dictionaries for
        /// selected and normal painting. Entries are keyed only by element or by cost sequence, so
        /// their size is fixed by the column width and row height at creation time.
        /// </summary>
        private static Dictionary<Card.Element, Bitmap> selectedElementBitmaps = new Dictionary<Card.Element, Bitmap>();

        private static Dictionary<Card.Element, Bitmap> elementBitmaps = new Dictionary<Card.Element, Bitmap>();

        private static Dictionary<int, Bitmap> selectedCostBitmaps = new Dictionary<int, Bitmap>();

        private static Dictionary<int, Bitmap> costBitmaps = new Dictionary<int, Bitmap>();

        /// <summary>
        /// Holds the cost expanded into one element per slot; Reset fills it, and painting reads
        /// it.
        /// </summary>
        private Card.Element[] costElements;

        /// <summary>
        /// These per-cell bitmaps are filled on the first paint in each state and reused after
        /// that.
        /// </summary>
        private Bitmap selectedBitmap;

        private Bitmap normalBitmap;

        private static Font costFont = new Font("ＭＳ ゴシック", 9f);

        public Card.CardCost Cost
        {
            get
            {
                return ((CardGridRow)this.OwningRow).Card.ColorCost;
            }
        }

        public string GetText()
        {
            return this.Cost.ToString();
        }

        public object GetValue()
        {
            return this.Cost;
        }

        public void Reset()
        {
            // Value holds the CardCost object itself, so sorting and display see CardCost rather
            // than text.
            this.Value = this.Cost;

            // Each element is repeated as many times as its amount, e.g. 赤2 gives two red slots.
            // More than seven slots in total throws IndexOutOfRange; unused slots keep the default
            // element value.
            this.costElements = new Card.Element[7];
            int index = 0;
            // Elements [Red, Blue] with Amounts [2, 1] give slots [Red, Red, Blue], with the
            // default element value in the rest.
            for (int i = 0; i < this.Cost.Elements.Length; i++)
            {
                for (int j = 0; j < this.Cost.Amounts[i]; j++)
                {
                    this.costElements[index] = this.Cost.Elements[i];
                    index++;
                }
            }
        }

        public void Refresh()
        {
        }

        public bool IsCustomPainted
        {
            get
            {
                return true;
            }
        }

        public void PaintCell(DataGridViewCellPaintingEventArgs e)
        {
            bool isSelected = false;
            // A cell counts as selected only when the selection background is being painted and
            // the cell state is Selected.
            if (((e.PaintParts & (DataGridViewPaintParts.SelectionBackground)) == DataGridViewPaintParts.SelectionBackground)
                && ((e.State & (DataGridViewElementStates.Selected)) == DataGridViewElementStates.Selected))
            {
                isSelected = true;
            }

            Bitmap bitmap;
            if (isSelected)
            {
                // Once set, the cell's bitmap is reused; Reset does not clear it.
                bitmap = this.selectedBitmap ?? this.GetBitmap(this.costElements, isSelected);
                this.selectedBitmap = bitmap;
            }
            else
            {
                bitmap = this.normalBitmap ?? this.GetBitmap(this.costElements, isSelected);
                this.normalBitmap = bitmap;
            }
            e.Graphics.DrawImage(bitmap, e.CellBounds.Location);
            // The bitmap replaces the background and content foreground, so only the remaining
            // parts, such as borders, are painted here.
            DataGridViewPaintParts paintParts = ((e.PaintParts & (~DataGridViewPaintParts.Background)) & (~DataGridViewPaintParts.ContentForeground));
            e.Paint(e.ClipBounds, paintParts);
            // Setting Handled stops the grid's default painting from drawing over the bitmap.
            e.Handled = true;
        }

        private Bitmap GetBitmap(Card.Element[] elements, bool isSelected)
        {
            Dictionary<int, Bitmap> dictionary = isSelected ? selectedCostBitmaps : costBitmaps;
            // Builds a base-10 number from the element values. Values 1,1,3,0,0,0,0 give 1130000,
            // which keeps sequences distinct only while every element value is below 10.
            int key = 0;
            foreach (Card.Element element in elements)
            {
                key = (key * 10) + ((int) element);
            }
            Bitmap bitmap;
            if (!dictionary.TryGetValue(key, out bitmap))
            {
                bitmap = this.CreateBitmap(elements, isSelected);
                dictionary[key] = bitmap;
            }
            return bitmap;
        }

        private Bitmap CreateBitmap(Card.Element[] elements, bool isSelected)
        {
            // The bitmap covers the whole cell as sized when it is created.
            Rectangle rectangle = new Rectangle(0, 0, this.OwningColumn.Width, this.OwningRow.Height);
            Bitmap bitmap = new Bitmap(this.OwningColumn.Width, this.OwningRow.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                if (isSelected)
                {
                    using (SolidBrush selectedCellBrush = new SolidBrush(this.DataGridView.DefaultCellStyle.SelectionBackColor))
                    {
                        graphics.FillRectangle(selectedCellBrush, rectangle);
                    }
                }
                else
                {
                    graphics.FillRectangle(Brushes.Gainsboro, rectangle);
                }
                // Six slots are drawn, so only elements[0] to elements[5] appear.
                for (int i = 0; i < 6; i++)
                {
                    Rectangle slotBounds = rectangle;
                    // With integer division, a width of 100 gives 16-pixel slots at x = 0, 16, …
                    // 80; the pixels left on the right keep the fill color.
                    slotBounds.Width /= 6;
                    slotBounds.X += slotBounds.Width * i;
                    Bitmap slotBitmap = this.GetBitmap(elements[i], isSelected);
                    graphics.DrawImage(slotBitmap, slotBounds.Location);
                }
            }
            return bitmap;
        }

        private Bitmap GetBitmap(Card.Element element, bool isSelected)
        {
            // Single-slot bitmaps are cached per element, with separate caches for selected and
            // normal painting.
            Dictionary<Card.Element, Bitmap> dictionary = isSelected ? selectedElementBitmaps : elementBitmaps;
            Bitmap bitmap;
            if (!dictionary.TryGetValue(element, out bitmap))
            {
                bitmap = this.CreateBitmap(element, isSelected);
                dictionary[element] = bitmap;
            }
            return bitmap;
        }

        private Bitmap CreateBitmap(Card.Element element, bool isSelected)
        {
            StringFormat stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            int height = this.OwningRow.Height;
            int slotWidth = this.OwningColumn.Width / 6;
            Rectangle rectangle = new Rectangle(0, 0, slotWidth, height);
            Bitmap bitmap = new Bitmap(slotWidth, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // A None slot returns the new bitmap with nothing drawn on it; the using block
                // still disposes the Graphics.
                if (element == Card.Element.None)
                {
                    return bitmap;
                }
                Brush brush;
                if (isSelected)
                {
                    // Selected slots get the letter in the highlight text color with no element
                    // fill, so the selection color shows through.
                    brush = SystemBrushes.HighlightText;
                }
                else
                {
                    graphics.FillRectangle(Card.BrushFor(element), rectangle);
                    brush = SystemBrushes.WindowText;
                }
                // Card.ElementLetter gives the slot's letter, which is drawn centered in the slot
                // with the shared costFont.
                graphics.DrawString(Card.ElementLetter(element), ManaCell.costFont, brush, rectangle, stringFormat);
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the cell's column index.
        /// </summary>
        public int Index
        {
            get
            {
                return this.ColumnIndex;
            }
        }
    }

    internal class RestrictionCell : DataGridViewTextBoxCell, ICellState
    {
        public string GetText()
        {
            Card card = ((CardGridRow)this.OwningRow).Card;
            // A scheduled date takes precedence over any restriction.
            if (card.ScheduledDate != null)
            {
                if (card.HasDateRange)
                {
                    // HasDateRange adds a provisional marker after the date.
                    return card.ScheduledDate.Value.ToString("yyyy/MM/dd") + "(仮)から使用可能";
                }
                return card.ScheduledDate.Value.ToString("yyyy/MM/dd") + "から使用可能";
            }
            if (card.Restriction != null)
            {
                string text = card.Restriction.Number.ToString() + "枚制限";
                // The date suffix, formatted as M/d, is added only while the current time is
                // before the restriction date.
                if (card.Restriction != null && DateTime.Now < card.Restriction.Date)
                {
                    text += string.Format(" {0}から適用", card.Restriction.Date.ToString("M/d"));
                }
                return text;
            }
            return null;
        }

        /// <summary>
        /// Value holds a fixed marker string for scheduled cards and Restriction.Number for
        /// restricted ones, so one column mixes strings and numbers.
        /// </summary>
        public object GetValue()
        {
            Card card = ((CardGridRow)this.OwningRow).Card;
            if (card.ScheduledDate != null)
            {
                return "未";
            }
            if (card.Restriction != null)
            {
                return card.Restriction.Number;
            }
            return null;
        }

        public void Refresh()
        {
            Card card = ((CardGridRow)this.OwningRow).Card;
            // The yellow background marks a restriction that is not yet in force; Refresh never
            // clears it.
            if (card.Restriction != null && DateTime.Now < card.Restriction.Date)
            {
                this.Style.BackColor = Color.Yellow;
            }
        }

        public void Reset()
        {
            this.Value = this.GetValue();
            // The tooltip carries the full text, which includes the dates.
            this.ToolTipText = this.GetText();
            this.Refresh();
        }
    }

    internal class NoteCell : DataGridViewTextBoxCell, ICellState
    {
        public SummonCondition Note {
            get
            {
                return ((CardGridRow)this.OwningRow).Card.SummonCondition;
            }
        }

        public string GetText()
        {
            if (this.Note == null)
            {
                return null;
            }
            // Display text uses KeyLabels, while GetValue gives KeyDetails.
            return this.Note.KeyLabels;
        }

        public object GetValue()
        {
            if (this.Note == null)
            {
                return null;
            }
            return this.Note.KeyDetails;
        }

        public void Reset()
        {
            // Value is set from GetText, so it holds KeyLabels rather than what GetValue returns.
            this.Value = this.GetText();
            this.ToolTipText = this.GetText();
        }

        public void Refresh()
        {
        }
    }
}
