using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AboutDialog;
using App.Favorites;
using Cards;
using Charting;
using Combinatorics;
using DataGridCells;
using Rendering;
using Views;
using Xunit;

namespace DeckBuilder.Tests
{
    public class DeckStatisticsTests
    {
        // The deck worked out by hand: Spirit 赤3 (強襲, 竜人, cost 3), 緑2 (装甲, 機獣, cost 4), 紫1 (不死, 死霊, cost 2);
        // Ultimate 白1 (装甲, 竜人, cost 7); Brave 緑1 (機獣, cost 2); Nexus 白1 (cost 4); Magic 赤1 (バースト, cost 3).
        private static Deck TenCards()
        {
            return Make("BS01-001", 3, "BS01-002", 2, "BS01-003", 1, "BS02-005", 1, "BS01-005", 1, "BS01-004", 1, "BS02-003", 1);
        }

        private static Deck Make(params object[] codesAndCounts)
        {
            // A deck holds every card of the database, which the workspace loads first.
            _ = Workspace.Cards;
            Deck deck = new Deck();
            for (int i = 0; i < codesAndCounts.Length; i += 2)
            {
                Card card = Workspace.Card((string)codesAndCounts[i]);
                deck.Find(entry => entry.Card == card).Quantity = (int)codesAndCounts[i + 1];
            }
            return deck;
        }

        // A window with one deck column per deck, added through its card list; the window hands the last one
        // to the tabs. The tab controls get their handles as on screen, so that a page change hands the deck on.
        private static MainForm Open(params Deck[] decks)
        {
            MainForm form = new MainForm();
            foreach (string tabs in new[] { "_MainTab", "_StatusTab1", "_StatusTab2" })
            {
                _ = Field<DeckTabControl>(form, tabs).Handle;
            }
            foreach (Deck deck in decks)
            {
                Field<CardBrowser.CardList>(form, "_CardList").AddColumn(deck, false);
            }
            return form;
        }

        private static T ShowPage<T>(MainForm form, string tabs, string page) where T : Control
        {
            DeckTabControl control = Field<DeckTabControl>(form, tabs);
            control.SelectedTab = control.TabPages.Cast<TabPage>().Single(tab => tab.Text == page);
            return Find<T>(control.SelectedTab);
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static string[] Column(DataGridView grid, int column)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells[column].Value)).ToArray();
        }

        private static string[] Titles(DataGridView grid, int column)
        {
            // Name cells show the reading in brackets after the title.
            return Column(grid, column).Select(text => text.Split(new[] { " (" }, StringSplitOptions.None)[0]).ToArray();
        }

        private static void Click(Button button)
        {
            // PerformClick needs a shown window; OnClick raises the same Click handlers.
            typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        // J9 構築デッキ情報: the deck grid lists the column's cards with their counts, and the graphs work out the
        // average summon cost by cards in play and the cost bars, drawn on the BackBuffer thread.
        [Fact]
        public void DeckInfoTabListsTheCardsAndComputesTheCostGraphs()
        {
            MainForm form = Open(TenCards());
            DataGridView grid = Field<DataGridView>(ShowPage<DeckStatus>(form, "_MainTab", "構築デッキ情報"), "_List");
            Assert.Equal(new[] { "炎竜兵ガルドラ", "紫影の亡者", "鋼殻獣ガードン", "翠風の翼", "聖盾の砦", "灼熱の一撃", "白銀竜王セイガ" }, Titles(grid, 10));
            Assert.Equal(new[] { "3", "1", "2", "1", "1", "1", "1" }, Column(grid, 11));

            DeckGraphPanel graphs = Field<DeckGraphPanel>(form, "_DeckGraph");
            // 28 / 8 summonable cards; 2 and 4 cards in play of 9 take 2/9 and 4/9 of the other cards' symbols.
            float[] average = Field<float[]>(Field<CostChart>(graphs, "_SummaryGraph"), "spiritCosts");
            Assert.Equal(new[] { "3.50", "3.14", "2.78" }, new[] { average[0], average[2], average[4] }.Select(cost => cost.ToString("0.00")));
            CostCountChart bars = Field<CostCountChart>(graphs, "_CostGraph");
            Func<string, string> buckets = name => string.Join(" ", Field<List<CostCountChart.CostEntry>[]>(bars, name)
                .SelectMany((entries, cost) => entries.Select(entry => cost + Card.ElementsToText(entry.Colors) + entry.Quantity))
                .OrderBy(text => text, StringComparer.Ordinal));
            Assert.Equal("2紫1 2緑1 3赤3 4緑2 7白1", buckets("spirit_list"));
            Assert.Equal("4白1", buckets("nexus_list"));

            ManualResetEvent drawn = new ManualResetEvent(false);
            BackBuffer host = Field<BackBuffer>(graphs, "_CostGraphHost");
            host.FrameReady += (sender, e) => drawn.Set();
            host.Invalidate();
            Assert.True(drawn.WaitOne(5000));
        }

        // J9 分布 and コストBP: card types by colour with counts and shares of the deck, and the cost/BP rows
        // (shares of the 8 Spirit/Brave/Ultimate cards).
        [Fact]
        public void DistributionAndCostTabsShowTheDecksFigures()
        {
            MainForm form = Open(TenCards());
            DataGridView colors = Field<DataGridView>(ShowPage<ColorStatusPanel>(form, "_StatusTab1", "分布"), "_List");
            Assert.Equal(new[] { "3", "1", "2", "", "", "", "", "6", "60%" }, Enumerable.Range(0, 9).Select(column => Convert.ToString(colors[column, 0].Value)));
            Assert.Equal(new[] { "4", "1", "3", "2", "", "", "", "10" }, Enumerable.Range(0, 8).Select(column => Convert.ToString(colors[column, 5].Value)));
            Assert.Equal(new[] { "40%", "10%", "30%", "20%" }, Enumerable.Range(0, 4).Select(column => Convert.ToString(colors[column, 6].Value)));

            DataGridView costs = Field<DataGridView>(ShowPage<CostStatusControl>(form, "_StatusTab1", "コストBP"), "grid");
            Assert.Equal(new[] { "7枚", "7枚", "2枚", "0枚", "2枚", "5枚", "7枚", "1枚", "1枚", "BP 9000", "3.50", "3.14", "2.78" }, Column(costs, 1));
            Assert.Equal(new[] { "87%", "87%", "25%", "0%", "25%", "62%", "87%", "12%", "12%", "", "", "", "" }, Column(costs, 2));
        }

        // J9 ドローテスト: all ten cards of the deck are dealt in random order, and 再シャフル deals them again.
        [Fact]
        public void DrawTestDealsTheDeckAndReshuffles()
        {
            MainForm form = Open(TenCards());
            RandomDrawControl draws = ShowPage<RandomDrawControl>(form, "_StatusTab1", "ドローテスト");
            DataGridView grid = Field<DataGridView>(draws, "grid");
            string[] first = Column(grid, 3);
            // Each deal seeds its Random from the clock, so the press comes a moment later, as a user's does.
            Thread.Sleep(20);
            Click(Field<Button>(draws, "redrawButton"));
            string[] second = Column(grid, 3);

            string[] deck = { "炎竜兵ガルドラ", "炎竜兵ガルドラ", "炎竜兵ガルドラ", "鋼殻獣ガードン", "鋼殻獣ガードン", "紫影の亡者", "白銀竜王セイガ", "翠風の翼", "聖盾の砦", "灼熱の一撃" };
            Assert.Equal(deck.OrderBy(title => title), first.OrderBy(title => title));
            Assert.Equal(deck.OrderBy(title => title), second.OrderBy(title => title));
            // The same order twice has a chance of 1 in 302400.
            Assert.NotEqual(first, second);
        }

        // J9 系統 and 能力: lineages of the Spirit/Brave/Ultimate cards and the abilities SkillBook reads, counted
        // by copies; 装甲：紫 and 装甲：赤/紫 are one ability.
        [Fact]
        public void LineageAndAbilityTabsTallyTheDeck()
        {
            MainForm form = Open(TenCards());
            DataGridView lineages = Field<DataGridView>(ShowPage<GenealogyStatusView>(form, "_StatusTab2", "系統"), "_List");
            Assert.Equal(new[] { "竜人", "機獣", "死霊" }, Column(lineages, 0));
            Assert.Equal(new[] { "4", "3", "1" }, Column(lineages, 1));

            DataGridView abilities = Field<DataGridView>(ShowPage<AbilityStatusControl>(form, "_StatusTab2", "能力"), "_List");
            Assert.Equal(new[] { "強襲", "装甲", "不死", "バースト" }, Column(abilities, 0));
            Assert.Equal(new[] { "3", "3", "1", "1" }, Column(abilities, 1));
        }

        // J9 デッキHTML: the deck rendered through template/decktemplate.txt, one section per card type.
        [Fact]
        public void DeckHtmlTabRendersTheDeckThroughTheTemplate()
        {
            MainForm form = Open(TenCards());
            string html = Field<TextBox>(ShowPage<HtmlCodePanel>(form, "_StatusTab1", "デッキHTML"), "_HtmlCode").Text;
            Assert.Contains("<h3>スピリット 6枚</h3>\r\n<ul>\r\n<li>3枚 炎竜兵ガルドラ (BS01-001) 赤 コスト3 [強襲]</li>\r\n"
                + "<li>1枚 紫影の亡者 (BS01-003) 紫 コスト2 [不死]</li>\r\n<li>2枚 鋼殻獣ガードン (BS01-002) 緑 コスト4 [装甲]</li>\r\n</ul>", html);
            Assert.Contains("<h3>ブレイヴ 1枚</h3>\r\n<ul>\r\n<li>1枚 翠風の翼 (BS01-005) 緑 コスト2</li>", html);
            Assert.Contains("<h3>マジック 1枚</h3>\r\n<ul>\r\n<li>1枚 灼熱の一撃 (BS02-003) 赤 コスト3 [バースト]</li>", html);
            Assert.DoesNotContain("<%", html);
        }

        // J9 with no deck: lines pasted into the empty 構築デッキ情報 grid go nowhere, and the empty デッキHTML's copy
        // button copies nothing.
        [Fact]
        public void WithNoDeckPastingIntoTheGridAndCopyingTheHtmlDoNothing()
        {
            _ = Workspace.Cards;
            MainForm form = Open();
            DeckStatus deck = ShowPage<DeckStatus>(form, "_MainTab", "構築デッキ情報");
            Clipboard.SetText("1\r\n2");
            typeof(DeckStatus).GetMethod("PasteFromClipboard", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(deck, null);
            Assert.Equal(0, Field<DataGridView>(deck, "_List").Rows.Count);

            HtmlCodePanel html = ShowPage<HtmlCodePanel>(form, "_StatusTab1", "デッキHTML");
            Assert.Equal("", Field<TextBox>(html, "_HtmlCode").Text);
            typeof(HtmlCodePanel).GetMethod("_ToClipBord_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(html, new object[] { null, EventArgs.Empty });
            Assert.Equal("1\r\n2", Clipboard.GetText());
        }

        // J10 確率計算: a group ticked in the card grid feeds the graph, whose curve is the hypergeometric chance of
        // at least one of 3 cards in 10: 1 - C(7,n)/C(10,n). At 7 draws a miss means drawing exactly the 7 other
        // cards, 1/C(10,3) = 1/120.
        [Fact]
        public void ProbabilityTabPlotsTheChanceOfDrawingAGroup()
        {
            MainForm form = Open(TenCards());
            DrawStatusView groups = ShowPage<DrawStatusView>(form, "_MainTab", "確率計算");
            DataGridView grid = Field<DataGridView>(groups, "listGrid");
            int row = Array.IndexOf(Titles(grid, Field<DataGridViewColumn>(groups, "nameColumn").Index), "炎竜兵ガルドラ");
            grid[Field<DataGridViewColumn>(groups, "groupAColumn").Index, row].Value = true;

            object series = Field<object>(Field<GraphRenderer>(Field<ProbabilityGraphControl>(form, "_ProbabilityGraph"), "_graph"), "_current");
            int[] counts = new[] { "DeckSize", "GroupACount", "GroupBCount", "GroupCCount" }.Select(name => (int)series.GetType().GetField(name).GetValue(series)).ToArray();
            Assert.Equal(new[] { 10, 3, 0, 0 }, counts);
            Assert.Equal(1 - 35 / 210.0, HypergeometricProbability.ComputeProbability(counts[0], 4, counts[1], 0, 0), 10);
            Assert.Equal(1 - 1 / 120.0, HypergeometricProbability.ComputeProbability(counts[0], 7, counts[1], 0, 0), 10);
        }

        // J10: a click on a group column's header content comes with row -1 (.NET raises CellContentClick for
        // header cells too; Mono does not); it ticks nothing.
        [Fact]
        public void HeaderContentClickInTheGroupGridIsIgnored()
        {
            MainForm form = Open(TenCards());
            DrawStatusView groups = ShowPage<DrawStatusView>(form, "_MainTab", "確率計算");
            typeof(DrawStatusView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(groups, new object[] { null, new DataGridViewCellEventArgs(Field<DataGridViewColumn>(groups, "groupAColumn").Index, -1) });
            Assert.Empty(Field<List<Card>>(groups, "groupA"));
        }

        // J10: グラフ記憶 and グラフ消去 on the UI thread while the BackBuffer thread draws the saved curves.
        [Fact]
        public void SavingAndClearingCurvesWhileTheGraphDrawsKeepsDrawing()
        {
            GraphRenderer graph = new GraphRenderer();
            graph.SetCurrentSeries(10, 3, 0, 0);
            Exception error = null;
            bool done = false;
            Thread drawer = new Thread(() =>
            {
                using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(610, 194))
                using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(image))
                {
                    try { while (!Volatile.Read(ref done)) graph.Draw(gr, new System.Drawing.Rectangle(0, 0, 610, 194)); }
                    catch (Exception e) { error = e; }
                }
            });
            drawer.Start();
            for (DateTime end = DateTime.Now.AddSeconds(1); DateTime.Now < end && error == null; )
            {
                graph.SetCurrentSeries(10, 3, 0, 0);
                graph.SaveCurrentSeries();
                graph.ClearSavedSeries();
                graph.SaveCurrentSeries();
            }
            Volatile.Write(ref done, true);
            drawer.Join();
            Assert.Null(error);
        }

        // J9/J10: the tabs follow the column chosen with the selector (<<) or clicked in the card list; the other
        // deck has 2 two-colour Spirits (混色), 2 blue Spirits and 1 blue Magic.
        [Fact]
        public void TabsFollowTheSelectedColumn()
        {
            MainForm form = Open(TenCards(), Make("BS02-004", 2, "BS02-001", 2, "BS02-006", 1));
            DataGridView colors = Field<DataGridView>(ShowPage<ColorStatusPanel>(form, "_StatusTab1", "分布"), "_List");
            DataGridView deck = Field<DataGridView>(ShowPage<DeckStatus>(form, "_MainTab", "構築デッキ情報"), "_List");
            Assert.Equal(new object[] { 2, 2, 5 }, new[] { colors[5, 0].Value, colors[6, 0].Value, colors[7, 5].Value });
            Assert.Equal(3, deck.Rows.Count);

            Click((Button)Field<CardBrowser.ColumnSelector>(form, "_ColumnSelector").Controls.Find("_IndexDown", true)[0]);
            Assert.Equal(new object[] { null, null, 10 }, new[] { colors[5, 0].Value, colors[6, 0].Value, colors[7, 5].Value });
            Assert.Equal(7, deck.Rows.Count);

            DataGridView cards = Field<DataGridView>(Field<CardBrowser.CardList>(form, "_CardList"), "_List");
            cards.CurrentCell = cards[cards.Columns.OfType<CopyCountColumn>().Last().Index, 0];
            Assert.Equal(5, colors[7, 5].Value);
        }

        // The ability tab's selection marks the deck grid's cards that have the ability (both 装甲 cards), only
        // while the 能力 page is shown.
        [Fact]
        public void SelectedAbilityIsMarkedInTheDeckGridWhileItsPageIsShown()
        {
            MainForm form = Open(TenCards());
            DataGridView grid = Field<DataGridView>(ShowPage<DeckStatus>(form, "_MainTab", "構築デッキ情報"), "_List");
            DataGridView abilities = Field<DataGridView>(ShowPage<AbilityStatusControl>(form, "_StatusTab2", "能力"), "_List");
            _ = abilities.Handle;
            abilities.CurrentCell = abilities[0, 1];
            Func<string[]> marked = () => grid.Rows.Cast<DataGridViewRow>().Where(row => row.Cells[7].Style.ForeColor == System.Drawing.Color.Red)
                .Select(row => Titles(grid, 10)[row.Index]).ToArray();
            Assert.Equal(new[] { "鋼殻獣ガードン", "白銀竜王セイガ" }, marked());

            ShowPage<GenealogyStatusView>(form, "_StatusTab2", "系統");
            Assert.Empty(marked());
        }

        // The A,B,C curve (それぞれ1枚以上), by inclusion-exclusion: with A=3, B=2, C=1 of 10 cards, 33 of the
        // C(10,4)=210 hands of 4 hold one of each; an empty group drops out (110 of 210 for A and B).
        [Fact]
        public void AllGroupsCurveNeedsACardOfEachGroup()
        {
            Assert.Equal(33 / 210.0, HypergeometricProbability.ComputeProbability(10, 4, 3, 2, 1), 10);
            Assert.Equal(110 / 210.0, HypergeometricProbability.ComputeProbability(10, 4, 3, 0, 2), 10);
        }

        // Counts edited in the deck grid reach the deck, and the cost graph follows: one 炎竜兵ガルドラ leaves
        // (3 + 8 + 2 + 2 + 7) / 6 summonable cards.
        [Fact]
        public void CountEditedInTheDeckGridRedrawsTheCostGraph()
        {
            Deck ten = TenCards();
            MainForm form = Open(ten);
            DataGridView grid = Field<DataGridView>(ShowPage<DeckStatus>(form, "_MainTab", "構築デッキ情報"), "_List");
            grid[11, 0].Value = 1;

            Assert.Equal(1, ten.Find(entry => entry.Card.FullName == "BS01-001").Quantity);
            Assert.Equal(22 / 6f, Field<float[]>(Field<CostChart>(Field<DeckGraphPanel>(form, "_DeckGraph"), "_SummaryGraph"), "spiritCosts")[0], 4);
        }
    }
}
