/*
 * Starts the program twice through StartTests.InFreshProgram and checks that settings outlive a
 * restart. The first start changes the column and kana settings through SettingsForm's OK handler,
 * moves and resizes the main window, closes it, then copies the written user/settings.xml into the
 * working directory. The second start copies that file back before AppServices.Initialize, then
 * checks that the hidden column, kana grade, bounds and splitter position were restored.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AboutDialog;
using App.Settings;
using CardBrowser;
using Xunit;

namespace DeckBuilder.Tests
{
    // Two starts of the program (StartTests.InFreshProgram), the second with the user/settings.xml the
    // first one wrote.
    public class SettingsTests
    {
        // J13: 設定's OK hides the unchecked レアリティ column in the open card list, narrows the kana to
        // grade 4 (召喚 is a grade 3 word, 破壊 grade 4) and saves both to user/settings.xml, as the main
        // window saves its bounds and splitter when it closes; the next start restores them all.
        [Fact]
        public void SettingsAndWindowLayoutAreAppliedSavedAndRestoredAtTheNextStart()
        {
            StartTests.InFreshProgram(() =>
            {
                AppServices.Initialize();
                MainForm window = new MainForm();
                DataGridViewColumn rarity = RarityColumn(window);
                Assert.True(rarity.Visible);
                // The kana annotation of 召喚時 is the probe for the grade setting: present now,
                // empty after OK.
                Assert.NotEmpty(CardRepository.Readings.Annotate("召喚時", false));

                SettingsForm form = new SettingsForm();
                CheckedListBox columns = StartTests.Field<CheckedListBox>(form, "_ColumnHeaderSetting");
                // The item is found by its ToString text; if no item reads レアリティ, IndexOf returns
                // -1 and SetItemChecked throws.
                columns.SetItemChecked(columns.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf("レアリティ"), false);
                StartTests.Field<ComboBox>(form, "_KanaGakunenCombobox").SelectedIndex = 4;
                // Calls the private OK handler directly, with a null sender, instead of clicking a
                // button.
                typeof(SettingsForm).GetMethod("OnOkClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

                Assert.False(rarity.Visible);
                Assert.Empty(CardRepository.Readings.Annotate("召喚時", false));
                Assert.NotEmpty(CardRepository.Readings.Annotate("破壊", false));

                window.Show();
                window.Bounds = new Rectangle(40, 30, 900, 600);
                StartTests.Field<Splitter>(window, "_Splitter1").SplitPosition = 150;
                window.Close();
                // Overwrite is allowed so a file left by an earlier run does not fail the copy;
                // the file lives outside the user directory so the second start can reach it.
                File.Copy(Path.Combine(AppPaths.UserDirectory, "settings.xml"), SavedSettings, true);
            }, null, null);

            StartTests.InFreshProgram(() =>
            {
                // No overwrite flag here, so this throws if the fresh start already has a
                // settings.xml.
                File.Copy(SavedSettings, Path.Combine(AppPaths.UserDirectory, "settings.xml"));
                AppServices.Initialize();

                MainForm window = new MainForm();
                window.Show();
                Assert.False(RarityColumn(window).Visible);
                Assert.Empty(CardRepository.Readings.Annotate("召喚時", false));
                Assert.Equal("小学４年生", StartTests.Field<ComboBox>(new SettingsForm(), "_KanaGakunenCombobox").Text);
                Assert.Equal(new Rectangle(40, 30, 900, 600), window.Bounds);
                Assert.Equal(150, StartTests.Field<Splitter>(window, "_Splitter1").SplitPosition);
            }, null, null);
        }

        private static string SavedSettings
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "settings-" + typeof(SettingsTests).Name + ".xml"); }
        }

        private static DataGridViewColumn RarityColumn(MainForm window)
        {
            CardList list = StartTests.Field<CardList>(window, "_CardList");
            // Single throws unless exactly one column has this header.
            return StartTests.Field<DataGridView>(list, "_List").Columns.Cast<DataGridViewColumn>().Single(column => column.HeaderText == "レアリティ");
        }
    }
}
