/*
 * Downloads a version list page, reads the comma-separated file list inside its File Version
 * comment, and fetches the entries that need updating, writing master files in Shift-JIS into the
 * master folder. EnumerateUpdates is a lazy iterator that yields status text; Update and
 * UpdateFiles clear Completed and drive it to the end, so Completed turns true only when a whole
 * run finishes. Update checks versions or, when forced, fetches missing files, while UpdateFiles
 * limits the run to the named files. A newer program version is only reported through
 * HasNewVersion and NewVersion and is never downloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using App.Settings;
 
namespace Net {
  partial class AppUpdater {
    private bool completed;
    private int updatedCount;
    private bool isRunning;
    private bool hasNewVersion;
    private string newVersion;
    private string statusMessage;
    /// <summary>
    /// Handed to every HttpDownloader created for a data file, so it reports each part's bytes.
    /// </summary>
    private HttpDownloader.ProgressCallback onProgress;
    public bool Completed {
      get { return this.completed; }
      private set { this.completed = value; }
    }
    public int UpdatedCount {
      get { return this.updatedCount; }
      private set { this.updatedCount = value; }
    }
    public bool IsRunning {
      get { return this.isRunning; }
      private set { this.isRunning = value; }
    }
    public bool HasNewVersion {
      get { return this.hasNewVersion; }
      private set { this.hasNewVersion = value; }
    }
    public string NewVersion {
      get { return this.newVersion; }
      private set { this.newVersion = value; }
    }
    public string StatusMessage {
      get { return this.statusMessage; }
      private set { this.statusMessage = value; }
    }
    public HttpDownloader.ProgressCallback Progress {
      get { return this.onProgress; }
      set { this.onProgress = value; }
    }
    /// <summary>
    /// Completed is cleared before each run. Each status text yielded is passed to callback when
    /// one is given.
    /// </summary>
    public void Update(System.Action<string> callback, bool force) {
      this.Completed = false;
      foreach (string text in EnumerateUpdates(force, null)) {
        if (callback != null) {
          callback(text);
        }
      }
    }
    public void UpdateFiles(System.Action<string> callback, params String[] files) {
      this.Completed = false;
      foreach (string text in EnumerateUpdates(false, files)) {
        if (callback != null) {
          callback(text);
        }
      }
    }
    private IEnumerable<string> EnumerateUpdates(bool force, string[] files) {
      yield return "更新開始";
      yield return "ファイルバージョン確認";
      HttpDownloader versionFile = new HttpDownloader(CardRepository.Urls.GetPage(App.Furigana.UrlCatalog.PageKind.VersionList));
      versionFile.Start();
      string input = versionFile.Content ?? string.Empty;
      // The captured list ends at the first hyphen, so entries inside the comment cannot contain
      // '-'. Without the marker, the run yields 更新失敗 and stops with Completed still false.
      Regex regex = new Regex("\\<\\!\\-\\- File Version(?<value>[^\\-]+)\\-\\-\\>", RegexOptions.Multiline);
      Match match = regex.Match(input);
      if (!match.Success) {
        yield return "更新失敗";
        yield break;
      }
      FileEntry[] entries = FileEntry.ParseEntries(match.Groups["value"].Value);
      // Names of all master kinds; entries not in this list get no local path and are never
      // written.
      string[] masterFiles = Array.ConvertAll(AppPaths.AllMasterFileKinds(), AppPaths.GetMasterFileName);
      // Reset once per run, after the list is parsed; it counts the files written.
      this.UpdatedCount = 0;
      foreach (FileEntry entry in entries) {
        string localFile = Array.IndexOf(masterFiles, entry.Name) < 0 ? null : Path.Combine(AppPaths.MasterDirectory, entry.Name);
        bool isProgram = entry.Name == AppResources.AppTitle + ".exe";
        // There are three modes. Force fetches only entries without an existing local file; a
        // files list keeps only entries whose name matches a listed file name; otherwise each
        // entry is checked for a version change or a missing file.
        if (!force) {
          if (files == null) {
            bool needsUpdate = false;
            string displayName = null;
            Cards.CardDataFile record = CardRepository.GetDataSources().Find(file => AppPaths.GetMasterFileName(file.Kind) == entry.Name);
            // Any difference from the loaded version counts, whether newer or older; a missing
            // file then takes over the display name.
            if (record != null && entry.Version != record.Version) {
              needsUpdate = true;
              displayName = record.Title;
            }
            if (localFile != null && !File.Exists(localFile)) {
              needsUpdate = true;
              displayName = entry.Name;
            }
            if (isProgram) {
              Version version = Assembly.GetExecutingAssembly().GetName().Version;
              // Compared as Major.Minor.Build, for example 2.0.0; the program entry is skipped
              // after the check.
              if (entry.Version != string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build)) {
                this.HasNewVersion = true;
                this.NewVersion = entry.Version;
              }
              continue;
            }
            if (!needsUpdate) {
              continue;
            }
            yield return displayName + " 更新中";
          }
          else {
            if (!Array.Exists(files, file => Path.GetFileName(file) == entry.Name)) {
              continue;
            }
            yield return entry.Name + " 更新中";
          }
        }
        else {
          if (localFile != null && File.Exists(localFile)) {
            continue;
          }
          if (!isProgram) {
            yield return entry.Name + " 更新中";
          }
        }
        if (isProgram) {
          continue;
        }
        string dataFiles = CardRepository.Urls.GetPage(App.Furigana.UrlCatalog.PageKind.DataFiles);
        List<HttpDownloader> downloads = new List<HttpDownloader>();
        // A split entry is fetched part by part: kouka.txt with parts 1 to 3 downloads kouka1.txt,
        // kouka2.txt and kouka3.txt from the data-files page and joins them in order.
        if (entry.FirstPart.HasValue && entry.LastPart.HasValue) {
          for (int part = entry.FirstPart.Value; part <= entry.LastPart.Value; ++part) {
            string partName = string.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(entry.Name), part.ToString(), Path.GetExtension(entry.Name));
            downloads.Add(new HttpDownloader(dataFiles + partName) { Progress = this.Progress });
          }
        }
        else {
          downloads.Add(new HttpDownloader(dataFiles + entry.Name) { Progress = this.Progress });
        }
        // No yield occurs inside this try, as C# forbids yield return in a try block that has a
        // catch; any exception here just skips the entry.
        try {
          string text = string.Empty;
          bool failed = false;
          foreach (HttpDownloader download in downloads) {
            download.Start();
            // One failed part abandons the whole entry and leaves the local file untouched.
            if (download.Failed) {
              failed = true;
              break;
            }
            text += download.Content;
          }
          // Entries that are not master files are downloaded but not saved.
          if (!failed && localFile != null) {
            File.WriteAllText(localFile, text, AppResources.ShiftJis);
            this.UpdatedCount = this.UpdatedCount + 1;
          }
        }
        catch {
        }
      }
      yield return "ファイルを更新しました";
      // The text cache is cleared and the settings saved only when at least one file was written.
      if (this.UpdatedCount != 0) {
        AppSettings.Instance.UpdateSerialNumber();
        AppSettings.Instance.ClearTextCache = true;
        AppSettings.Instance.Save();
      }
      // Not reached if enumeration stops early or the version marker is missing.
      this.Completed = true;
    }

    private class FileEntry {
      private string name;
      private string version;
      private int? firstPart;
      private int? lastPart;
      public string Name {
        get { return name; }
        private set { name = value; }
      }
      public string Version {
        get { return version; }
        private set { version = value; }
      }
      public int? FirstPart {
        get { return firstPart; }
        private set { firstPart = value; }
      }
      public int? LastPart {
        get { return lastPart; }
        private set { lastPart = value; }
      }
      /// <summary>
      /// Each line is "name,version[,first,last]". Lines with fewer than 2 fields are skipped, and
      /// first/last are set only when 4 or more fields exist. Non-numeric first/last throw.
      /// </summary>
      public static FileEntry[] ParseEntries(string text) {
        // Example: the line "kouka.txt,5,1,3" gives the name kouka.txt, version 5 and parts 1 to
        // 3.
        string[] lines = text.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        List<FileEntry> list = new List<FileEntry>();
        foreach (string line in lines) {
          string[] fields = line.Split(new char[] { ',' });
          if (2 <= fields.Length) {
            int? firstPart = null;
            int? lastPart = null;
            if (4 <= fields.Length) {
              firstPart = new int?(int.Parse(fields[2]));
              lastPart = new int?(int.Parse(fields[3]));
            }
            list.Add(new FileEntry {
              Name = fields[0],
              Version = fields[1],
              FirstPart = firstPart,
              LastPart = lastPart
            });
          }
        }
        // A fixed program entry with version 2.0.0 is always appended after the parsed lines.
        list.Add(new FileEntry { Name = "BSデッキメーカー.exe", Version = "2.0.0" });
        return list.ToArray();
      }
    }
  }
}
