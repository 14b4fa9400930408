using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using App.Settings;
using CardBrowser;
using Net;
using Xunit;

namespace DeckBuilder.Tests
{
    // The updates write into master/: each one runs in a fresh program (StartTests.InFreshProgram) with its
    // own copy of master/ in its user folder, so the workspace keeps the shipped cards.
    public class UpdateTests
    {
        // J12: the バージョン情報 tab lists the 16 master files, each with the version of its first line, and
        // links to the home page url.txt names.
        [Fact]
        public void VersionTabListsEachMasterFileWithItsVersionAndLinksTheHomePage()
        {
            Assert.NotNull(Workspace.Cards);
            CardUpdatePanel panel = new CardUpdatePanel();
            panel.ShowFileVersions();

            string[] lines = StartTests.Field<ListBox>(panel, "fileVersionList").Items.Cast<string>().ToArray();
            Assert.Equal(16, lines.Length);
            Assert.Equal("カード一覧　　　　　\tversion 2024070101\t[" + Path.Combine(AppPaths.MasterDirectory, "cardlist.txt") + "]", lines[0]);
            Assert.Contains("読み仮名　　　　　　\tversion 2024060101\t[" + Path.Combine(AppPaths.MasterDirectory, "yomi.txt") + "]", lines);
            Assert.Equal(Directory.GetFiles(AppPaths.MasterDirectory).Select(Path.GetFileName).OrderBy(name => name),
                lines.Select(line => Path.GetFileName(line.Substring(line.IndexOf('[') + 1).TrimEnd(']'))).OrderBy(name => name));
            Assert.Equal("http://127.0.0.1:8089/", StartTests.Field<LinkLabel>(panel, "webPageLink").Text);
        }

        // J12: カード情報更新 (AppUpdater as the tab's handler calls it) reads the version list from the
        // stand-in server, downloads only rarity.txt, whose version was raised there, reports its progress and
        // status on the tab and finds the newer program version the list names.
        [Fact]
        public void UpdateDownloadsTheRaisedFileAndFindsTheNewProgramVersion()
        {
            string www = Workspace.StartStubServer();
            string rarity = Path.Combine(www, "master", "rarity.txt");
            byte[] shipped = File.ReadAllBytes(rarity);
            string program = Path.Combine(www, "program.txt");
            try
            {
                File.WriteAllText(rarity, File.ReadAllText(rarity, AppResources.ShiftJis).Replace("レアリティ 2024050101", "レアリティ 2024080101"), AppResources.ShiftJis);
                File.WriteAllText(program, AppResources.AppTitle + ".exe 2.1.0");
                StartTests.InFreshProgram(() =>
                {
                    string master = OwnMaster();
                    Assert.NotNull(CardRepository.Cards);
                    CardUpdatePanel panel = new CardUpdatePanel();
                    List<string> messages = new List<string>();
                    AppUpdater updater = new AppUpdater();
                    updater.Progress = (HttpDownloader.ProgressCallback)Delegate.CreateDelegate(typeof(HttpDownloader.ProgressCallback), panel, "OnProgress");
                    Action<string> show = (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), panel, "ShowMessage");
                    updater.Update(message => { messages.Add(message); show(message); }, false);

                    Assert.Equal(new[] { "更新開始", "ファイルバージョン確認", "レアリティ 更新中", "ファイルを更新しました" }, messages);
                    Assert.Equal("ファイルを更新しました", StartTests.Field<Label>(panel, "updateMessageLabel").Text);
                    Assert.True(updater.Completed);
                    Assert.Equal(1, updater.UpdatedCount);
                    Assert.Equal("レアリティ 2024080101", File.ReadAllLines(Path.Combine(master, "rarity.txt"), AppResources.ShiftJis)[0]);
                    Assert.Equal((int)new FileInfo(Path.Combine(master, "rarity.txt")).Length, StartTests.Field<ProgressBar>(panel, "progressBar").Maximum);
                    Assert.True(updater.HasNewVersion);
                    Assert.Equal("2.1.0", updater.NewVersion);
                }, null, null);
            }
            finally
            {
                File.WriteAllBytes(rarity, shipped);
                File.Delete(program);
            }
        }

        // J12: a master file missing at start (kouka.txt) is downloaded from the stand-in server by
        // CardRepository.UpdateCardData (as after the confirm, once url.txt is read, the first file the start
        // reads), and the card database then loads with it.
        [Fact]
        public void MissingMasterFileIsDownloadedAndTheCardsLoad()
        {
            StartTests.InFreshProgram(() =>
            {
                string master = OwnMaster();
                File.Delete(Path.Combine(master, "kouka.txt"));
                Assert.True(CardRepository.Urls.Load());

                Assert.True(CardRepository.UpdateCardData(AppPaths.GetMasterFilePath(MasterFileKind.Variant1), false));
                Assert.Equal(12, CardRepository.Cards.Items.Count);
                Cards.Card card = CardRepository.Cards.Items.Find(item => item.FullName == "BS01-001");
                Assert.Contains("強襲", card.Skills.Select(skill => skill.Base.Entry.Query));
                // The served kouka.txt is the shipped one.
                Assert.Equal(File.ReadAllBytes(Path.Combine(Directory.GetCurrentDirectory(), "master", "kouka.txt")), File.ReadAllBytes(Path.Combine(master, "kouka.txt")));
            }, null, null);
        }

        // A master file older than its table's lowest version (brave.txt) is fetched by name, from its full
        // path, when the cards load, and read again.
        [Fact]
        public void OutdatedMasterFileIsRefreshedWhenTheCardsLoad()
        {
            StartTests.InFreshProgram(() =>
            {
                string brave = Path.Combine(OwnMaster(), "brave.txt");
                File.WriteAllText(brave, File.ReadAllText(brave, AppResources.ShiftJis).Replace("ブレイヴ情報 2024050101", "ブレイヴ情報 2011010101"), AppResources.ShiftJis);

                Assert.Equal(12, CardRepository.Cards.Items.Count);
                Assert.Equal("2024050101", CardRepository.Braves.Version);
                Assert.Equal("ブレイヴ情報 2024050101", File.ReadAllLines(brave, AppResources.ShiftJis)[0]);
            }, null, null);
        }

        // An unreachable version list ends the update with 更新失敗 and Completed off (the tab then shows no
        // result dialog) and writes nothing.
        [Fact]
        public void UnreachableVersionListEndsTheUpdateWithFailure()
        {
            StartTests.InFreshProgram(() =>
            {
                string url = Path.Combine(OwnMaster(), "url.txt");
                File.WriteAllText(url, File.ReadAllText(url, AppResources.ShiftJis).Replace("127.0.0.1:8089/version.html", "127.0.0.1:1/version.html"), AppResources.ShiftJis);
                Assert.NotNull(CardRepository.Cards);
                CardUpdatePanel panel = new CardUpdatePanel();
                AppUpdater updater = new AppUpdater();

                updater.Update((Action<string>)Delegate.CreateDelegate(typeof(Action<string>), panel, "ShowMessage"), false);
                Assert.False(updater.Completed);
                Assert.Equal(0, updater.UpdatedCount);
                Assert.Equal("更新失敗", StartTests.Field<Label>(panel, "updateMessageLabel").Text);
                Assert.False(File.Exists(Path.Combine(AppPaths.UserDirectory, "settings.xml")));
            }, null, null);
        }

        // HttpDownloader: an answer without a length is read to its end and reports no progress (the
        // progress window takes no negative total); a gzip answer that does not decompress ends as failed.
        [Fact]
        public void DownloadsWithoutLengthOrWithBadGzipEnd()
        {
            HttpDownloader plain = new HttpDownloader(Serve("Content-Type: text/plain\r\n\r\nversion 1"));
            plain.Progress = new AboutDialog.UpdateForm().SetProgress;
            plain.Start();
            Assert.Equal("version 1", plain.Content);

            HttpDownloader gzip = new HttpDownloader(Serve("Content-Encoding: gzip\r\n\r\nhello"));
            System.Threading.Thread thread = new System.Threading.Thread(gzip.Start) { IsBackground = true };
            thread.Start();
            Assert.True(thread.Join(10000), "HttpDownloader still waits");
            Assert.True(gzip.Failed);
        }

        // Answers one request on a free port of 127.0.0.1 with the given headers and body, then closes.
        private static string Serve(string answer)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            listener.BeginAcceptTcpClient(result =>
            {
                using (TcpClient client = listener.EndAcceptTcpClient(result))
                {
                    StreamReader request = new StreamReader(client.GetStream());
                    while (request.ReadLine().Length != 0) { }
                    byte[] bytes = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n" + answer);
                    client.GetStream().Write(bytes, 0, bytes.Length);
                    // The end of the answer comes later, so it is read on another thread.
                    System.Threading.Thread.Sleep(300);
                }
                listener.Stop();
            }, null);
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        }

        /// <summary>
        /// In a fresh program: copies the workspace's master/ into the user folder, makes it the master
        /// folder and starts the services; returns the copy's folder.
        /// </summary>
        internal static string OwnMaster()
        {
            string master = Path.Combine(AppPaths.UserDirectory, "master");
            Directory.CreateDirectory(master);
            foreach (string file in Directory.GetFiles(Path.Combine(Directory.GetCurrentDirectory(), "master")))
            {
                File.Copy(file, Path.Combine(master, Path.GetFileName(file)));
            }
            AppPaths.MasterDirectory = master;
            AppServices.Initialize();
            return master;
        }
    }
}
