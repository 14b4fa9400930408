/*
 * Loads a master data file for one kind and accepts it only if its version reaches ExpectedVersion
 * and its second line passes CardRepository.TryMatchListNumber. An outdated file triggers one
 * download of that file through AppUpdater, after which it is read again.
 */
using System;
using System.IO;
using App.Settings;
 
namespace Cards {
  /// <summary>
  /// マスターデータを利用
  /// </summary>
  abstract internal class CardDataFile {
    public readonly MasterFileKind Kind;
    private string version;
    private string title;
    private string filePath;
    private int expectedVersion;
    public string Version {
      get { return version; }
      protected set { version = value; }
    }
    public string Title {
      get { return title; }
      protected set { title = value; }
    }
    public string FilePath {
      get { return filePath; }
      private set { filePath = value; }
    }
    public int ExpectedVersion {
      get { return expectedVersion; }
      protected set { expectedVersion = value; }
    }
    /// <summary>
    /// マスターデータを使用。バージョンが足りない場合は更新して再度読み込む
    /// </summary>
    /// <param name="kind">マスターファイルの種類</param>
    public CardDataFile(MasterFileKind kind) {
      Kind = kind;
    }
    /// <summary>
    /// Returns the lines, or null when the file is missing and cannot be fetched, has fewer than
    /// three lines, has a non-numeric version, is still outdated after one update, or fails the
    /// list check.
    /// </summary>
    protected string[] LoadIfCurrent() {
      FilePath = AppPaths.GetMasterFilePath(Kind);
      bool updated = false;
      string[] lines;
      Net.AppUpdater updater = null;
      do {
        if (!File.Exists(this.FilePath) && !CardRepository.UpdateCardData(this.FilePath, true)) {
          break;
        }
        lines = File.ReadAllLines(this.FilePath, AppResources.ShiftJis);
        if (lines.Length < 3) {
          break;
        }
        // The appended space keeps index 1 valid: "ver 12" yields "12", while a line with no space
        // yields an empty version that fails parsing.
        this.Version = (lines[0] + " ").Split(' ')[1];
        int versionNumber;
        if (!int.TryParse(this.Version, out versionNumber)) {
          break;
        }
        if (versionNumber < this.ExpectedVersion) {
          if (updated) {
            break;
          }
          updated = true;
          updater = new Net.AppUpdater();
          // After the update the loop repeats only if Completed is true. If it is false the
          // outdated file is given up on and null is returned.
          updater.UpdateFiles(null, new String[] { this.FilePath });
        }
        else {
          if (CardRepository.TryMatchListNumber(lines[1])) {
            return lines;
          }
          break;
        }
      } while (updater.Completed);
      return null;
    }
  }
}
