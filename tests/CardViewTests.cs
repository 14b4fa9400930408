using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Images;
using App.Settings;
using CardBrowser;
using Cards;
using Views;
using Xunit;

namespace DeckBuilder.Tests
{
    public class CardViewTests
    {
        // J4 (1): CardTextBox.SetCard renders the card on its timer: title, costs, tribes, levels and
        // effect lines; ［ソウルコア］ goes out as an image (Mono pastes no bitmap, so the token just
        // leaves the text). Another box (a second window, the next start) shows it the same, through
        // the textcache/ copy where its RTF reads back (not under Mono). The かな表示 switch
        // re-renders with readings from yomi.txt and keitou.txt.
        [Fact]
        public void EffectTextShowsTheCardAgainAlikeAndAddsReadingsWithKana()
        {
            Card card = Workspace.Card("BS01-001");
            CardTextBox box = WideTextBox();
            box.SetCard(card);
            Pump(() => box.Text.Length > 0);

            string[] lines = box.Text.Replace("\r", "").Split('\n');
            Assert.Contains("炎竜兵ガルドラ", lines);
            Assert.Contains("3(赤2) / 赤 / 竜人 / C  [BS01-001]", lines);
            Assert.Contains(" <1> Lv1/  3000", lines);
            Assert.Contains(" <3> Lv2/  5000", lines);
            Assert.Contains("Lv2アタック時", lines);
            Assert.Contains("このスピリットをBP+2000する。このスピリットにが置かれているなら、さらにBP+1000する。", lines);

            CardTextBox again = WideTextBox();
            again.SetCard(card);
            Pump(() => again.Text.Contains("[BS01-001]"));
            Assert.Equal(box.Text, again.Text);

            AppSettings.Instance.KanaEnabled = true;
            try
            {
                box.RefreshDisplay();
            }
            finally
            {
                AppSettings.Instance.KanaEnabled = false;
            }
            Assert.Contains("3(赤2) / 赤 / 竜人(りゅうじん) / C  [BS01-001]", box.Text);
            Assert.Contains("このスピリットは【強襲(きょうしゅう)：1】を持つ。", box.Text);
        }

        // J4 (1), the rules behind CardTextBox.Parse: bracketed colours become symbol images (［赤］ small,
        // 〔紫〕 reduced icon, ［ソウルコア］ the core), a card name in ［］ stays text, a colour before の is
        // inverted, numbers bold, （…） smaller, a ※ note blue; the earliest match wins.
        [Fact]
        public void TextRulesTurnSymbolsIntoImagesAndStyleColoursNumbersAndNotes()
        {
            Workspace.Card("BS01-001");
            MethodInfo parse = typeof(CardTextBox).GetMethod("Parse", BindingFlags.NonPublic | BindingFlags.Instance);
            Array runs = (Array)parse.Invoke(WideTextBox(), new object[] { "［赤］〔紫〕［ソウルコア］［炎竜兵ガルドラ］赤のスピリット3体（BP2）※1回", new Font(FontFamily.GenericSansSerif, 10f) });

            Assert.Equal(new[] { "SmallSymbolIndex0", "IconIndex1", "CoreIndex0", "［炎竜兵ガルドラ］", "赤 White/Black", "のスピリット", "3 bold", "体", "（BP2） 8", "※1回 Blue/White" },
                runs.Cast<object>().Select(Describe).Where(text => text.Length > 0).ToArray());
        }

        // J4 (1): a Uハンド heading whose colours its pattern does not read (赤・紫) leaves an empty heading;
        // the step's text after it still shows.
        [Fact]
        public void UHandHeadingWithUnreadColoursStillShowsTheStepText()
        {
            Workspace.Card("BS01-001");
            CardTextBox box = WideTextBox();
            typeof(CardTextBox).GetMethod("AppendEffect", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box,
                new object[] { new CardText("BS01-001\t【Uハンド：赤・紫】自分の手札にあるとき\t相手のスピリット1体を疲労させる。"), false, null });
            Assert.Contains("相手のスピリット1体を疲労させる。", box.Text);
        }

        // J4 (1) readings: a yomi.txt line whose surface is its reading no longer stops the load; the other
        // readings still annotate.
        [Fact]
        public void ReadingEqualToItsSurfaceLoadsWithTheOtherReadings()
        {
            Workspace.Card("BS01-001");
            string yomi = AppPaths.GetMasterFilePath(MasterFileKind.Variant6);
            byte[] shipped = File.ReadAllBytes(yomi);
            File.AppendAllText(yomi, "ソウルコア\tソウルコア\t3\r\n", AppResources.ShiftJis);
            try
            {
                App.Furigana.FuriganaAnnotator annotator = new App.Furigana.FuriganaAnnotator();
                Assert.True(annotator.Load());
                Assert.Contains("しょうかん", annotator.Annotate("召喚する", true).Select(range => range.Ruby));
            }
            finally
            {
                File.WriteAllBytes(yomi, shipped);
            }
        }

        private static string Describe(object run)
        {
            Func<string, object> get = name => run.GetType().GetProperty(name).GetValue(run);
            string text = (string)get("Text");
            foreach (string index in new[] { "SmallSymbolIndex", "IconIndex", "CoreIndex" })
            {
                text += get(index) == null ? "" : index + get(index);
            }
            Font font = (Font)get("Font");
            text += (font.Bold ? " bold" : "") + (font.Size == 10f ? "" : " " + font.Size);
            Color fore = (Color)get("ForeColor");
            return text + (fore == Color.Black ? "" : " " + fore.Name + "/" + ((Color)get("BackColor")).Name);
        }

        // J4 (2): the link labels format the url.txt pages (UrlCatalog.GetPage) with the card: the title
        // percent-encoded as UTF-8 (Wiki) or EUC-JP (auction), the code, the newest data version (報告).
        // OnClick hands the URL to Process.Start, so the builders are called directly.
        [Fact]
        public void LinkLabelsBuildTheirUrlsFromUrlTxt()
        {
            Card card = Workspace.Card("BS02-002");
            ExternalLinkLabel label = new ExternalLinkLabel();
            Func<string, string> url = name => (string)typeof(ExternalLinkLabel).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(label, new object[] { card });

            Assert.Equal("http://127.0.0.1:8089/index.html?page=wiki&title=%E9%9B%B7%E9%B3%B4%E3%81%AE%E6%A7%8D", url("GetWikiUrl"));
            Assert.Equal("http://127.0.0.1:8089/index.html?page=auction&title=%CD%EB%CC%C4%A4%CE%C1%E4", url("GetAuctionUrl"));
            Assert.Equal("http://127.0.0.1:8089/index.html?page=faq&code=BS02-002", url("GetFaqUrl"));
            Assert.Equal("http://127.0.0.1:8089/index.html?page=report&code=BS02-002&version=2024070101", url("GetReportUrl"));
        }

        // J4 (3): the カードHtml tab renders template/cardtemplate.txt for the card it is given last.
        [Fact]
        public void CardHtmlTabShowsTheSelectedCardThroughTheTemplate()
        {
            HtmlSourcePanel panel = new HtmlSourcePanel();
            panel.SetSource(Workspace.Card("BS01-001"));
            panel.SetSource(Workspace.Card("BS02-005"));

            Assert.Equal(string.Join("\r\n",
                "<div class=\"card white\">",
                "<p><b>白銀竜王セイガ</b> (BS02-005) X</p>",
                "<p>白 アルティメット コスト7 軽減白3</p>",
                "<ul>",
                "<li>Lv3 コア1 BP6000</li>",
                "<li>Lv4 コア3 BP9000</li>",
                "</ul>",
                "<p>白銀の翼がひらくとき、空は静まる。</p>",
                "<img src=\"http://127.0.0.1:8089/img/BS02-005.png\" alt=\"白銀竜王セイガ\">",
                "</div>",
                ""), panel.Controls.Find("_HtmlCode", true)[0].Text);
        }

        // J4 (3, 4): with no card shown (a null card clears them) the カードHtml and 情報 copy buttons copy nothing.
        [Fact]
        public void CopyButtonsWithNoCardShownLeaveTheClipboard()
        {
            Workspace.Card("BS01-001");
            HtmlSourcePanel html = new HtmlSourcePanel();
            html.SetSource(null);
            CardExtraStatus status = new CardExtraStatus();
            status.ShowCard(null);
            Clipboard.SetText("keep");
            html.GetType().GetMethod("_ToClipBord_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(html, new object[] { null, EventArgs.Empty });
            status.GetType().GetMethod("_ToClipBord_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(status, new object[] { null, EventArgs.Empty });
            Assert.Equal("keep", Clipboard.GetText());
        }

        // J4 (4): the 情報 tab lists the card's printings (random or a count) and its restriction.
        [Fact]
        public void InformationTabShowsPrintingsAndRestriction()
        {
            CardExtraStatus status = new CardExtraStatus();
            Control contents = status.Controls.Find("_TextCode", true)[0];
            status.ShowCard(Workspace.Card("BS01-001"));
            Assert.Contains("ブースター第1弾   [ランダム]  (2020/01/01)", contents.Text);
            Assert.Contains("スターターデッキ 竜人の炎   [3枚]  (2020/02/01)", contents.Text);
            Assert.DoesNotContain("制限：", contents.Text);

            status.ShowCard(Workspace.Card("BS02-003"));
            Assert.Contains("制限：", contents.Text);
            Assert.Contains("第1回改訂  制限カード<1>  (2020/03/01)", contents.Text);
        }

        // J4 (5): ImagePanel asks AppServices.CardImages (ImageLoader) for the image; the loader waits 500 ms,
        // downloads it through the imageurl.txt rule into imagecache/<set>/ and raises Changed, the panel
        // takes it, and hovering over the shrunk picture opens CardImageWindow with it.
        [Fact]
        public void ImagePanelDownloadsTheImageAndOpensItFullSizeOnHover()
        {
            Card card = Workspace.Card("BS01-002");
            Form form = new Form();
            HoverPanel panel = new HoverPanel();
            panel.Size = new Size(40, 50);
            form.Controls.Add(panel);
            form.Show();
            try
            {
                bool changed = false;
                panel.SetSource(card);
                AppServices.CardImages.Changed += (sender, e) => changed = true;
                Pump(() => changed);
                Assert.True(File.Exists(Path.Combine(AppPaths.ImageCacheDirectory, "BS01", "BS01-002.png")));

                Cursor.Position = panel.PointToScreen(new Point(10, 30));
                panel.Hover();
                CardImageWindow window = Application.OpenForms.OfType<CardImageWindow>().Single();
                Assert.Equal(new Size(60, 84), window.Size);
                window.Close();
            }
            finally
            {
                form.Close();
            }
        }

        // ImageLoader: no card gives no image; an imageurl.txt rule whose URL is not absolute
        // starts no download, and the timer tick that reads it goes on without throwing.
        [Fact]
        public void ImageLoaderTakesNoCardAndARelativeImageUrl()
        {
            Card card = Workspace.Card("BS01-003");
            ImageLoader loader = new ImageLoader();
            Assert.Null(loader.Load(null, 0));

            ImageSource.ImageRule rule = new ImageSource.ImageRule("BS01-003\timg/{code}.png\t{code}.png");
            typeof(ImageLoader).GetField("m_waitingQueue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader,
                new ImageSource.ImageQueue(new System.Collections.Generic.List<ImageSource.ImageRule> { rule }, card, "BS01-003"));
            typeof(ImageLoader).GetMethod("OnTimerTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loader, new object[] { null, EventArgs.Empty });
            Assert.Empty(StartTests.Field<System.Collections.IList>(loader, "m_downloads"));
        }

        private class HoverPanel : ImagePanel
        {
            public void Hover()
            {
                this.OnMouseHover(EventArgs.Empty);
            }
        }

        // Mono's RichTextBox puts text typed after a wrapped line's caret in the wrong place, so the box
        // gets a width that wraps nothing.
        private static CardTextBox WideTextBox()
        {
            CardTextBox box = new CardTextBox();
            box.Width = 4000;
            box.CreateControl();
            return box;
        }

        private static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
