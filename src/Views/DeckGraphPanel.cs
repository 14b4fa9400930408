/*
 * Draws two charts for a deck in the top and bottom halves of a split panel. The top chart shows,
 * for costs 0 to 9, values from DeckAnalysis.AverageCost for unit, Nexus and Magic kinds. The
 * bottom chart shows card quantities per cost from 0 to 12, grouped into colour entries. Handle
 * switches to a new deck, moves the QuantityChanged subscriptions to its cards and redraws.
 * RefreshGraphs rebuilds both charts' data and restarts each BackBuffer. Each buffer then raises
 * FrameReady, and the paint handlers draw the chart into the frame image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Favorites;
using Cards;
using Charting;
using Rendering;

namespace Views
{
    /// <summary>デッキのコスト分布を表すグラフ。</summary>
    class DeckGraphPanel : UserControl, IEventHandler
    {
        /// <summary>
        /// Number of costs on the summary chart, covering costs 0 through 9.
        /// </summary>
        private const int SummaryCostCount = 10;
        /// <summary>
        /// Highest cost given a bucket. Cards above this cost are left out of the bottom chart.
        /// </summary>
        private const int MaxCost = 12;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer _SplitContainer;
        /// <summary>
        /// Null until the first Handle call. RefreshGraphs and BuildCostBuckets read it without a
        /// null check.
        /// </summary>
        private Deck _Deck;
        private CostChart _SummaryGraph;
        private CostCountChart _CostGraph;
        private BackBuffer _SummaryGraphHost;
        private BackBuffer _CostGraphHost;

        #region コンポーネント デザイナで生成されたコード

        /// <summary>コンポーネント デザイナのサポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。</summary>
        private void InitializeComponent()
        {
            this._SplitContainer = new System.Windows.Forms.SplitContainer();
            this._SplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _SplitContainer
            // 
            this._SplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._SplitContainer.Location = new System.Drawing.Point(0, 0);
            this._SplitContainer.Name = "_SplitContainer";
            this._SplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _SplitContainer.Panel1
            // 
            this._SplitContainer.Panel1.BackColor = System.Drawing.Color.White;
            // 
            // _SplitContainer.Panel2
            // 
            this._SplitContainer.Panel2.BackColor = System.Drawing.Color.White;
            this._SplitContainer.Size = new System.Drawing.Size(610, 291);
            this._SplitContainer.SplitterDistance = 142;
            this._SplitContainer.SplitterWidth = 3;
            this._SplitContainer.TabIndex = 0;
            // 
            // DeckGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._SplitContainer);
            this.Name = "DeckGraph";
            this.Size = new System.Drawing.Size(610, 291);
            this._SplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>使用されているリソースをすべてクリーンアップします。</summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>デッキのコスト分布を表すグラフ。</summary>
        public DeckGraphPanel()
        {
            InitializeComponent();

            // The charts are created before the hosts are wired, so they already exist whenever a
            // FrameReady handler runs.
            _SummaryGraph = new CostChart(SummaryCostCount);
            _CostGraph = new CostCountChart(MaxCost);


            _SummaryGraphHost = new BackBuffer(_SplitContainer.Panel1);
            _SummaryGraphHost.FrameReady += new BackBuffer.FrameReadyHandler(this.PaintSummaryGraph);

            _CostGraphHost = new BackBuffer(_SplitContainer.Panel2);
            _CostGraphHost.FrameReady += new BackBuffer.FrameReadyHandler(this.PaintCostGraph);
        }



        public void Handle(Deck deck)
        {
            // Removes the handlers from the previous deck's cards so their later changes no longer
            // redraw this panel. A new delegate with the same target and method compares equal, so
            // the removal works.
            if (_Deck != null)
            {
                foreach (var deckCard in _Deck)
                {
                    deckCard.QuantityChanged -= new DeckCard.QuantityChangedHandler(this.OnQuantityChanged);
                }
            }

            _Deck = deck;

            // The graphs are drawn now so the new deck shows without waiting for a QuantityChanged
            // event.
            this.RefreshGraphs();

            // Only the cards enumerated at this point are subscribed.
            foreach (var deckCard in _Deck)
            {
                deckCard.QuantityChanged += new DeckCard.QuantityChangedHandler(this.OnQuantityChanged);
            }
        }

        private void OnQuantityChanged(object sender, DeckCard.QuantityChangedEventArgs e)
        {
            this.RefreshGraphs();
        }

        private void PaintSummaryGraph(object sender, BackBuffer.FrameEventArgs e)
        {
            // A Graphics object is made over the frame image and released once the chart has drawn
            // into it.
            using (Graphics graphics = Graphics.FromImage(e.Image))
            {
                _SummaryGraph.DrawChart(graphics, e.rect);
            }
        }

        private void PaintCostGraph(object sender, BackBuffer.FrameEventArgs e)
        {
            using (Graphics graphics = Graphics.FromImage(e.Image))
            {
                _CostGraph.Paint(graphics, e.rect);
            }
        }

        private void RefreshGraphs()
        {
            // Fills costs with 0 to 9. Each cost is passed to the three averaging converters,
            // giving one value per cost for each series.
            var costs = new int[SummaryCostCount];
            for (int i = 0; i < SummaryCostCount; i++)
                costs[i] = i;

            var unitCosts = Array.ConvertAll(costs, new Converter<int, float>(this.AverageUnitCost));
            var nexusCosts = Array.ConvertAll(costs, new Converter<int, float>(this.AverageNexusCost));
            var magicCosts = Array.ConvertAll(costs, new Converter<int, float>(this.AverageMagicCost));
            _SummaryGraph.SetSeries(unitCosts, nexusCosts, magicCosts);

            {
                List<Card.Element> colors = new List<Card.Element>();
                colors.AddRange(Card.AllElements());
                colors.Add(Card.Element.Mixed);

                // The first bucket set covers the Spirit, Brave and Ultimate kinds, and the second
                // covers Nexus alone.
                _CostGraph.SetBuckets(
                    this.BuildCostBuckets(colors, Card.CardKind.Spirit, Card.CardKind.Brave, Card.CardKind.Ultimate),
                    this.BuildCostBuckets(colors, Card.CardKind.Nexus));
            }

            // Each host is invalidated and then started, so both charts redraw with the new data.
            _SummaryGraphHost.Invalidate();
            _SummaryGraphHost.Start();

            _CostGraphHost.Invalidate();
            _CostGraphHost.Start();
        }

        private List<CostCountChart.CostEntry>[] BuildCostBuckets(List<Card.Element> colors, params Card.CardKind[] types)
        {
            // Holds MaxCost + 1 lists, so a card's cost is used directly as the index for costs 0
            // through 12.
            var buckets = new List<CostCountChart.CostEntry>[MaxCost + 1];
            for (var i = 0; i <= MaxCost; i++)
            {
                buckets[i] = new List<CostCountChart.CostEntry>();
            }

            // Keeps cards whose type is one of types and whose quantity is set and not zero.
            foreach (var deckCard in _Deck.FindAll(candidate => Array.Exists(types, type => type == candidate.Card.CardType) && candidate.Quantity.HasValue && candidate.Quantity != 0))
            {
                if (MaxCost < deckCard.Card.Cost)
                    continue;

                List<CostCountChart.CostEntry> bucket;
                if ((bucket = buckets[deckCard.Card.Cost]) == null)
                {
                    bucket = new List<CostCountChart.CostEntry>();
                    buckets[deckCard.Card.Cost] = bucket;
                }

                var cardColors = deckCard.Card.Colors;

                // A card joins the first entry in its cost bucket whose colours are compatible,
                // adding its quantity to that entry. For example, compatible cards with quantities
                // 2 and 3 at cost 4 give one entry of 5. Otherwise a new entry is started.
                var entry = bucket.Find(existing => existing.IsCompatibleWith(cardColors));
                if (entry == null)
                {
                    entry = new CostCountChart.CostEntry(cardColors);
                    entry.Quantity = deckCard.Quantity.Value;
                    bucket.Add(entry);
                }
                else
                {
                    entry.Quantity += deckCard.Quantity.Value;
                }
            }

            for (var i = 0; i <= MaxCost; i++)
            {
                // Each bucket is sorted so its largest entries come first.
                buckets[i].Sort(DeckGraphPanel.CompareByQuantityDescending);
            }

            return buckets;
        }

        static int CompareByQuantityDescending(CostCountChart.CostEntry x, CostCountChart.CostEntry y)
        {
            // y is compared with x, which reverses the order: an entry of 5 sorts before an entry
            // of 2.
            return (y.Quantity).CompareTo(x.Quantity);
        }

        private float AverageUnitCost(int cost)
        {
            // A null average, as returned by the nullable AverageCost, is drawn as 0.
            return (float)(DeckAnalysis.AverageCost(_Deck, cost, new Card.CardKind[] { Card.CardKind.Spirit, Card.CardKind.Brave, Card.CardKind.Ultimate }) ?? 0);
        }

        private float AverageNexusCost(int cost)
        {
            return (float)(DeckAnalysis.AverageCost(_Deck, cost, new Card.CardKind[] { Card.CardKind.Nexus }) ?? 0);
        }

        private float AverageMagicCost(int cost)
        {
            return (float)(DeckAnalysis.AverageCost(_Deck, cost, new Card.CardKind[] { Card.CardKind.Magic }) ?? 0);
        }
    }
}
