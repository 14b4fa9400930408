/*
 * Plots, for draw counts 4 to 30, the probability returned by
 * HypergeometricProbability.ComputeProbability for the group chosen by Mode, as a line chart on a
 * Graphics surface. SetCurrentSeries stores deck and group sizes as the current series, and
 * SaveCurrentSeries adds that same object to a history list. Draw paints the grid, then each saved
 * series in silver, then the current series in black with red markers where it first passes 33.3,
 * 50 and 80 percent. SetCurrentSeries must run before the first Draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Combinatorics;

namespace Charting {
    class GraphRenderer {

        /// <summary>
        /// ドロー確率グラフドロー用クラス。
        /// </summary>
        class GraphSeries {
            /// <summary>
            /// ドロー対象の枚数です。
            /// </summary>
            public int DeckSize;
            /// <summary>
            /// グループAの枚数です。
            /// </summary>
            public int GroupACount;
            /// <summary>
            /// グループBの枚数です。
            /// </summary>
            public int GroupBCount;
            /// <summary>
            /// グループCの枚数です。
            /// </summary>
            public int GroupCCount;

            /// <summary>
            /// A series whose three group counts add up to zero is skipped by DrawSeries; a deck
            /// size alone does not make it active.
            /// </summary>
            public bool IsActive {
                get {
                    return ((this.GroupACount + this.GroupBCount + this.GroupCCount) != 0);
                }
            }
        }
        /// <summary>
        /// ドロー確率グラフドロー用データ。
        /// </summary>
        GraphSeries _current;
        /// <summary>
        /// Saved series, painted behind the current one; changed and read only under _lock.
        /// </summary>
        List<GraphSeries> _history;

        Pen _graphpenLine = new Pen(Color.LightGray, 0.5F);
        Pen _graphpenDraw = new Pen(Color.Black, 2);
        Pen _graphpenHist = new Pen(Color.Silver, 2);
        Pen _graphpenOver = new Pen(Color.Red, 0.5F);
        Font _graphfont = new Font("ＭＳ ゴシック", 8);
        Font _graphfontBold = new Font("ＭＳ ゴシック", 8, FontStyle.Bold);

        /// <summary>
        /// Defaults to GroupA, the enum's zero value.
        /// </summary>
        public DrawGroup Mode {
            get;
            set;
        }

        /// <summary>
        /// Draw runs on the BackBuffer thread; Draw and the changes to the saved series take this
        /// lock. Mode and the current series are still written from the UI thread.
        /// </summary>
        private object _lock = new object();

        private delegate double SeriesProbability(GraphSeries data, int count);

        /// <summary>
        /// グラフタイプです。
        /// </summary>
        public enum DrawGroup {
            /// <summary>
            /// グループAを1枚以上引く確率です。
            /// </summary>
            GroupA,
            /// <summary>
            /// グループBを1枚以上引く確率です。
            /// </summary>
            GroupB,
            /// <summary>
            /// グループCを1枚以上引く確率です。
            /// </summary>
            GroupC,
            /// <summary>
            /// A、B、Cそれぞれ1枚以上引く確率です。
            /// </summary>
            AllGroups
        }

        public GraphRenderer() {
            this._history = new List<GraphSeries>();
        }

        /// <summary>
        /// 現在のデータを設定します。
        /// </summary>
        public void SetCurrentSeries(int deckSize, int groupACount, int groupBCount, int groupCCount) {
            // A new object on every call means a series already in the history is never altered by
            // later updates.
            GraphSeries series = new GraphSeries();
            series.DeckSize = deckSize;
            series.GroupACount = groupACount;
            series.GroupBCount = groupBCount;
            series.GroupCCount = groupCCount;
            this._current = series;
        }

        /// <summary>
        /// 現在のデータを追加登録します。
        /// </summary>
        public void SaveCurrentSeries() {
            lock (this._lock) {
                // Exists compares references: saving twice without a new SetCurrentSeries stores
                // the series once, but two separate SetCurrentSeries calls with identical counts
                // are both stored.
                if (this._history.Exists(first => first == this._current) == false) {
                    this._history.Add(this._current);
                }
            }
        }

        /// <summary>
        /// 過去データを全削除します。
        /// </summary>
        public void ClearSavedSeries() {
            lock (this._lock) {
                this._history.Clear();
            }
        }

        #region Event

        /// <summary>
        /// 描画を行います。
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="rect"></param>
        public void Draw(Graphics gr, Rectangle rect) {
            lock (this._lock) {
                gr.Clear(Color.White);

                gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // The plot area leaves 50 px on the left for percent labels, 20 px on top for the
                // title and 10 px on the right, and the height loses 43 px for the top margin and
                // the count labels and caption below. A 610x194 rect at the origin gives a plot at
                // (50,20) of 550x151.
                Rectangle rec = rect;
                rec.Offset(50, 20);
                rec.Width -= (50 + 10);
                rec.Height -= 43;

                //  描画
                this.DrawBackground(gr, rec);

                // History is drawn first so the current series' black line lies on top.
                foreach (GraphSeries data in this._history) {
                    this.DrawSeries(gr, rec, data, this._graphpenHist, false);
                }

                // This throws if no series has been set yet, because _current is only assigned in
                // SetCurrentSeries.
                this.DrawSeries(gr, rec, this._current, this._graphpenDraw, true);
            }
        }

        /// <summary>
        /// ドロー確率のグラフを描画を行います。
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="rec"></param>
        /// <param name="data"></param>
        /// <param name="pen"></param>
        /// <param name="drawMarkers"></param>
        private void DrawSeries(Graphics gr, Rectangle rec, GraphSeries data, Pen pen, bool drawMarkers) {
            // An empty selection draws nothing for this series.
            if (data.IsActive == false) {
                return;
            }

            SeriesProbability probability;
            switch (this.Mode) {
                case DrawGroup.GroupA:
                    probability = (series, count) => HypergeometricProbability.ComputeProbability(data.DeckSize, count, data.GroupACount, 0, 0);
                    break;
                case DrawGroup.GroupB:
                    probability = (series, count) => HypergeometricProbability.ComputeProbability(data.DeckSize, count, data.GroupBCount, 0, 0);
                    break;
                case DrawGroup.GroupC:
                    probability = (series, count) => HypergeometricProbability.ComputeProbability(data.DeckSize, count, data.GroupCCount, 0, 0);
                    break;
                case DrawGroup.AllGroups:
                    probability = (series, count) => HypergeometricProbability.ComputeProbability(data.DeckSize, count, data.GroupACount, data.GroupBCount, data.GroupCCount);
                    break;
                // A Mode value outside the enum draws no line.
                default: {
                    return;
                }
            }

            //  データを取る
            List<DataPoint> markers = new List<DataPoint>();
            // Each marker is pinned to the first draw count whose value exceeds its target.
            markers.Add(new DataPoint(33.3f));
            markers.Add(new DataPoint(50));
            markers.Add(new DataPoint(80));

            List<PointF> drawpoints = new List<PointF>();
            for (int count = _mincount; count <= _maxcount; count++) {
                // The probability is scaled to percent. NaN results are left out, so the line
                // joins the neighbouring points directly.
                double val = probability.Invoke(data, count) * 100;
                if (double.IsNaN(val)) {
                    continue;
                }

                // Counts are spread evenly in integer steps, with count 4 one step right of the
                // left edge and count 30 on the right edge. With width 550, count 4 lands 550*1/27
                // = 20 px past rec.Left and count 30 lands 550 px past it.
                float x = (rec.Width * (count - _mincount + 1) / (_maxcount - _mincount + 1)) + rec.Left;
                // The percent is flipped so 100% sits at rec.Top and 0% at the bottom. With height
                // 151, 50% gives a point 75.5 px below the top.
                float y = (float)(rec.Height - (rec.Height * val / 100) + rec.Top);
                PointF point = new PointF(x, y);

                drawpoints.Add(point);

                // Only unplaced markers are tested, and the test is strictly greater, so each
                // marker keeps the first count that passes its target. A curve that reaches
                // exactly 50 and no higher never places the 50 marker.
                foreach (DataPoint marker in markers.FindAll(c => (c.Position == null))) {
                    if (marker.TargetPercent < val) {
                        marker.Position = point;
                        marker.ReachedPercent = val;
                    }
                }
            }

            // An OverflowException from DrawLines drops this series' line, but its markers are
            // still drawn.
            try {
                gr.DrawLines(pen, drawpoints.ToArray());
            } catch (OverflowException) {
            }

            // Only the current series gets markers; saved series are plain lines.
            if (drawMarkers) {
                foreach (DataPoint marker in markers.FindAll(marker => (marker.Position != null))) {
                    //  指系統表示＆値描画
                    gr.DrawLine(this._graphpenOver, rec.Left, marker.Position.Value.Y, marker.Position.Value.X, marker.Position.Value.Y);
                    gr.DrawLine(this._graphpenOver, marker.Position.Value.X, (rec.Height + rec.Top), marker.Position.Value.X, marker.Position.Value.Y);

                    // The label shows the value actually reached rather than the target, for
                    // example 52.3% for the 50 marker, and it sits left of the axis at the point's
                    // height.
                    string s = marker.ReachedPercent.ToString("0.0") + "%";
                    SizeF size = gr.MeasureString(s, this._graphfont);
                    gr.DrawString(s, this._graphfontBold, Brushes.Red, rec.Left - size.Width, marker.Position.Value.Y - (size.Height / 2));
                }
            }
        }

        /// <summary>
        /// ドロー確率のグラフを描画する。(背景)
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="rec"></param>
        private void DrawBackground(Graphics gr, Rectangle rec) {
            // Grid lines and count labels use the same x formula as DrawSeries, so points sit
            // exactly on their grid lines.
            for (int value = _mincount; value <= _maxcount; value++) {
                float x = (rec.Width * (value - _mincount + 1) / (_maxcount - _mincount + 1)) + rec.Left;
                gr.DrawLine(this._graphpenLine, x, rec.Top, x, rec.Bottom);

                string s = value.ToString();
                SizeF size = gr.MeasureString(s, this._graphfont);
                gr.DrawString(s, this._graphfont, Brushes.Black, x - (size.Width / 2), rec.Bottom + 2);
            }

            // Horizontal lines every 5 percent, with a label only on multiples of 10.
            for (int value = 0; value <= 100; value++) {
                float y = rec.Height - (rec.Height * value / 100) + rec.Top;
                if ((value % 10) == 0) {
                    gr.DrawLine(this._graphpenLine, rec.Left, y, rec.Right, y);

                    string s = value.ToString() + "%";
                    SizeF size = gr.MeasureString(s, this._graphfont);
                    gr.DrawString(s, this._graphfont, Brushes.Black, rec.Left - size.Width, y - (size.Height / 2));
                } else if ((value % 5) == 0) {
                    gr.DrawLine(this._graphpenLine, rec.Left, y, rec.Right, y);
                }
            }

            gr.DrawLine(this._graphpenLine, rec.Left, rec.Top, rec.Left, rec.Bottom);
            gr.DrawLine(this._graphpenLine, rec.Left, rec.Bottom, rec.Right, rec.Bottom);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            // The second format turns text vertical for the y-axis caption.
            StringFormat sf2 = new StringFormat();
            sf2.Alignment = StringAlignment.Center;
            sf2.LineAlignment = StringAlignment.Center;
            sf2.FormatFlags = StringFormatFlags.DirectionVertical;

            string s2 = "ドロー確率計算";
            SizeF size2 = gr.MeasureString(s2, this._graphfont);
            gr.DrawString(s2, this._graphfont, Brushes.Black, new RectangleF(30 + rec.Left, 2, size2.Width, size2.Height), sf);

            s2 = "ドロー枚数";
            size2 = gr.MeasureString(s2, this._graphfont);
            gr.DrawString(s2, this._graphfont, Brushes.Black, new RectangleF((rec.Width / 2) - (size2.Width / 2) + rec.Left, rec.Bottom + 12, size2.Width, size2.Height), sf);

            s2 = "ドロー確率";
            // A zero-width rectangle centred on the plot height puts the vertical caption in a
            // column 40 px left of the plot.
            gr.DrawString(s2, this._graphfont, Brushes.Black, new RectangleF(rec.Left - 40, rec.Top, 0, rec.Height), sf2);
        }
        #endregion

        #region 謎クラス..

        /// <summary>
        /// Position stays null until a point exceeds TargetPercent; ReachedPercent then holds the
        /// value at that point.
        /// </summary>
        class DataPoint {
            public PointF? Position;
            public double TargetPercent;
            public double ReachedPercent;

            public DataPoint(double value) {
                this.TargetPercent = value;
            }
        }

        #endregion

        /// <summary>
        /// The x axis covers 27 draw counts, and both drawing methods divide the width by this
        /// span.
        /// </summary>
        private const int _mincount = 4;
        private const int _maxcount = 30;
    }
}
