/*
 * Draws a line chart of average costs per x position onto a GDI+ surface. It draws a grid with
 * numbered x ticks and y levels 0 to 6, a title and legend, axis captions, and up to two series as
 * lines with dots. SetSeries and DrawChart share one lock, so a paint never sees a mix of old and
 * new arrays. DrawChart works out the plot rectangle, and DrawGrid and DrawSeries both scale into
 * it, with a value of 6 at the top edge and 0 at the bottom.
 */
namespace Charting
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class CostChart
    {
        /// <summary>
        /// This is the top of the y scale, so a value of 3 sits halfway up the plot. Nothing clamps
        /// values, so anything above 6 plots above the area.
        /// </summary>
        private const int MaxCostLevel = 6;
        private Pen gridPen = new Pen(Color.LightGray, 0.5f);
        private Pen linePen = new Pen(Color.Black, 0.5f);
        private Font labelFont = new Font("ＭＳ ゴシック", 8f);
        private Brush nexusBrush = Brushes.Red;
        private Brush spiritBrush = Brushes.Blue;
        private Brush magicBrush = Brushes.Green;
        /// <summary>
        /// The length of the spirit array also sets how many vertical grid lines and x labels
        /// DrawGrid draws.
        /// </summary>
        private float[] spiritCosts;
        private float[] nexusCosts;
        private float[] magicCosts;
        private object syncRoot = new object();

        /// <summary>
        /// The arrays start zero-filled, so DrawChart draws only the grid until SetSeries is
        /// called. Length must be at least 2, because x positions divide by length minus one.
        /// </summary>
        public CostChart(int length)
        {
            this.spiritCosts = new float[length];
            this.nexusCosts = new float[length];
            this.magicCosts = new float[length];
        }

        /// <summary>
        /// The caller's arrays are kept by reference, so later edits by the caller show on the next
        /// paint. The arrays should share one length, since the grid ticks follow spiritCosts
        /// alone.
        /// </summary>
        public void SetSeries(float[] spiritCosts, float[] nexusCosts, float[] magicCosts)
        {
            lock (this.syncRoot)
            {
                this.spiritCosts = spiritCosts;
                this.nexusCosts = nexusCosts;
                this.magicCosts = magicCosts;
            }
        }

        /// <summary>
        /// The plot area leaves 30 px on the left, 10 px on the right, 20 px on top and 23 px at
        /// the bottom for labels. For example, bounds (0,0,500,400) give a plot of (30,20,460,357).
        /// </summary>
        public void DrawChart(Graphics graphics, Rectangle bounds)
        {
            lock (this.syncRoot)
            {
                graphics.Clear(Color.White);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                Rectangle rectangle = bounds;
                rectangle.Offset(30, 20);
                rectangle.Width -= 40;
                rectangle.Height -= 43;
                this.DrawGrid(graphics, rectangle);
                // A series is skipped when its first value is exactly zero. Nexus is painted
                // before spirit, so spirit dots land on top.
                if (this.nexusCosts[0] != 0f)
                {
                    this.DrawSeries(graphics, rectangle, this.nexusCosts, this.nexusBrush);
                }
                if (this.spiritCosts[0] != 0f)
                {
                    this.DrawSeries(graphics, rectangle, this.spiritCosts, this.spiritBrush);
                }
            }
        }

        /// <summary>
        /// X spreads the indexes evenly across the width, and y rises from the bottom by value/6 of
        /// the height. With width 460, height 357 and 11 values, index 5 with value 3 maps to (230,
        /// 178.5) before the Left/Top offset is added. The polyline is drawn first, then a 6 px dot
        /// is centred on each point.
        /// </summary>
        private void DrawSeries(Graphics graphics, Rectangle bounds, float[] values, Brush brush)
        {
            List<PointF> list = new List<PointF>();
            for (int i = 0; i < values.Length; i++)
            {
                PointF point = new PointF(
                    (float)bounds.Width * i / (values.Length - 1),
                    bounds.Height - (bounds.Height * values[i]) / MaxCostLevel);
                point.X += bounds.Left;
                point.Y += bounds.Top;
                list.Add(point);
            }
            graphics.DrawLines(this.linePen, list.ToArray());
            foreach (PointF point in list)
            {
                graphics.FillEllipse(
                    brush,
                    point.X - 3f,
                    point.Y - 3f,
                    6f,
                    6f);
            }
        }

        private void DrawGrid(Graphics graphics, Rectangle bounds)
        {
            for (int i = 0; i < this.spiritCosts.Length; i++)
            {
                // This is integer arithmetic, so x is truncated: a width of 455 with 11 ticks puts
                // index 1 at 45.
                float x = bounds.Width * i / (this.spiritCosts.Length - 1) + bounds.Left;
                graphics.DrawLine(this.gridPen, x, bounds.Top, x, bounds.Bottom);
                string text = i.ToString();
                SizeF sizeF = graphics.MeasureString(text, this.labelFont);
                graphics.DrawString(text, this.labelFont, Brushes.Black, x - sizeF.Width / 2f, bounds.Bottom + 2);
            }
            for (int j = 0; j <= MaxCostLevel; j++)
            {
                // This is also integer division: with height 357, 357*1/6 truncates to 59, so
                // level 1 sits at Top + 298.
                float y = bounds.Height - (bounds.Height * j) / MaxCostLevel + bounds.Top;
                graphics.DrawLine(this.gridPen, bounds.Left, y, bounds.Right, y);
                string label = j.ToString();
                SizeF labelSize = graphics.MeasureString(label, this.labelFont);
                graphics.DrawString(label, this.labelFont, Brushes.Black, bounds.Left - labelSize.Width, y - labelSize.Height / 2f);
            }
            graphics.DrawLine(this.gridPen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
            graphics.DrawLine(this.gridPen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
            StringFormat format = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            StringFormat verticalFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.DirectionVertical
            };
            string s = "展開枚数別平均召喚コスト";
            SizeF textSize = graphics.MeasureString(s, this.labelFont);
            graphics.DrawString(
                s,
                this.labelFont,
                Brushes.Black,
                new RectangleF(30 + bounds.Left, 2f, textSize.Width, textSize.Height),
                format);

            // Each legend entry starts 10 px past the measured width of the previous text, shifted
            // 30 px in from the plot's left edge at y 2.
            float offset = textSize.Width + 10f;

            s = "●スピリット/ブレイヴ";
            textSize = graphics.MeasureString(s, this.labelFont);
            graphics.DrawString(
                s,
                this.labelFont,
                this.spiritBrush,
                new RectangleF(30f + offset + bounds.Left, 2f, textSize.Width, textSize.Height),
                format);

            offset += textSize.Width + 10f;

            s = "●ネクサス";
            textSize = graphics.MeasureString(s, this.labelFont);
            graphics.DrawString(
                s,
                this.labelFont,
                this.nexusBrush,
                new RectangleF(30f + offset + bounds.Left, 2f, textSize.Width, textSize.Height),
                format);

            s = "フィールド展開枚数";
            textSize = graphics.MeasureString(s, this.labelFont);
            graphics.DrawString(
                s,
                this.labelFont,
                Brushes.Black,
                new RectangleF(((bounds.Width / 2) - (textSize.Width / 2f)) + bounds.Left, bounds.Bottom + 12, textSize.Width, textSize.Height),
                format);

            s = "平均召喚コスト";
            // A zero-width rectangle set 20 px left of the plot and spanning its height, combined
            // with the vertical format, centres this caption along the y axis.
            graphics.DrawString(
                s,
                this.labelFont,
                Brushes.Black,
                new RectangleF(bounds.Left - 20, bounds.Top, 0f, bounds.Height),
                verticalFormat);
            format.Dispose();
            verticalFormat.Dispose();
        }
    }
}
