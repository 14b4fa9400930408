using System;
using System.IO;
using App.Settings;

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
            foreach (string name in new[] { "master", "template" })
            {
                Directory.CreateDirectory(Path.Combine(Folder, name));
                foreach (string file in Directory.GetFiles(Path.Combine(Repository, name)))
                {
                    File.Copy(file, Path.Combine(Folder, name, Path.GetFileName(file)));
                }
            }
            Directory.SetCurrentDirectory(Folder);
            AppServices.Initialize();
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
