using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Favorites;
using App.Printing;
using App.Printing2;
using App.Settings;
using Cards;
using Xunit;

namespace DeckBuilder.Tests
{
    public class PrintTests
    {
        // J11: 一覧表 印刷 A4縦 / A4横 build DeckListPrinter for the selected deck (MainForm.CreatePortraitPrinter /
        // CreateLandscapePrinter). Mono leaves PrintableArea empty, the paper stands for it: the page starts at the 20-unit margin;
        // portrait lists the cards under the cost table (8 rows) and the summary (14 rows), at 20+30+136+15+238+15
        // = 454; landscape lists them at the top, at 20+17+23 = 60. The 名前 column starts 530 to the right.
        [Fact]
        public void ListPrintShowsEachCardNameInPortraitAndLandscape()
        {
            Deck deck = SmallDeck();
            foreach (bool landscape in new[] { false, true })
            {
                Bitmap[] pages = RenderPages(new DeckListPrinter(deck, "赤速攻", "メモ", landscape).Document);
                Assert.Single(pages);
                int top = landscape ? 60 : 454;
                Assert.True(ShowsText(pages[0], new Rectangle(550, top + 17, 170, 17), "炎竜兵ガルドラ"));
                Assert.True(ShowsText(pages[0], new Rectangle(550, top + 34, 170, 17), "灼熱の一撃"));
                Assert.True(ShowsText(pages[0], new Rectangle(550, top + 51, 170, 17), ""));
            }
        }

        // J11: 画像 印刷 first waits in ImageLoadForm until every card of the deck has its image from the stand-in
        // server, then DeckPrinter draws those images (the served images are plain #EBEBEB), one card a cell of five
        // across the page (Mono leaves PrintableArea empty; the paper stands for it).
        [Fact]
        public void ImageSheetLoadsEachCardImageAndDrawsIt()
        {
            Deck deck = SmallDeck();
            ImageLoadForm load = new ImageLoadForm();
            load.Deck = deck;
            load.Show();
            DateTime end = DateTime.Now.AddSeconds(20);
            while (load.Visible && DateTime.Now < end)
            {
                Application.DoEvents();
            }
            Assert.True(load.IsComplete);
            Assert.Equal(new Size(60, 84), load.LoadedImages[Workspace.Card("BS01-001")].Size);
            Assert.Equal(new Size(60, 84), load.LoadedImages[Workspace.Card("BS02-003")].Size);
            Assert.Equal(2, load.LoadedImages.Count);

            Bitmap[] pages = RenderPages(new DeckPrinter(deck, "赤速攻", "メモ", load.LoadedImages).Document);
            Assert.Single(pages);
            Assert.Equal(Color.FromArgb(235, 235, 235).ToArgb(), pages[0].GetPixel(100, 150).ToArgb());
            Assert.Equal(Color.FromArgb(235, 235, 235).ToArgb(), pages[0].GetPixel(250, 150).ToArgb());
        }

        // J11: the preview restores its window state from section report_DeckStatus on Load and stores it on
        // closing (ControlStateBinder RestoreAll / StoreAll, PrintPreviewForm Restore / Apply).
        [Fact]
        public void SecondPreviewGetsTheFirstPreviewsSizeAndZoom()
        {
            PrintDocument document = new DeckListPrinter(SmallDeck(), "赤速攻", "メモ", false).Document;
            PrintPreviewForm first = new PrintPreviewForm(document);
            first.TrackWindowState(AppServices.WindowStateStore, "DeckStatus");
            first.Show();
            first.Bounds = new Rectangle(30, 40, 500, 400);
            first.PrintPreviewControl.Zoom = 0.5;
            first.Close();

            PrintPreviewForm second = new PrintPreviewForm(document);
            second.TrackWindowState(AppServices.WindowStateStore, "DeckStatus");
            second.Show();
            try
            {
                Assert.Equal(new Rectangle(30, 40, 500, 400), second.Bounds);
                Assert.Equal(0.5, second.PrintPreviewControl.Zoom);
            }
            finally
            {
                second.Close();
            }
        }

        // J11: the preview's print button asks for a printer (PrintDialog, accepted here as it opens) and prints
        // the portrait list to it: the CUPS PDF queue that .ci/run makes the default writes it into ~/PDF. Under
        // Mono the button sits on a ToolBar (PrintPreviewForm.ReplacePrintButton).
        [Fact]
        public void PreviewPrintButtonWritesThePortraitListAsPdf()
        {
            DirectoryInfo output = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF"));
            int before = output.Exists ? output.GetFiles("*.pdf").Length : 0;
            PrintPreviewForm preview = new PrintPreviewForm(new DeckListPrinter(SmallDeck(), "赤速攻", "メモ", false).Document);
            preview.Show();
            Timer accept = new Timer { Interval = 200, Enabled = true };
            accept.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToArray())
                {
                    form.AcceptButton.PerformClick();
                }
            };
            try
            {
                ToolBar toolBar = preview.Controls.OfType<ToolBar>().Single();
                ToolBarButton print = toolBar.Buttons.Cast<ToolBarButton>().Single(button => button.ToolTipText == "Print");
                typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(print) });
                DateTime end = DateTime.Now.AddSeconds(30);
                while (!(output.Exists && output.GetFiles("*.pdf").Length > before) && DateTime.Now < end)
                {
                    Application.DoEvents();
                    output.Refresh();
                }
                Assert.True(output.GetFiles("*.pdf").Length > before);
            }
            finally
            {
                accept.Dispose();
                preview.Close();
            }
        }

        // 炎竜兵ガルドラ ×3, 灼熱の一撃 ×2
        private static Deck SmallDeck()
        {
            Card dragon = Workspace.Card("BS01-001");
            Card strike = Workspace.Card("BS02-003");
            Deck deck = new Deck();
            deck.Find(entry => entry.Card == dragon).Quantity = 3;
            deck.Find(entry => entry.Card == strike).Quantity = 2;
            return deck;
        }

        private static Bitmap[] RenderPages(PrintDocument document)
        {
            PreviewPrintController controller = new PreviewPrintController();
            document.PrintController = controller;
            document.Print();
            return Array.ConvertAll(controller.GetPreviewPageInfo(), info => (Bitmap)info.Image);
        }

        // The cell shows the same pixels as the text drawn alone, in the list's font and format, on the cell's background.
        private static bool ShowsText(Bitmap page, Rectangle cell, string text)
        {
            Rectangle inside = Rectangle.Inflate(cell, -1, -1);
            using (Bitmap expected = new Bitmap(page))
            using (Graphics graphics = Graphics.FromImage(expected))
            using (Font font = new Font("ＭＳ Ｐゴシック", 8f))
            using (Brush background = new SolidBrush(page.GetPixel(inside.Right - 1, inside.Bottom - 1)))
            {
                graphics.FillRectangle(background, inside);
                graphics.DrawString(text, font, Brushes.Black, cell, new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center });
                for (int x = inside.Left; x < inside.Right; x++)
                {
                    for (int y = inside.Top; y < inside.Bottom; y++)
                    {
                        if (page.GetPixel(x, y) != expected.GetPixel(x, y))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
