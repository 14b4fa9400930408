using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using App.Settings;
using Xunit;

// The program's state is static and its forms share one UI thread: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeckBuilder.Tests
{
    /// <summary>
    /// The program reads master/, template/ and user/ under the current directory: each test run gets a
    /// fresh folder with copies of the shipped master/ and template/, set up before anything touches AppPaths.
    /// </summary>
    static class Workspace
    {
        public static readonly string Repository;
        public static readonly string Folder;

        static Workspace()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "master")) || !Directory.Exists(Path.Combine(dir, "src")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            Repository = dir;
            Folder = Path.Combine(Path.GetTempPath(), "deckbuilder-tests-" + Guid.NewGuid().ToString("N"));
            CopyTree(Path.Combine(Repository, "master"), Path.Combine(Folder, "master"));
            CopyTree(Path.Combine(Repository, "template"), Path.Combine(Folder, "template"));
            Directory.SetCurrentDirectory(Folder);
            AppServices.Initialize();
            // Up before any test shows a card: the program tries each image address once a run.
            StartStubServer();
        }

        private static string served;
        private static Process server;

        /// <summary>
        /// Starts stubs/server.py once on 127.0.0.1:8089 (the port url.txt and imageurl.txt name), serving a
        /// copy of stubs/www that a test may change; returns that copy's folder.
        /// </summary>
        public static string StartStubServer()
        {
            if (served != null)
            {
                return served;
            }
            string www = Path.Combine(Folder, "www");
            CopyTree(Path.Combine(Repository, "stubs", "www"), www);
            // sh keeps the server until this process's end closes its standard input.
            ProcessStartInfo info = new ProcessStartInfo("sh", "-c 'python3 \"$0\" 8089 & read x; kill $!' \"" + Path.Combine(Repository, "stubs", "server.py") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.EnvironmentVariables["STUB_ROOT"] = www;
            server = Process.Start(info);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", 8089)) { break; }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            served = www;
            return www;
        }

        private static void CopyTree(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        /// <summary>The card database loaded from the copied master/ (once per run).</summary>
        public static Cards.CardList Cards
        {
            get { return CardRepository.Cards; }
        }

        public static Cards.Card Card(string code)
        {
            return Cards.Items.Find(card => card.FullName == code);
        }
    }
}
