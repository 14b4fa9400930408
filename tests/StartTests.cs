using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AboutDialog;
using App.Settings;
using CardBrowser;
using Xunit;

namespace DeckBuilder.Tests
{
    public class StartTests
    {
        // J1: Program.Main opens the main window with the shipped cards in its card list; closing that
        // last window ends the message loop and Main.
        [Fact]
        public void StartListsShippedCardsAndEndsWhenLastWindowCloses()
        {
            InFreshProgram(() =>
            {
                MethodInfo main = typeof(AppServices).Assembly.GetType("App.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                Thread program = new Thread(() => main.Invoke(null, null));
                program.SetApartmentState(ApartmentState.STA);
                program.Start();
                MainForm window = null;
                for (int i = 0; window == null && i < 300; i++)
                {
                    Thread.Sleep(100);
                    window = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                }
                string[] listed = null;
                window.Invoke(new Action(() =>
                {
                    listed = Rows(window).Select(row => row.Card.FullName).ToArray();
                    window.Close();
                }));
                Assert.True(program.Join(30000), "Program.Main still runs after its last window closed");
                Assert.Equal(12, listed.Length);
                Assert.Equal("BS01-001", listed[0]);
                Assert.Contains("BS03-001", listed);
            }, null, null);
        }

        /// <summary>
        /// Runs body in a new AppDomain, where the program's statics (settings, card database, owned cards,
        /// favourites, window count) start afresh, with the user folder (as /user= sets it) a new folder
        /// holding the given reserve.txt and favorites.txt (null: no file).
        /// </summary>
        internal static void InFreshProgram(CrossAppDomainDelegate body, string reserve, string favorites)
        {
            string user = Path.Combine(Workspace.Folder, "user-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(user);
            if (reserve != null)
            {
                File.WriteAllText(Path.Combine(user, "reserve.txt"), reserve, AppResources.ShiftJis);
            }
            if (favorites != null)
            {
                File.WriteAllText(Path.Combine(user, "favorites.txt"), favorites, AppResources.ShiftJis);
            }
            AppDomain domain = AppDomain.CreateDomain("program", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("user", user);
                domain.SetData("body", body);
                domain.DoCallBack(RunBody);
                // xunit's assertion exceptions cannot cross the domain boundary, so their text comes back.
                string failure = (string)domain.GetData("failure");
                if (failure != null)
                {
                    throw new Xunit.Sdk.XunitException(failure);
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void RunBody()
        {
            AppPaths.UserDirectory = (string)AppDomain.CurrentDomain.GetData("user");
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("body"))();
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("failure", e.ToString());
            }
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        internal static RecordRow[] Rows(MainForm window)
        {
            CardList list = Field<CardList>(window, "_CardList");
            return Field<DataGridView>(list, "_List").Rows.OfType<RecordRow>().Where(row => row.Card != null).ToArray();
        }
    }
}
