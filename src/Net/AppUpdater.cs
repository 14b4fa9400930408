using System;
using System.Collections.Generic;
using x = App.Settings;
 
namespace Net {
  partial class AppUpdater {
    private bool needsRetry;
    private int itemCount;
    private bool isRunning;
    private string statusMessage;
    private HttpDownloader.ProgressCallback onProgress;
    public bool NeedsRetry {
      get { return this.needsRetry; }
      private set { this.needsRetry = value; }
    }
    public int ItemCount {
      get { return this.itemCount; }
      private set { this.itemCount = value; }
    }
    public bool IsRunning {
      get { return this.isRunning; }
      private set { this.isRunning = value; }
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
    /// NeedsRetry is cleared before each run. Each status text yielded is passed to callback when
    /// one is given.
    /// </summary>
    public void Update(System.Action<string> callback, bool force) {
      this.NeedsRetry = false;
      foreach (string text in EnumerateUpdates(force, null)) {
        if (callback != null) {
          callback(text);
        }
      }
    }
    public void UpdateFiles(System.Action<string> callback, params String[] files) {
      this.NeedsRetry = false;
      foreach (string text in EnumerateUpdates(false, files)) {
        if (callback != null) {
          callback(text);
        }
      }
    }

    private class FileEntry {
      private string name;
      private string version;
      private int? minValue;
      private int? maxValue;
      public string Name {
        get { return name; }
        private set { name = value; }
      }
      public string Version {
        get { return version; }
        private set { version = value; }
      }
      public int? MinValue {
        get { return minValue; }
        private set { minValue = value; }
      }
      public int? MaxValue {
        get { return maxValue; }
        private set { maxValue = value; }
      }
      /// <summary>
      /// Each line is "name,version[,min,max]". Lines with fewer than 2 fields are skipped, and
      /// min/max are set only when 4 or more fields exist. Non-numeric min/max throw.
      /// </summary>
      public static FileEntry[] ParseEntries(string text) {
        string[] strArray = text.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        List<FileEntry> list = new List<FileEntry>();
        foreach (string line in strArray) {
          string[] strArray2 = line.Split(new char[] { ',' });
          if (2 <= strArray2.Length) {
            int? nullable = null;
            int? nullable2 = null;
            if (4 <= strArray2.Length) {
              nullable = new int?(int.Parse(strArray2[2]));
              nullable2 = new int?(int.Parse(strArray2[3]));
            }
            list.Add(new FileEntry {
              Name = strArray2[0],
              Version = strArray2[1],
              MinValue = nullable,
              MaxValue = nullable2
            });
          }
        }
        // An entry for the program itself is always appended, after any server entries.
        list.Add(new FileEntry { Name = "BSデッキメーカー.exe", Version = "2.0.0" });
        return list.ToArray();
      }
    }
  }
}
