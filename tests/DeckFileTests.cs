using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AboutDialog;
using App.Favorites;
using App.Settings;
using CardBrowser;
using Views;
using Xunit;

namespace DeckBuilder.Tests
{
    // Each test runs in a fresh program (StartTests.InFreshProgram): owned cards and favourites are
    // read from its own user folder, and no earlier change makes 保存 ask about them in a dialog.
    public class DeckFileTests
    {
        // user/reserve.txt in the deck file format, one deck per block of pack.txt (無印, ブロック1,
        // ブロック2): BS01-001 1 + 2, BS02-004 1, so 4 owned cards in all.
        private const string Reserve = "author\t\r\ncomment\t\r\ncounts\t\r\ndecks\t3\r\n\r\nBS01-001\t1\t2\t\r\nBS02-004\t\t\t1\r\n";
        private const string Favorites = "author\t\r\ncomment\t\r\ncounts\t\r\ndecks\t1\r\n\r\nBS02-004\t1\r\n";

        // J5: 保存 writes the title, memo and every column (number and counts) to the window's file and
        // clears the unsaved marker; 読出 of that file in a new window brings them all back.
        [Fact]
        public void SavedDeckLoadsIntoNewWindowWithTitleMemoAndColumns()
        {
            StartTests.InFreshProgram(() =>
            {
                AppServices.Initialize();
                MainForm window = new MainForm();
                Call(window, "_AddNewColumn_Click", null, EventArgs.Empty);
                Call(window, "_AddNewColumn_Click", null, EventArgs.Empty);
                Call(window, "_AddNewColumn_Click", null, EventArgs.Empty);
                CardList list = StartTests.Field<CardList>(window, "_CardList");
                // Columns 2 and 3 are left.
                Call(list, "RemoveColumn", StartTests.Field<IList>(list, "countColumns")[0]);
                Entry(list.GetDeck(0), "BS01-001").Quantity = 3;
                Entry(list.GetDeck(0), "BS02-004").Quantity = 2;
                Entry(list.GetDeck(1), "BS01-002").Quantity = 1;
                StartTests.Field<TextBox>(window, "_Title").Text = "紫緑\\速攻";
                StartTests.Field<TextBox>(window, "_Memo").Text = "一行目\r\n二行目";
                Assert.EndsWith("*", window.Text);

                // An existing file: 保存 writes to it without asking for a name.
                string path = Path.Combine(AppPaths.UserDirectory, "deck.txt");
                File.WriteAllText(path, "");
                typeof(MainForm).GetField("FilePath_", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, path);
                Assert.True((bool)Call(window, "SaveCheck"));
                Assert.EndsWith("[" + path + "]", window.Text);

                MainForm loaded = window.CreateNewWindow();
                loaded.FilePath = path;
                CardList columns = StartTests.Field<CardList>(loaded, "_CardList");
                Assert.Equal("紫緑\\速攻", StartTests.Field<TextBox>(loaded, "_Title").Text);
                Assert.Equal("一行目\r\n二行目", StartTests.Field<TextBox>(loaded, "_Memo").Text);
                string[] numbered = columns.GetColumnSettings().Zip(columns.GetCardLists(), (number, deck) => number + ": " + Counts(deck)).ToArray();
                Assert.Equal(new[] { "2: BS01-001=3 BS02-004=2", "3: BS01-002=1" }, numbered.OrderBy(column => column).ToArray());
                Assert.EndsWith("[" + path + "]", loaded.Text);
            }, null, null);
        }

        // J5: 複製 opens a new window with copies of this window's columns; 新規 opens an empty one.
        [Fact]
        public void CopyOpensWindowWithCopiesOfColumnsAndNewOpensEmptyWindow()
        {
            StartTests.InFreshProgram(() =>
            {
                AppServices.Initialize();
                MainForm window = new MainForm();
                Call(window, "_AddNewColumn_Click", null, EventArgs.Empty);
                CardList list = StartTests.Field<CardList>(window, "_CardList");
                Entry(list.GetDeck(0), "BS01-001").Quantity = 2;

                Call(window, "_Copy_Click", null, EventArgs.Empty);
                Call(window, "_Create_Click", null, EventArgs.Empty);
                MainForm[] opened = Application.OpenForms.OfType<MainForm>().ToArray();
                Assert.Equal(2, opened.Length);
                CardList copy = StartTests.Field<CardList>(opened[0], "_CardList");
                Assert.Equal(new[] { "BS01-001=2" }, copy.GetCardLists().Select(Counts).ToArray());
                Entry(copy.GetDeck(0), "BS01-001").Quantity = 1;
                Assert.Equal(2, Entry(list.GetDeck(0), "BS01-001").Quantity);
                Assert.Empty(StartTests.Field<CardList>(opened[1], "_CardList").GetCardLists());
            }, null, null);
        }

        // J6: at start user/reserve.txt and user/favorites.txt fill the card list's owned and favourite
        // columns, the 保有数 tab (owned copies by set and colour) and the owned total label.
        [Fact]
        public void OwnedCardsAndFavouritesAreReadAtStartAndShown()
        {
            StartTests.InFreshProgram(() =>
            {
                AppServices.Initialize();
                MainForm window = new MainForm();
                CardList list = StartTests.Field<CardList>(window, "_CardList");
                int owned = StartTests.Field<DataGridViewColumn>(list, "ownedColumn").Index;
                int favourite = StartTests.Field<DataGridViewColumn>(list, "favoriteColumn").Index;
                Assert.Equal(3, Row(window, "BS01-001").Cells[owned].Value);
                Assert.Null(Row(window, "BS01-002").Cells[owned].Value);
                Assert.Equal(true, Row(window, "BS02-004").Cells[favourite].Value);
                Assert.Equal(false, Row(window, "BS01-001").Cells[favourite].Value);

                // Rows by set, first column 赤, last row and column the totals.
                DataGridView tab = StartTests.Field<DataGridView>(StartTests.Field<ReserveStatusControl>(window, "_ReserveStatus"), "_list");
                Assert.Equal("BS01", tab.Rows[0].HeaderCell.Value);
                Assert.Equal("3", tab.Rows[0].Cells[0].Value);
                Assert.Equal("4", tab.Rows[tab.RowCount - 1].Cells[tab.ColumnCount - 1].Value);
                Assert.Equal("保有数 4枚", StartTests.Field<Label>(window, "_ReserveCountLabel").Text);
            }, Reserve, Favorites);
        }

        // CountUpdater: an owned count typed in the card list goes to the set deck of the card
        // (BS01-002 is only in ブロック1, set 1), a set deck's change goes to the owned count, and the
        // total label follows both.
        [Fact]
        public void OwnedCountsAndSetDecksStayInStep()
        {
            StartTests.InFreshProgram(() =>
            {
                AppServices.Initialize();
                MainForm window = new MainForm();
                int owned = StartTests.Field<DataGridViewColumn>(StartTests.Field<CardList>(window, "_CardList"), "ownedColumn").Index;
                Row(window, "BS01-002").Cells[owned].Value = 2;
                Assert.Equal(2, Entry(CardInventory.Instance.CardSets[1], "BS01-002").Quantity);

                Entry(CardInventory.Instance.CardSets[2], "BS02-004").Quantity = 3;
                Assert.Equal(3, Entry(CardInventory.Instance.OwnedCards, "BS02-004").Quantity);
                Assert.Equal(3, Row(window, "BS02-004").Cells[owned].Value);
                Assert.Equal("保有数 8枚", StartTests.Field<Label>(window, "_ReserveCountLabel").Text);
            }, Reserve, null);
        }

        // CreateSetOnlyDeck sums a set-only card's counts (BS02-004 is only in ブロック2) and leaves the
        // set decks and the owned count as they were.
        [Fact]
        public void SetDeckSumKeepsTheOwnedCounts()
        {
            StartTests.InFreshProgram(() =>
            {
                AppServices.Initialize();
                Deck deck = (Deck)Call(CardInventory.Instance, "CreateSetOnlyDeck", 2);
                Assert.Equal(1, Entry(deck, "BS02-004").Quantity);
                Assert.Equal(1, Entry(CardInventory.Instance.CardSets[2], "BS02-004").Quantity);
                Assert.Equal(1, Entry(CardInventory.Instance.OwnedCards, "BS02-004").Quantity);
            }, Reserve, null);
        }

        private static object Call(object owner, string name, params object[] arguments)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, arguments);
        }

        private static DeckCard Entry(Deck deck, string code)
        {
            return deck.Find(entry => entry.Card.FullName == code);
        }

        private static DataGridViewRow Row(MainForm window, string code)
        {
            return StartTests.Rows(window).First(row => row.Card.FullName == code);
        }

        private static string Counts(Deck deck)
        {
            return string.Join(" ", deck.Where(entry => entry.Quantity.HasValue).Select(entry => entry.Card.FullName + "=" + entry.Quantity));
        }
    }
}
