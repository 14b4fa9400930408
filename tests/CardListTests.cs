using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Favorites;
using CardBrowser;
using DataGridCells;
using Xunit;

namespace DeckBuilder.Tests
{
    public class CardListTests
    {
        private static readonly string[] Spirits = { "BS01-001", "BS01-002", "BS01-003", "BS02-001", "BS02-004" };

        private readonly AboutDialog.MainForm form;
        private readonly CardList list;
        private readonly DataGridView grid;

        public CardListTests()
        {
            Assert.NotNull(Workspace.Cards);
            form = new AboutDialog.MainForm();
            list = (CardList)Field(form, "_CardList");
            grid = (DataGridView)Field(list, "_List");
        }

        // J2 browse: after すべて every card of master/ is a row, in repository order, with the
        // cells that RecordRow.Bind and each cell's Reset fill.
        [Fact]
        public void EveryShippedCardIsARowWithItsCellsFilled()
        {
            Click("_AllSelect");
            Assert.Equal(Workspace.Cards.Items.Select(card => card.FullName), VisibleCodes());

            Assert.Equal("BS02-004", Text("BS02-004", "_ColumnCode"));
            Assert.Equal("紫 緑", Text("BS02-004", "_ColumnCardColor"));
            Assert.Equal("スピリット", Text("BS02-004", "_ColumnCardType"));
            Assert.Equal("X", Text("BS02-004", "_ColumnRarity"));
            Assert.Equal("Xレア", Cell("BS02-004", "_ColumnRarity").ToolTipText);
            Assert.Equal("死霊・機獣", Text("BS02-004", "_ColumnGenealogy"));
            Assert.Equal("4", Text("BS02-004", "_ColumnCore2"));
            Assert.Equal("8000", Text("BS02-004", "_ColumnBP2"));
            Assert.Equal("6", Text("BS02-004", "_ColumnCost"));
            Assert.Equal("紫2緑2", Text("BS02-004", "_ColumnReduce"));
            Assert.Equal("双影の賢者 (そうえいのけんじゃ)", Text("BS02-004", "_ColumnName"));
            Assert.Equal("", Text("BS02-004", "_ColumnLimit"));
            Assert.Equal("1", Text("BS02-003", "_ColumnLimit"));
            Assert.Equal("未", Text("BS03-001", "_ColumnLimit"));
        }

        // Mended fault: the text of an empty BP, 合体BP or 合体条件 cell (a magic card's) threw
        // instead of being empty.
        [Fact]
        public void EmptyBpAndBraveCellsGiveEmptyText()
        {
            foreach (string column in new[] { "_ColumnBP1", "_ColumnBraveBP", "_ColumnBraveCondition" })
            {
                Assert.Equal("", ((Cells.ICellState)Cell("BS02-003", column)).GetText());
            }
        }

        // J2 sort: a click on the コスト header sorts by cost and then by the reduction total
        // (ColumnOrderFilter), so 赤2 BS01-001 follows the two cost-3 cards with one reduction; a
        // second click reverses the order.
        [Fact]
        public void ClickingTheCostHeaderSortsByCostThenReduction()
        {
            Click("_AllSelect");
            ClickHeader("_ColumnCost");
            string[] ascending = VisibleCodes();
            Assert.Equal(new[] { 2, 2, 2, 3, 3, 3, 4, 4, 5, 6, 7, 8 }, ascending.Select(code => Workspace.Card(code).Cost));
            Assert.Equal("BS01-001", ascending[5]);

            ClickHeader("_ColumnCost");
            string[] descending = VisibleCodes();
            Assert.Equal(new[] { 8, 7, 6, 5, 4, 4, 3, 3, 3, 2, 2, 2 }, descending.Select(code => Workspace.Card(code).Cost));
            Assert.Equal("BS01-001", descending[6]);
        }

        // Mended fault: the 合体条件 and 召喚条件 sorts put two cards without an entry each before
        // the other, so those cards came out in no set order; now they keep theirs.
        [Fact]
        public void CardsWithoutASourceOrSummonConditionKeepTheirOrderWhenSorted()
        {
            Click("_AllSelect");
            string[] codes = VisibleCodes();
            ClickHeader("_ColumnBraveCondition");
            Assert.Equal(codes.Where(code => Workspace.Card(code).Braves.Length == 0).Concat(new[] { "BS01-005", "BS02-002" }), VisibleCodes());
            codes = VisibleCodes();
            ClickHeader("_ColumnUltimateCondition");
            Assert.Equal(codes.Where(code => Workspace.Card(code).SummonCondition == null).Concat(new[] { "BS03-001", "BS02-005" }), VisibleCodes());
        }

        // J2 quick filter buttons and the block icon: the list opens on 最新弾 (BS02, the newest set
        // without unreleased cards); type, colour and 未発売 keep the cards of their rule; a block
        // icon keeps the cards printed in that block and combines with a button.
        [Fact]
        public void FilterButtonsAndTheBlockIconRestrictTheRows()
        {
            Assert.Equal(new[] { "BS02-001", "BS02-002", "BS02-003", "BS02-004", "BS02-005", "BS02-006" }, VisibleCodes());
            Click("_SpiritSelect");
            Assert.Equal(Spirits, VisibleCodes());
            Click("_RedSelect");
            Assert.Equal(new[] { "BS01-001", "BS02-003" }, VisibleCodes());
            Click("_NoRelease");
            Assert.Equal(new[] { "BS03-001" }, VisibleCodes());

            Click("_AllSelect");
            SelectBlock("ブロック1");
            Assert.Equal(new[] { "BS01-001", "BS01-002", "BS01-003", "BS01-004", "BS01-005" }, VisibleCodes());
            SelectBlock("無印");
            Assert.Equal(new[] { "BS01-001", "BS01-005" }, VisibleCodes());
            Click("_RedSelect");
            Assert.Equal(new[] { "BS01-001" }, VisibleCodes());
        }

        // J2 column filter menu and the bottom strip: タイプ → スピリット keeps the spirits and puts a
        // スピリット button under [タイプ] in the strip; a click on that button clears the condition.
        [Fact]
        public void ColumnFilterItemShowsInTheStripAndItsButtonClearsIt()
        {
            Click("_AllSelect");
            ToolStripMenuItem spirit = MenuItem("_ColumnCardType", "スピリット");
            spirit.PerformClick();
            Assert.Equal(Spirits, VisibleCodes());
            ToolStrip strip = Assert.IsAssignableFrom<ToolStrip>(Assert.Single(StripPanel().Controls.Cast<Control>()));
            Assert.Equal(new[] { "[タイプ]", "スピリット" }, strip.Items.Cast<ToolStripItem>().Skip(2).Select(item => item.Text));
            Assert.Equal(strip.PreferredSize.Width, strip.Width);

            strip.Items[3].PerformClick();
            Assert.False(spirit.Checked);
            Assert.Equal(12, VisibleCodes().Length);
            Assert.Empty(StripPanel().Controls);
        }

        // Column filters: checked items of one column are OR-ed, columns are AND-ed, and すべて表示
        // clears only its own column.
        [Fact]
        public void CheckedItemsAreOredWithinAColumnAndAndedAcrossColumns()
        {
            Click("_AllSelect");
            MenuItem("_ColumnCardType", "スピリット").PerformClick();
            MenuItem("_ColumnCardType", "マジック").PerformClick();
            Assert.Equal(new[] { "BS01-001", "BS01-002", "BS01-003", "BS02-001", "BS02-003", "BS02-004", "BS02-006" }, VisibleCodes());
            MenuItem("_ColumnCardColor", "緑").PerformClick();
            Assert.Equal(new[] { "BS01-002", "BS02-004" }, VisibleCodes());
            MenuItem("_ColumnCardType", "すべて表示").PerformClick();
            Assert.Equal(new[] { "BS01-002", "BS01-005", "BS02-004" }, VisibleCodes());
        }

        // The strip belongs to the filter button it was made under: switching to another button
        // suspends its conditions, and coming back brings them back.
        [Fact]
        public void ColumnConditionsFollowTheirFilterButton()
        {
            MenuItem("_ColumnCardType", "スピリット").PerformClick();
            Assert.Equal(new[] { "BS02-001", "BS02-004" }, VisibleCodes());
            Click("_AllSelect");
            Assert.Equal(12, VisibleCodes().Length);
            Click("_NewPack");
            Assert.Equal(new[] { "BS02-001", "BS02-004" }, VisibleCodes());
        }

        // J3 deck columns: 列追加 twice; counts typed into both columns stay in their decks and
        // header totals; BS02-003 (limit 1) turns red above 1; << and >> move the column selector
        // between the columns and GetDeck gives the selected column's deck.
        [Fact]
        public void CountsTypedIntoTwoColumnsStayAndTheSelectorMovesBetweenThem()
        {
            Click("_AllSelect");
            CopyCountColumn first = AddColumn();
            CopyCountColumn second = AddColumn();
            Row("BS01-001").Cells[first.Index].Value = 3;
            Row("BS02-001").Cells[second.Index].Value = 2;
            Row("BS02-003").Cells[second.Index].Value = 1;
            Assert.NotEqual(Color.Red, Row("BS02-003").Cells[second.Index].Style.ForeColor);
            Row("BS02-003").Cells[second.Index].Value = 2;
            Assert.Equal(Color.Red, Row("BS02-003").Cells[second.Index].Style.ForeColor);
            Assert.Equal("1\r\n(3)", first.HeaderText);
            Assert.Equal("2\r\n(4)", second.HeaderText);

            Assert.Equal("2", SelectorText());
            Assert.Equal(2, Count(list.GetDeck(SelectedColumn()), "BS02-003"));
            ClickSelector("_IndexDown");
            Assert.Equal("1", SelectorText());
            Assert.Same(first.CountSource, list.GetDeck(SelectedColumn()));
            Assert.Equal(3, Count(list.GetDeck(SelectedColumn()), "BS01-001"));
            Assert.Equal(3, list.GetDeck(SelectedColumn()).TotalCount());
            ClickSelector("_IndexUp");
            Assert.Equal("2", SelectorText());
            Assert.Equal(4, list.GetDeck(SelectedColumn()).TotalCount());
        }

        // J3 editing keys: Delete clears the selected count; Ctrl+V writes one number into every
        // selected cell, and pastes a table from the top selected cell down over the rows the
        // filter shows, skipping hidden ones; with no cell selected it writes nothing.
        [Fact]
        public void DeleteClearsAndCtrlVPastesIntoTheShownRows()
        {
            Click("_RedSelect");
            CopyCountColumn column = AddColumn();
            DataGridViewCell red = Row("BS01-001").Cells[column.Index];
            DataGridViewCell magic = Row("BS02-003").Cells[column.Index];
            Select(red, magic);
            Clipboard.SetText("3");
            Key(Keys.Control | Keys.V);
            Assert.Equal(3, red.Value);
            Assert.Equal(3, magic.Value);

            Select(magic);
            Key(Keys.Delete);
            Assert.Null(magic.Value);
            Assert.Null(column.CountSource.Find(item => item.Card == Workspace.Card("BS02-003")).Quantity);

            Select(red);
            Clipboard.SetText("1\r\n2\r\n");
            Key(Keys.Control | Keys.V);
            Assert.Equal(1, red.Value);
            Assert.Equal(2, magic.Value);
            Assert.Null(Row("BS01-002").Cells[column.Index].Value);
            Assert.Equal(3, column.CountSource.TotalCount());

            Select();
            Key(Keys.Control | Keys.V);
            Assert.Equal(3, column.CountSource.TotalCount());
        }

        // J3 column menu: 列の複写 adds a column with the same counts; removing a column (behind
        // 列の削除's confirmation box) takes it out of the grid and of the column selector.
        [Fact]
        public void ACopiedColumnKeepsTheCountsAndARemovedOneLeavesTheSelector()
        {
            CopyCountColumn column = AddColumn();
            Row("BS02-001").Cells[column.Index].Value = 2;
            MenuItem(column, "列の複写").PerformClick();
            CopyCountColumn copy = grid.Columns.OfType<CopyCountColumn>().Last();
            Assert.NotSame(column, copy);
            Assert.Equal(2, Row("BS02-001").Cells[copy.Index].Value);
            Assert.Equal(2, Count(copy.CountSource, "BS02-001"));

            typeof(CardList).GetMethod("RemoveColumn", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { column });
            Assert.Same(copy, Assert.Single(grid.Columns.OfType<CopyCountColumn>()));
            Assert.Equal("2", SelectorText());
            Assert.Same(copy.CountSource, list.GetDeck(SelectedColumn()));
        }

        // Mended faults: removing the selected first column left the status tabs on the removed
        // deck, and a number the selector does not hold removed its first column.
        [Fact]
        public void RemovingTheSelectedFirstColumnShowsTheNextDeck()
        {
            CopyCountColumn first = AddColumn();
            CopyCountColumn second = AddColumn();
            ClickSelector("_IndexDown");
            Invoke(list, "RemoveColumn", first);
            Assert.Equal("2", SelectorText());
            Assert.Same(second.CountSource, Field(Field(form, "_MainTab"), "deck"));

            ((ColumnSelector)Field(form, "_ColumnSelector")).RemoveColumn(-1);
            Assert.Equal("2", SelectorText());
        }

        // J3 owned-count and favourite columns: a ticked お気に入り box is a favourite that the お気に入り
        // button shows; a deck column's 保有数へ加算 / 保有数から減算 add its counts to the owned counts,
        // shown in 保有数, and take them off again (none left: no count).
        [Fact]
        public void OwnedAndFavouriteColumnsAndAddingADeckToTheOwnedCounts()
        {
            DeckCard owned = CardInventory.Instance.OwnedCards.Find(item => item.Card == Workspace.Card("BS01-002"));
            DeckCard favourite = FavoritesSaver.Instance.Store.Find(item => item.Card == Workspace.Card("BS01-003"));
            DataGridViewColumn ownedColumn = (DataGridViewColumn)Field(list, "ownedColumn");
            DataGridViewColumn favoriteColumn = (DataGridViewColumn)Field(list, "favoriteColumn");
            try
            {
                Click("_AllSelect");
                Row("BS01-003").Cells[favoriteColumn.Index].Value = true;
                Assert.Equal(1, favourite.Quantity);
                Click("_FavoritesSelect");
                Assert.Equal(new[] { "BS01-003" }, VisibleCodes());

                Click("_AllSelect");
                CopyCountColumn column = AddColumn();
                Row("BS01-002").Cells[column.Index].Value = 3;
                MenuItem(column, "保有数へ加算").PerformClick();
                Assert.Equal(3, owned.Quantity);
                Assert.Equal(3, Row("BS01-002").Cells[ownedColumn.Index].Value);
                MenuItem(column, "保有数から減算").PerformClick();
                Assert.Null(owned.Quantity);
            }
            finally
            {
                owned.Quantity = null;
                favourite.Quantity = null;
            }
        }

        // Mended fault: the rarity cell held the label (コモン) instead of the short name, which is
        // empty for the default rarity C, so レアリティ → "C (コモン)以外" kept every card.
        [Fact]
        public void NonCommonRarityItemLeavesTheCommonsOut()
        {
            Click("_AllSelect");
            MenuItem("_ColumnRarity", "C (コモン)以外").PerformClick();
            Assert.Equal(new[] { "BS01-002", "BS01-004", "BS02-001", "BS02-002", "BS02-003", "BS02-004", "BS02-005", "BS03-001" }, VisibleCodes());
        }

        // Mended fault: the name column's per-row item, once checked, left the menu opened on
        // another row but kept filtering; it now stays there to be unchecked.
        [Fact]
        public void ACheckedRowItemStaysInTheMenuOpenedOnAnotherRow()
        {
            Click("_AllSelect");
            ToolStripMenuItem related = RowMenuItem("BS01-003", "効果に [紫影の亡者] を含むカード");
            related.PerformClick();
            Assert.Equal(new[] { "BS02-004" }, VisibleCodes());
            Assert.Same(related, RowMenuItem("BS02-004", "効果に [紫影の亡者] を含むカード"));
            related.PerformClick();
            Assert.Equal(12, VisibleCodes().Length);
        }

        private static object Field(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        private static void Invoke(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        private void Click(string button)
        {
            ((ToolStripButton)Field(list, button)).PerformClick();
        }

        private void SelectBlock(string name)
        {
            ToolStripComboBox combo = (ToolStripComboBox)Field(list, "_BlockIconSelect");
            combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(item => item.ToString() == name);
        }

        private void ClickHeader(string column)
        {
            int index = ((DataGridViewColumn)Field(list, column)).Index;
            MouseEventArgs mouse = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            Invoke(grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(index, -1, 0, 0, mouse));
        }

        private void Key(Keys keys)
        {
            Invoke(grid, "OnKeyDown", new KeyEventArgs(keys));
        }

        private void Select(params DataGridViewCell[] cells)
        {
            grid.ClearSelection();
            foreach (DataGridViewCell cell in cells)
            {
                cell.Selected = true;
            }
        }

        private ToolStripMenuItem MenuItem(string column, string text)
        {
            return MenuItem((DataGridViewColumn)Field(list, column), text);
        }

        /// <summary>
        /// The item of the menu that a right press on the column's header hands the grid, built as
        /// when the menu opens.
        /// </summary>
        private static ToolStripMenuItem MenuItem(DataGridViewColumn column, string text)
        {
            DataGridView grid = column.DataGridView;
            Rectangle header = grid.GetCellDisplayRectangle(column.Index, -1, false);
            Invoke(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, header.X + 2, header.Y + 2, 0));
            ContextMenuStrip menu = grid.ContextMenuStrip;
            Invoke(menu, "OnOpening", new CancelEventArgs());
            return Find(menu.Items, text);
        }

        /// <summary>The column's menu as it opens with the mouse over the card's 名前 cell.</summary>
        private ToolStripMenuItem RowMenuItem(string code, string text)
        {
            DataGridViewCell cell = Cell(code, "_ColumnName");
            Rectangle bounds = grid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, false);
            Cursor.Position = grid.PointToScreen(new Point(bounds.X + 2, bounds.Y + 2));
            Invoke(cell.OwningColumn.ContextMenuStrip, "OnOpening", new CancelEventArgs());
            return Find(cell.OwningColumn.ContextMenuStrip.Items, text);
        }

        private static ToolStripMenuItem Find(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                ToolStripMenuItem found = item.Text == text ? item : Find(item.DropDownItems, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private ToolStripPanel StripPanel()
        {
            return ((ToolStripContainer)Field(list, "_ToolStripContainer")).BottomToolStripPanel;
        }

        private CopyCountColumn AddColumn()
        {
            Invoke(form, "_AddNewColumn_Click", this, EventArgs.Empty);
            return grid.Columns.OfType<CopyCountColumn>().Last();
        }

        /// <summary>Raises the button's Click (PerformClick needs a shown form).</summary>
        private void ClickSelector(string button)
        {
            Invoke(Field(Field(form, "_ColumnSelector"), button), "OnClick", EventArgs.Empty);
        }

        private string SelectorText()
        {
            return ((TextBox)Field(Field(form, "_ColumnSelector"), "_ColumnNumber")).Text;
        }

        private int SelectedColumn()
        {
            return ((ColumnSelector)Field(form, "_ColumnSelector")).GetSelectedColumnNumber().Value;
        }

        private static int? Count(Deck deck, string code)
        {
            return deck.Find(item => item.Card == Workspace.Card(code)).Quantity;
        }

        private DataGridViewRow Row(string code)
        {
            return grid.Rows.OfType<RecordRow>().First(row => row.Card != null && row.Card.FullName == code);
        }

        private DataGridViewCell Cell(string code, string column)
        {
            return Row(code).Cells[((DataGridViewColumn)Field(list, column)).Index];
        }

        private string Text(string code, string column)
        {
            return Convert.ToString(Cell(code, column).Value);
        }

        private string[] VisibleCodes()
        {
            return grid.Rows.OfType<RecordRow>().Where(row => row.Visible && row.Card != null).Select(row => row.Card.FullName).ToArray();
        }
    }
}
