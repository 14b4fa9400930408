/*
 * Wraps one PrintDocument and raises PrintFinished when a job ends on a real printer. Subclasses
 * get the page's printable area, with axes swapped in landscape, as a float or truncated integer
 * rectangle, and can paint that area white on gray. PrintCursor hands out rectangles and steps its
 * position by their size, with separate X and Y stacks for returning to saved spots. PrintStyle
 * draws bordered or underlined text inside padded bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace Printing {
    public class PagePrinter {
        private PrintDocument document;
        public event EventHandler PrintFinished;
        protected void RaisePrintFinished(EventArgs e) {
            // No handler means no subscribers, so nothing is raised.
            if(this.PrintFinished!=null)
                this.PrintFinished(this, e);

        }
        public PrintDocument Document {
            get {
                return this.document;
            }
            private set {
                this.document=value;
            }
        }
        public PagePrinter() {
            this.Document = new PrintDocument();
            this.Document.EndPrint += new PrintEventHandler(this.OnEndPrint);
        }
        private void OnEndPrint(object sender, PrintEventArgs e) {
            // Preview and print-to-file endings do not raise PrintFinished.
            if(e.PrintAction== PrintAction.PrintToPrinter)
                this.RaisePrintFinished(EventArgs.Empty);

        }
        protected void DrawPageBackground(Graphics g, Rectangle bounds) {
            // There is no fallback here for an empty PrintableArea, so in that case the white area
            // is empty and all of bounds stays gray.
            RectangleF printableArea = this.Document.DefaultPageSettings.PrintableArea;
            RectangleF area;
            if (this.Document.DefaultPageSettings.Landscape) {
                // Landscape swaps the axes: a 50,40 offset with 800 by 1100 becomes 40,50 with
                // 1100 by 800.
                area = new RectangleF(printableArea.Y, printableArea.X, printableArea.Height, printableArea.Width);
            } else {
                area = new RectangleF(printableArea.X, printableArea.Y, printableArea.Width, printableArea.Height);
            }
            g.FillRectangle(Brushes.LightGray, bounds);
            g.FillRectangle(Brushes.White, area);
        }
        protected RectangleF GetPrintableArea(bool keepOffset) {
            RectangleF printableArea = this.Document.DefaultPageSettings.PrintableArea;
            // Mono never fills PrintableArea; the whole paper stands for it there.
            if (printableArea.IsEmpty)
                printableArea = new RectangleF(0f, 0f, this.Document.DefaultPageSettings.PaperSize.Width, this.Document.DefaultPageSettings.PaperSize.Height);
            RectangleF area;
            if (this.Document.DefaultPageSettings.Landscape) {
                area = new RectangleF(printableArea.Y, printableArea.X, printableArea.Height, printableArea.Width);
            } else {
                area = new RectangleF(printableArea.X, printableArea.Y, printableArea.Width, printableArea.Height);
            }
            // Without the offset only the size is kept, so 12,15,800,1000 becomes 0,0,800,1000.
            if(!keepOffset) {
                area.X=0f;
                area.Y=0f;
            }
            return area;
        }
        protected Rectangle GetPrintableBounds(bool keepOffset) {
            RectangleF area = this.GetPrintableArea(keepOffset);
            // The int casts truncate, so 12.7 becomes 12.
            return new Rectangle((int)area.X, (int)area.Y, (int)area.Width, (int)area.Height);
        }

        /// <summary>
        /// Mode starts as None, so Advance leaves the cursor in place until flags are set; popping
        /// an empty stack throws InvalidOperationException.
        /// </summary>
        protected class PrintCursor {
            public int X;
            public int Y;
            public PrintCursor.MoveFlags Mode;
            private Stack<int> xStack;
            private Stack<int> yStack;
            public void PushX() {
                this.xStack.Push(this.X);
            }
            public void PushY() {
                this.yStack.Push(this.Y);
            }
            public void PopX() {
                this.X=this.xStack.Pop();
            }
            public void PopY() {
                this.Y=this.yStack.Pop();
            }
            public PrintCursor(int x, int y) {
                this.X=x;
                this.Y=y;
                this.xStack=new Stack<int>();
                this.yStack=new Stack<int>();
            }
            public Rectangle Advance(int width, int height) {
                // The returned rectangle starts at the position before moving; with both flags
                // set, the cursor moves diagonally.
                Rectangle result= new Rectangle(this.X, this.Y, width, height);
                if((this.Mode & PrintCursor.MoveFlags.MoveX)!= 0)
                    this.X += width;

                if((this.Mode & PrintCursor.MoveFlags.MoveY)!= 0)
                    this.Y += height;

                return result;
            }
            /// <summary>
            /// Flags, so MoveX and MoveY can be combined into 3.
            /// </summary>
            [Flags]
            public enum MoveFlags: int {
                None=0,
                MoveX=1,
                MoveY=2,
            }
        }
        protected class PrintStyle {
            public string Text;
            public StringFormat Format;
            public Rectangle Bounds;
            public Font Font;
            public bool HasBorder;
            public float BorderWidth;
            public Color TextColor;
            public Color BorderColor;
            public Margins Padding;
            public bool HasUnderline;
            /// <summary>
            /// Defaults are black text and border, width 1 and zero padding; HasBorder and
            /// HasUnderline start false.
            /// </summary>
            public PrintStyle() {
                this.TextColor=Color.Black;
                this.BorderColor=Color.Black;
                this.BorderWidth=1f;
                this.Padding = new Margins(0, 0, 0, 0);
            }
            /// <summary>
            /// Copies styling only: Text, Bounds and HasUnderline start empty, and Padding and
            /// Format are shared with the source rather than duplicated.
            /// </summary>
            public PrintStyle(PrintStyle source) {
                this.TextColor = source.TextColor;
                this.BorderColor = source.BorderColor;
                this.HasBorder = source.HasBorder;
                this.BorderWidth = source.BorderWidth;
                this.Padding = source.Padding;
                this.Format = source.Format;
                this.Font = source.Font;
            }
            public void Draw(Graphics g) {
                Pen pen;
                // The border is drawn first, then the underline along the bottom edge in the
                // border color and width, then the text.
                if(this.HasBorder) {
                    pen =new Pen(this.BorderColor);
                    pen.Width=this.BorderWidth;
                    g.DrawRectangle(pen, this.Bounds);
                }
                Pen underlinePen;
                if(this.HasUnderline) {
                    underlinePen =new Pen(this.BorderColor);
                    underlinePen.Width=this.BorderWidth;
                    g.DrawLine(underlinePen, this.Bounds.X, this.Bounds.Bottom, this.Bounds.Right, this.Bounds.Bottom);
                }
                // Padding shrinks the text area: bounds 10,10,100,40 with 5 left and right and 2
                // top and bottom give 15,12,90,36.
                Rectangle layoutRectangle = new Rectangle(this.Bounds.X+this.Padding.Left, this.Bounds.Y+this.Padding.Top, this.Bounds.Width-this.Padding.Left-this.Padding.Right, this.Bounds.Height-this.Padding.Top-this.Padding.Bottom);
                SolidBrush brush = new SolidBrush(this.TextColor);
                g.DrawString(this.Text, this.Font, brush, layoutRectangle, this.Format);
            }
        }
    }
}
