using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AboutDialog;
using App.Favorites;
using CardBrowser;
using Xunit;

namespace DeckBuilder.Tests
{
    public class ImportSearchTests
    {
        public ImportSearchTests()
        {
            // MainForm needs the workspace's services and card database.
            Assert.NotEmpty(Workspace.Cards.Items);
        }

        // J7: pasted deck text; each line is matched by name (exactly, by a reading typed in kana, or not at
        // all) with its count; the unsure line is yellow, the unknown one pink; the deck becomes a column.
        [Fact]
        public void PastedDeckTextImportsTheKnownCardsWithTheirCounts()
        {
            ImportForm form = new ImportForm();
            form.ImportText("炎竜兵ガルドラ 3\r\nはくぎんりゅうおうせいが 2\r\n幻の魔法書 1");

            Assert.Equal(new[] { Color.White, Color.Yellow, Color.Pink }, ListItems(form, "_BaseList").Select(item => item.BackColor));
            Assert.Equal(new[] { "炎竜兵ガルドラ", "白銀竜王セイガ", "" }, ListItems(form, "_ImportList").Select(item => item.Text));
            Assert.Equal(new[] { "BS01-001 3", "BS02-005 2" }, Counts(form.Cards));
            Assert.Equal("合計 5 枚", Field<Label>(form, "_TotalCount").Text);

            Invoke(form, "_AddDeck_Click", null, EventArgs.Empty);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.True(form.AsNewDeck);

            CardList list = Field<CardList>(new MainForm(), "_CardList");
            list.AddColumn(form.Cards, true);
            Assert.Equal(new[] { "BS01-001 3", "BS02-005 2" }, Counts(list.GetCardLists()[0]));
        }

        // J7: text dropped on the card list is handed on through CardList.TextDropped to MainForm's handler.
        [Fact]
        public void TextDroppedOnTheCardListReachesTheImportHandler()
        {
            MainForm main = new MainForm();
            CardList list = Field<CardList>(main, "_CardList");
            FieldInfo handlers = typeof(CardList).GetField("TextDropped", BindingFlags.Instance | BindingFlags.NonPublic);
            Delegate wired = (Delegate)handlers.GetValue(list);
            Assert.Equal("_CardList_TextDropped", wired.Method.Name);
            Assert.Same(main, wired.Target);

            // MainForm's handler would show the dialog modally: catch the event instead.
            string dropped = null;
            handlers.SetValue(list, new CardList.TextHandler((sender, e) => dropped = e.Text));
            DragEventArgs drop = new DragEventArgs(new DataObject("炎竜兵ガルドラ 3"), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            Invoke(list, "OnListDragDrop", Field<DataGridView>(list, "_List"), drop);
            for (int i = 0; i < 50 && dropped == null; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.Equal("炎竜兵ガルドラ 3", dropped);
        }

        // J7: a URL under url.txt's ImportUrls prefix is downloaded from the stand-in server and its cards imported.
        [Fact]
        public void DeckPageUrlImportsItsCards()
        {
            Workspace.StartStubServer();
            ImportForm form = new ImportForm();
            form.ImportText("http://127.0.0.1:8089/deck/sample.html");

            Assert.Equal(new[] { "BS01-001 3", "BS01-005 2", "BS02-003 1", "BS02-005 2" }, Counts(form.Cards));
        }

        // J8: 検索窓 opens the search form; its results restrict the card list, closing it shows the rows again.
        [Fact]
        public void SearchWindowRestrictsTheCardListUntilClosed()
        {
            MainForm main = new MainForm();
            CardList list = Field<CardList>(main, "_CardList");
            Invoke(list, "OnFilterButtonClick", Field<ToolStripItem>(list, "_AllSelect"), EventArgs.Empty);
            DataGridView grid = Field<DataGridView>(list, "_List");
            Assert.Equal(12, VisibleCodes(grid).Length);

            Invoke(main, "_OpenSearchWindow_Click", null, EventArgs.Empty);
            SearchForm search = Application.OpenForms.OfType<SearchForm>().Single();
            Field<TextBox>(search, "_Query").Text = "強襲|不死";
            Invoke(search, "_Search_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "BS01-001", "BS01-003", "BS02-001", "BS02-004" }, VisibleCodes(grid));

            search.Close();
            Assert.Equal(12, VisibleCodes(grid).Length);
        }

        // Search rules: | chains, AND (space) binds tighter than | also after a |, ^ negates a bracket; all
        // terms of an AND must be in the same effect text.
        [Fact]
        public void SearchQueryRulesCombineTermsPerEffectText()
        {
            Assert.Equal(new[] { "BS01-001", "BS01-002", "BS01-003", "BS02-001", "BS02-004", "BS02-005" }, Search("強襲|不死|装甲"));
            Assert.Equal(new[] { "BS01-001", "BS01-002", "BS01-005", "BS02-001", "BS02-006" }, Search("疲労|手札 破棄"));
            Assert.Equal(new[] { "BS01-004", "BS02-004" }, Search("アタック時 ^(BP|疲労)"));
        }

        // Deck text lines: a count 1-3 (also full-width) beside the name; "12" is no count; a line without a
        // count keeps only an exact name (count 0); blank lines stay as empty entries.
        [Fact]
        public void DeckTextLinesReadTheirCountsAndDropUnsureLinesWithoutOne()
        {
            var entries = new Abilities2.DeckTextParser("灼熱の一撃 ３\n翠風の翼 12\nがるどら\n\n鋼殻獣ガードソ 2").Entries;

            Assert.Equal(new[] { "BS02-003 3", "BS01-005 0", " 0", " 0", "BS01-002 2" },
                entries.Select(entry => string.Join(",", entry.Cards.Select(match => match.Card.FullName)) + " " + entry.Count));
            Assert.Equal(new[] { false, false, true }, new[] { entries[0], entries[1], entries[4] }.Select(entry => entry.Cards[0].IsPartial));
        }

        // Deck pages: a code no card has stays as a pink row with no card; a page that cannot be downloaded
        // gives no rows, and the empty result makes the dialog answer Cancel.
        [Fact]
        public void DeckPageWithUnknownCodeOrMissingPageImportsOnlyKnownCards()
        {
            string www = Workspace.StartStubServer();
            System.IO.File.WriteAllText(System.IO.Path.Combine(www, "deck", "unknown.html"),
                "<li>謎のカード XX99-001（2枚）</li>\n<li>鋼殻獣ガードン BS01-002（1枚）</li>\n", System.Text.Encoding.UTF8);
            ImportForm form = new ImportForm();

            form.ImportText("http://127.0.0.1:8089/deck/unknown.html");
            Assert.Equal(new[] { Color.Pink, Color.White }, ListItems(form, "_BaseList").Select(item => item.BackColor));
            Assert.Equal(new[] { "BS01-002 1" }, Counts(form.Cards));

            form.ImportText("http://127.0.0.1:8089/deck/none.html");
            Assert.Empty(ListItems(form, "_BaseList"));
            Invoke(form, "_AddColumn_Click", null, EventArgs.Empty);
            Assert.Equal(DialogResult.Cancel, form.DialogResult);
            Assert.False(form.AsNewDeck);
        }

        private static string[] Search(string query)
        {
            return new Abilities2.AbilityParser(query).Matches.Select(card => card.FullName).ToArray();
        }

        private static string[] Counts(Deck deck)
        {
            return deck.Where(entry => entry.Quantity.HasValue).Select(entry => entry.Card.FullName + " " + entry.Quantity).ToArray();
        }

        private static string[] VisibleCodes(DataGridView grid)
        {
            return grid.Rows.OfType<RecordRow>().Where(row => row.Visible && row.Card != null).Select(row => row.Card.FullName).ToArray();
        }

        private static ListViewItem[] ListItems(ImportForm form, string name)
        {
            return Field<ListView>(form, name).Items.Cast<ListViewItem>().ToArray();
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Invoke(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }
    }
}
