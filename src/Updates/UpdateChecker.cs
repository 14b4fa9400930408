/*
 * Runs the update process as a hand-written iterator that reports a status message at each step.
 * GetEnumerator hands out an enumerator carrying the updater, the mode and the file-name filter.
 * Each MoveNext advances RunSteps by one step and exposes the yielded message as Current. RunSteps
 * downloads the version list, decides for each listed file whether to fetch it, downloads and
 * joins its parts, and writes the text into the cache or data folder while counting successes.
 * Disposing stops the inner steps and marks the enumerator finished.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.Diagnostics;
using b;
using d;
using f;

namespace Updates
{
  partial class UpdateChecker
  {
    private sealed partial class UpdateEnumerator : IEnumerable<object>, IEnumerable, IEnumerator<object>, IEnumerator, IDisposable
    {
      /// <summary>
      /// The inner iterator is created on the first MoveNext. Null means the steps have not
      /// started.
      /// </summary>
      private IEnumerator<object> steps;

      [DebuggerHidden]
      IEnumerator<object> IEnumerable<object>.GetEnumerator()
      {
        UpdateChecker.UpdateEnumerator enumerator;
        // State -2 marks an enumerable that has not been enumerated yet. The first GetEnumerator
        // on the creating thread reuses this object, and every other call gets a fresh one, so
        // parallel enumerations do not share state.
        if (Thread.CurrentThread.ManagedThreadId == this.ownerThreadId && this.state == -2)
        {
          this.state = 0;
          enumerator = this;
        }
        else
          enumerator = new UpdateChecker.UpdateEnumerator(0);
        // Copies the stored arguments into working fields, so each enumeration starts from the
        // same inputs.
        enumerator.updater = this.updater;
        enumerator.isUpdateMode = this.isUpdateModeArgument;
        enumerator.fileNames = this.fileNamesArgument;
        return enumerator;
      }

      [DebuggerHidden]
      IEnumerator IEnumerable.GetEnumerator()
      {
        return ((IEnumerable<object>) this).GetEnumerator();
      }

      bool IEnumerator.MoveNext()
      {
        try
        {
          if (this.steps == null)
          {
            // Only state 0 may start the steps. Once the steps end or Finish runs, state is -1.
            if (this.state != 0)
              return false;
            this.state = 1;
            this.steps = this.RunSteps();
          }
          if (!this.steps.MoveNext())
          {
            this.state = -1;
            return false;
          }
          this.statusMessage = this.steps.Current;
          return true;
        }
        catch
        {
          ((IDisposable) this).Dispose();
          throw;
        }
      }

      private IEnumerator<object> RunSteps()
      {
        yield return "更新開始";
        yield return "ファイルバージョン確認";
        RemoteFile versionFile = new RemoteFile(AppData.Server.GetUrl(fv.ServerPath.VersionList));
        versionFile.Download();
        string input = versionFile.Text;
        // Finds the version block inside an HTML comment in the downloaded text. The captured
        // value runs up to the first hyphen and cannot contain one.
        Regex regex = new Regex("\\<\\!\\-\\- File Version(?<value>[^\\-]+)\\-\\-\\>", RegexOptions.Multiline);
        Match match = regex.Match(input);
        if (!match.Success)
        {
          // Without that comment the run yields a failure message and stops. No files are checked
          // or written.
          yield return "更新失敗";
          yield break;
        }
        var infos = UpdateChecker.VersionParser.Parse(match.Groups["value"].Value);
        this.updater.UpdatedCount = 0;
        // One entry object is reused with only its Info replaced, so the Matches delegates passed
        // to Find always test the current item.
        UpdateChecker.UpdateEntry entry = new UpdateChecker.UpdateEntry();
        for (int index = 0; index < infos.Length; ++index)
        {
          entry.Info = infos[index];
          // In check mode with no file-name filter, an item is fetched when its card record shows
          // a different version or its data file is missing. With a filter, only items whose names
          // pass it are fetched.
          if (!this.isUpdateMode)
          {
            if (this.fileNames == null)
            {
              bool needsUpdate = false;
              string displayName = null;
              CardRecord record = AppData.GetCardRecords().Find(entry.Matches);
              if (record != null && entry.Info.Version != record.Version)
              {
                needsUpdate = true;
                displayName = record.Name;
              }
              string dataFile = AppData.GetDataFiles().Find(entry.Matches);
              if (dataFile != null && !File.Exists(dataFile))
              {
                needsUpdate = true;
                displayName = entry.Info.FileName;
              }
              if (entry.Info.FileName == Assembly.GetExecutingAssembly().GetName().Name + ".exe")
              {
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                if (entry.Info.Version != string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build))
                {
                  this.updater.HasNewVersion = true;
                  this.updater.NewVersion = entry.Info.Version;
                }
                continue;
              }
              if (!needsUpdate)
                continue;
              yield return displayName + " 更新中";
            }
            else
            {
              if (!Array.Exists(this.fileNames, entry.MatchesName))
                continue;
              yield return entry.Info.FileName + " 更新中";
            }
          }
          else
          {
            // In update mode, items whose local data file already exists are skipped. Files ending
            // in .exe get no status message and are skipped just below.
            string localFile = AppData.GetDataFiles().Find(entry.MatchesFile);
            if (localFile != null && File.Exists(localFile))
              continue;
            if (!entry.Info.FileName.EndsWith(".exe"))
              yield return entry.Info.FileName + " 更新中";
          }
          if (entry.Info.FileName == Assembly.GetExecutingAssembly().GetName().Name + ".exe")
            continue;
          List<RemoteFile> files = new List<RemoteFile>();
          // Split files are fetched as numbered parts. Parts 1 to 3 of "cards.txt" become
          // cards1.txt, cards2.txt and cards3.txt, joined in that order.
          if (entry.Info.FirstPart.HasValue && entry.Info.LastPart.HasValue)
          {
            for (int part = entry.Info.FirstPart.Value; part <= entry.Info.LastPart.Value; ++part)
            {
              string partName = string.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(entry.Info.FileName), part.ToString(), Path.GetExtension(entry.Info.FileName));
              Uri uri = new Uri(AppData.Server.GetUrl(fv.ServerPath.DataFiles) + partName);
              files.Add(new RemoteFile(uri)
              {
                Options = this.updater.DownloadOptions
              });
            }
          }
          else
          {
            Uri uri = new Uri(AppData.Server.GetUrl(fv.ServerPath.DataFiles) + entry.Info.FileName);
            files.Add(new RemoteFile(uri)
            {
              Options = this.updater.DownloadOptions
            });
          }
          // Any exception while downloading or writing one item is swallowed, so the remaining
          // items still run.
          try
          {
            string text = string.Empty;
            bool failed = false;
            foreach (RemoteFile file in files)
            {
              file.Download();
              // One failed part abandons the whole item, so a partial text is never written.
              if (file.HasError)
              {
                failed = file.HasError;
                break;
              }
              text += file.Text;
            }
            if (!failed)
            {
              string targetPath = null;
              // The cache folder wins when an item is listed for both folders. Items in neither
              // list are downloaded but neither written nor counted.
              if (targetPath == null && Array.Exists(AppPaths.GetCacheFolderSources(), entry.Matches))
                targetPath = Path.Combine(AppPaths.CacheFolder, entry.Info.FileName);
              if (targetPath == null && Array.Exists(AppPaths.GetDataFolderSources(), entry.Matches))
                targetPath = Path.Combine(AppPaths.DataFolder, entry.Info.FileName);
              if (targetPath != null)
              {
                File.WriteAllText(targetPath, text, FileEncoding.Default);
                this.updater.UpdatedCount = this.updater.UpdatedCount + 1;
              }
            }
          }
          catch
          {
          }
        }
        // Sets the finished state before the last message. The session work below still runs on
        // the MoveNext that follows it.
        this.Finish();
        yield return "ファイルを更新しました";
        // The session cache is cleared and saved only when at least one file was written.
        if (this.updater.UpdatedCount != 0)
        {
          Session.Current.ClearCache();
          Session.Current.NeedsRefresh = true;
          Session.Current.Save();
        }
        this.updater.IsFinished = true;
      }

      object IEnumerator<object>.Current
      {
        [DebuggerHidden]
        get
        {
          return this.statusMessage;
        }
      }

      [DebuggerHidden]
      void IEnumerator.Reset()
      {
        // Reset is unsupported. A fresh enumeration must come from GetEnumerator.
        throw new NotSupportedException();
      }

      void IDisposable.Dispose()
      {
        // Disposing before the first MoveNext leaves the state unchanged.
        if (this.steps == null)
          return;
        this.steps.Dispose();
        this.Finish();
      }

      object IEnumerator.Current
      {
        [DebuggerHidden]
        get
        {
          return this.statusMessage;
        }
      }

      [DebuggerHidden]
      public UpdateEnumerator(int state)
      {
        this.state = state;
        // Records the creating thread, so GetEnumerator can reuse this instance only on that
        // thread.
        this.ownerThreadId = Thread.CurrentThread.ManagedThreadId;
      }

      private void Finish()
      {
        this.state = -1;
      }
    }
  }
}
