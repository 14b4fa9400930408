/*
 * Shows draw-probability curves for a deck. Handle takes a Deck and subscribes to each card's
 * quantity changes, and RefreshGraph asks GraphDataChanged subscribers to fill three card groups,
 * counts deck and group sizes, and hands them to a GraphRenderer. A BackBuffer on the graph panel
 * renders on its own thread and calls OnFrameReady, which lets the renderer draw into the bitmap.
 * Radio buttons set the renderer's Mode and two buttons save or clear series, each followed by
 * Invalidate to request a new frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Charting;
using App.Favorites;
using Rendering;
using Cards;
using System.Collections.Generic;

namespace Views {
    /// <summary>
    /// ドローのアレを確認するグラフ。
    /// </summary>
    internal class ProbabilityGraphControl : UserControl, IEventHandler {
        #region ElementMember

        private IContainer components;

        private Panel _GraphPanel;
        private RadioButton _GraphSelect1;
        private RadioButton _GraphSelect2;
        private RadioButton _GraphSelect3;
        private RadioButton _GraphSelect4;
        private Button _SaveGraphData;
        private Button _ClearGraphData;

        private GraphRenderer _graph;
        private BackBuffer _buffer;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他 false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナのサポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this._SaveGraphData = new System.Windows.Forms.Button();
            this._GraphSelect4 = new System.Windows.Forms.RadioButton();
            this._GraphSelect1 = new System.Windows.Forms.RadioButton();
            this._GraphSelect3 = new System.Windows.Forms.RadioButton();
            this._GraphSelect2 = new System.Windows.Forms.RadioButton();
            this._GraphPanel = new System.Windows.Forms.Panel();
            this._ClearGraphData = new System.Windows.Forms.Button();
            System.Windows.Forms.Panel headerPanel = new System.Windows.Forms.Panel();
            headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerPanel
            // 
            headerPanel.Controls.Add(this._ClearGraphData);
            headerPanel.Controls.Add(this._SaveGraphData);
            headerPanel.Controls.Add(this._GraphSelect4);
            headerPanel.Controls.Add(this._GraphSelect1);
            headerPanel.Controls.Add(this._GraphSelect3);
            headerPanel.Controls.Add(this._GraphSelect2);
            headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            headerPanel.Location = new System.Drawing.Point(0, 0);
            headerPanel.Name = "panel8";
            headerPanel.Size = new System.Drawing.Size(610, 97);
            headerPanel.TabIndex = 21;
            // 
            // _SaveGraphData
            // 
            this._SaveGraphData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._SaveGraphData.Location = new System.Drawing.Point(495, 7);
            this._SaveGraphData.Name = "_SaveGraphData";
            this._SaveGraphData.Size = new System.Drawing.Size(102, 29);
            this._SaveGraphData.TabIndex = 19;
            this._SaveGraphData.Text = "グラフ記憶";
            this._SaveGraphData.UseVisualStyleBackColor = true;
            this._SaveGraphData.Click += new System.EventHandler(this._SaveGraphData_Click);
            // 
            // _GraphSelect4
            // 
            this._GraphSelect4.AutoSize = true;
            this._GraphSelect4.Location = new System.Drawing.Point(6, 73);
            this._GraphSelect4.Name = "_GraphSelect4";
            this._GraphSelect4.Size = new System.Drawing.Size(223, 16);
            this._GraphSelect4.TabIndex = 18;
            this._GraphSelect4.TabStop = true;
            this._GraphSelect4.Text = "グループA,B,Cをそれぞれ1枚以上引く確率";
            this._GraphSelect4.UseVisualStyleBackColor = true;
            this._GraphSelect4.CheckedChanged += new System.EventHandler(this._GraphSelect4_CheckedChanged);
            // 
            // _GraphSelect1
            // 
            this._GraphSelect1.AutoSize = true;
            this._GraphSelect1.Checked = true;
            this._GraphSelect1.Location = new System.Drawing.Point(6, 7);
            this._GraphSelect1.Name = "_GraphSelect1";
            this._GraphSelect1.Size = new System.Drawing.Size(200, 16);
            this._GraphSelect1.TabIndex = 15;
            this._GraphSelect1.TabStop = true;
            this._GraphSelect1.Text = "グループAのカードを1枚以上引く確率";
            this._GraphSelect1.UseVisualStyleBackColor = true;
            this._GraphSelect1.CheckedChanged += new System.EventHandler(this._GraphSelect1_CheckedChanged);
            // 
            // _GraphSelect3
            // 
            this._GraphSelect3.AutoSize = true;
            this._GraphSelect3.Location = new System.Drawing.Point(6, 51);
            this._GraphSelect3.Name = "_GraphSelect3";
            this._GraphSelect3.Size = new System.Drawing.Size(200, 16);
            this._GraphSelect3.TabIndex = 17;
            this._GraphSelect3.TabStop = true;
            this._GraphSelect3.Text = "グループCのカードを1枚以上引く確率";
            this._GraphSelect3.UseVisualStyleBackColor = true;
            this._GraphSelect3.CheckedChanged += new System.EventHandler(this._GraphSelect3_CheckedChanged);
            // 
            // _GraphSelect2
            // 
            this._GraphSelect2.AutoSize = true;
            this._GraphSelect2.Location = new System.Drawing.Point(6, 29);
            this._GraphSelect2.Name = "_GraphSelect2";
            this._GraphSelect2.Size = new System.Drawing.Size(200, 16);
            this._GraphSelect2.TabIndex = 16;
            this._GraphSelect2.TabStop = true;
            this._GraphSelect2.Text = "グループBのカードを1枚以上引く確率";
            this._GraphSelect2.UseVisualStyleBackColor = true;
            this._GraphSelect2.CheckedChanged += new System.EventHandler(this._GraphSelect2_CheckedChanged);
            // 
            // _GraphPanel
            // 
            this._GraphPanel.BackColor = System.Drawing.Color.White;
            this._GraphPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._GraphPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._GraphPanel.Location = new System.Drawing.Point(0, 97);
            this._GraphPanel.Name = "_Panel1";
            this._GraphPanel.Size = new System.Drawing.Size(610, 194);
            this._GraphPanel.TabIndex = 0;
            // 
            // _ClearGraphData
            // 
            this._ClearGraphData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ClearGraphData.Location = new System.Drawing.Point(495, 42);
            this._ClearGraphData.Name = "_ClearGraphData";
            this._ClearGraphData.Size = new System.Drawing.Size(102, 29);
            this._ClearGraphData.TabIndex = 20;
            this._ClearGraphData.Text = "グラフ消去";
            this._ClearGraphData.UseVisualStyleBackColor = true;
            this._ClearGraphData.Click += new System.EventHandler(this._ClearGraphData_Click);
            // 
            // ProbabilityGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._GraphPanel);
            this.Controls.Add(headerPanel);
            this.Name = "ProbabilityGraph";
            this.Size = new System.Drawing.Size(610, 291);
            headerPanel.ResumeLayout(false);
            headerPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #region Event

        /// <summary>
        /// RefreshGraph passes these lists unset; a GraphDataChanged handler must assign all three
        /// before any card with a quantity is counted.
        /// </summary>
        public class CardGroups {
            public List<Card> GroupA;
            public List<Card> GroupB;
            public List<Card> GroupC;
        }

        public delegate void GraphDataHandler(object sender, CardGroups e);

        /// <summary>
        /// グラフ更新。
        /// </summary>
        public event GraphDataHandler GraphDataChanged;

        /// <summary>
        /// グラフUpdateを通知します。
        /// </summary>
        /// <param name="e"></param>
        private void OnGraphDataChanged(CardGroups e) {
            if (this.GraphDataChanged != null) {
                this.GraphDataChanged(this, e);
            }
        }
        #endregion

        /// <summary>
        /// The BackBuffer thread is not started here; the first RefreshGraph starts it.
        /// </summary>
        public ProbabilityGraphControl() {
            this.InitializeComponent();

            this._graph = new GraphRenderer();
            this._buffer = new BackBuffer(this._GraphPanel);
            this._buffer.FrameReady += new BackBuffer.FrameReadyHandler(this.OnFrameReady);
        }

        /// <summary>
        /// Runs on the BackBuffer thread; GraphRenderer.Draw locks against save and clear.
        /// </summary>
        private void OnFrameReady(object sender, BackBuffer.FrameEventArgs e) {
            using (Graphics gr = Graphics.FromImage(e.Image)) {
                this._graph.Draw(gr, e.rect);
            }
        }

        /// <summary>
        /// グラフ描画更新。
        /// </summary>
        public void RefreshGraph() {
            CardGroups e = new CardGroups();
            // Handlers fill e synchronously, before counting begins.
            this.OnGraphDataChanged(e);

            int deckSize = 0;
            int groupA = 0;
            int groupB = 0;
            int groupC = 0;
            foreach (DeckCard deckCard in this._deck) {
                // Cards with no quantity or a zero quantity add nothing.
                if (deckCard.Quantity == null) {
                    continue;
                }

                int quantity = deckCard.Quantity.Value;
                if (quantity == 0) {
                    continue;
                }

                deckSize += quantity;
                // A matching card, compared by reference, adds its full quantity to each group it
                // is listed in. For example, 3 copies of a group A card and 2 of an ungrouped card
                // give deckSize 5 and groupA 3.
                groupA += (e.GroupA.Exists(card => card == deckCard.Card)) ? quantity : 0;
                groupB += (e.GroupB.Exists(card => card == deckCard.Card)) ? quantity : 0;
                groupC += (e.GroupC.Exists(card => card == deckCard.Card)) ? quantity : 0;
            }

            this._graph.SetCurrentSeries(deckSize, groupA, groupB, groupC);
            // Invalidate comes before Start, so the raised version is already waiting when the new
            // thread first checks.
            this._buffer.Invalidate();
            this._buffer.Start();
        }

        /// <summary>
        /// 対象のデッキ。
        /// </summary>
        Deck _deck;

        /// <summary>
        /// デッキを、指定されたインスタンスに置き換えます。
        /// </summary>
        public void Handle(Deck deck) {
            // The old deck's cards are unsubscribed first so they no longer refresh this graph.
            if (this._deck != null) {
                foreach (DeckCard deckCard in this._deck) {
                    deckCard.QuantityChanged -= this.deckCard_QuantityChanged;
                }
            }

            this._deck = deck;
            this.RefreshGraph();

            // Only the cards enumerated at this point are subscribed.
            foreach (DeckCard deckCard in this._deck) {
                deckCard.QuantityChanged += this.deckCard_QuantityChanged;
            }
        }

        private void deckCard_QuantityChanged(object sender, DeckCard.QuantityChangedEventArgs e) {
            this.RefreshGraph();
        }

        /// <summary>
        /// A mode change needs no recount, only a new frame.
        /// </summary>
        private void _GraphSelect2_CheckedChanged(object sender, EventArgs e) {
            this._graph.Mode = GraphRenderer.DrawGroup.GroupB;
            this._buffer.Invalidate();
        }

        private void _GraphSelect3_CheckedChanged(object sender, EventArgs e) {
            this._graph.Mode = GraphRenderer.DrawGroup.GroupC;
            this._buffer.Invalidate();
        }

        private void _GraphSelect4_CheckedChanged(object sender, EventArgs e) {
            this._graph.Mode = GraphRenderer.DrawGroup.AllGroups;
            this._buffer.Invalidate();
        }

        private void _GraphSelect1_CheckedChanged(object sender, EventArgs e) {
            this._graph.Mode = GraphRenderer.DrawGroup.GroupA;
            this._buffer.Invalidate();
        }

        private void _SaveGraphData_Click(object sender, EventArgs e) {
            // The saved series appears as a silver line behind the next frame.
            this._graph.SaveCurrentSeries();
            this._buffer.Invalidate();
        }

        private void _ClearGraphData_Click(object sender, EventArgs e) {
            this._graph.ClearSavedSeries();
            this._buffer.Invalidate();
        }
    }
}
