/*
 * Supplies card images from an on-disk cache and fetches missing ones in the background. GetImage
 * finds the cache path and returns the bitmap if it loads. Otherwise it stores the request and
 * restarts a 500 ms timer, whose tick starts a download for that latest request. When a download
 * completes, its URL is recorded, the request moves to its next source, and either the chain
 * continues or listeners are told images changed. A null result means the image is not ready yet.
 */
using b;
using d;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Downloads
{
  internal partial class CardImageLoader : ImageLoaderBase
  {
    public CardImageLoader()
    {
      // The image folder must exist before any cache path inside it is built or moved.
      if (!Directory.Exists(AppPaths.ImageFolder))
        Directory.CreateDirectory(AppPaths.ImageFolder);
      this.completedFiles = new List<string>();
      this.pendingDownloads = new List<CardImageLoader.PendingDownload>();
      this.retryTimer = new System.Windows.Forms.Timer()
      {
        Interval = 500
      };
      this.retryTimer.Tick += new EventHandler(this.OnRetryTimerTick);
    }

    public override Image GetImage(f.CardData card, int index)
    {
      gk.ImageRequest request = AppData.ImageRequests.GetRequest(card);
      // A card that is already downloading gets null at once, before any disk access.
      if (this.pendingDownloads.Exists(download => download.Request.Card == card) || card == null)
        return null;
      while (true)
      {
        string url = request.GetUrl(index);
        // A URL that was already downloaded counts as none. A source whose file would not load
        // then moves on to the next source instead of being fetched again.
        if (this.completedFiles.Exists(file => file == url))
          url = null;
        if (request.IsUnavailable)
          return index == 0 ? Controls.Placeholders.NoImage : null;
        string path = CardImageLoader.GetCachePath(request);
        try
        {
          Bitmap bitmap = this.LoadBitmap(path);
          if (bitmap != null)
            return bitmap;
          if (url == null)
          {
            if (!request.HasAlternative)
              return index == 0 ? Controls.Placeholders.NoImage : null;
            // Advances to the next source and loops again. The loop ends when a bitmap loads, a
            // URL needs downloading, or the sources run out.
            request.NextSource();
            continue;
          }
        }
        catch
        {
          // Any failure while moving or loading the cache file is shown as a missing image.
          return index == 0 ? Controls.Placeholders.NoImage : null;
        }
        break;
      }
      lock (this.pendingDownloads)
      {
        if (this.pendingDownloads.Exists(download => download.Request.Card == card))
          return null;
      }
      // Only one request waits at a time, and a newer call replaces it. Turning the timer off and
      // on restarts the 500 ms wait, so a burst of calls fetches only the last request.
      this.nextRequest = request;
      this.retryTimer.Enabled = false;
      this.retryTimer.Enabled = true;
      return null;
    }

    private void OnRetryTimerTick(object sender, EventArgs e)
    {
      // The timer is stopped first, so each tick handles at most one request.
      this.retryTimer.Enabled = false;
      if (this.nextRequest == null)
        return;
      gk.ImageRequest request = this.nextRequest;
      this.nextRequest = null;
      string str = request.GetUrl(0);
      try
      {
        Uri uri = new Uri(str);
        CardImageLoader.PendingDownload download = new CardImageLoader.PendingDownload(uri, request);
        this.pendingDownloads.Add(download);
        download.Completed += new EventHandler(this.OnDownloadCompleted);
        download.Failed += new EventHandler(this.OnDownloadFailed);
        download.Start();
      }
      catch (Exception ex)
      {
        // A null or malformed URL makes the Uri constructor throw. The request is then removed
        // from the pending list, and the error goes only to the console.
        this.pendingDownloads.RemoveAll(download => download.Request == request);
        Console.WriteLine(ex.StackTrace);
        Console.WriteLine(ex.Message);
      }
    }

    private Bitmap LoadBitmap(string path)
    {
      if (!File.Exists(path))
        return null;
      try
      {
        return new Bitmap(path);
      }
      catch (ArgumentException)
      {
        // An ArgumentException while building the Bitmap leads to deleting the file, so it can be
        // fetched again later.
        File.Delete(path);
      }
      return null;
    }

    private static string GetCachePath(gk.ImageRequest request)
    {
      string fileName = request.GetFileName();
      string legacyPath = CardImageLoader.GetLegacyPath(fileName);
      string seriesPath = CardImageLoader.GetSeriesPath(request, fileName);
      // Moves an image from the flat folder into its series subfolder. If both copies exist, the
      // flat one is deleted. When the subfolder could not be made, the two paths are equal and
      // nothing moves.
      if (legacyPath != seriesPath)
      {
        if (File.Exists(seriesPath))
          File.Delete(legacyPath);
        else if (File.Exists(legacyPath))
          File.Move(legacyPath, seriesPath);
      }
      return seriesPath;
    }

    private static string GetLegacyPath(string fileName)
    {
      return Path.Combine(AppPaths.ImageFolder, fileName);
    }

    private static string GetSeriesPath(gk.ImageRequest request, string fileName)
    {
      // The series is the card number before its first hyphen, so "ABC-012" gives folder "ABC". A
      // number with no hyphen leaves the image folder itself.
      string number = request.Card.CardNumber;
      string series = string.Empty;
      if (number.Contains("-"))
        series = number.Substring(0, number.IndexOf('-'));
      string folder = Path.Combine(AppPaths.ImageFolder, series);
      if (!Directory.Exists(folder))
      {
        try
        {
          Directory.CreateDirectory(folder);
        }
        catch
        {
          folder = AppPaths.ImageFolder;
        }
      }
      return Path.Combine(folder, fileName);
    }

    private void OnDownloadCompleted(object sender, EventArgs e)
    {
      lock (this.pendingDownloads)
      {
        CardImageLoader.PendingDownload download = (CardImageLoader.PendingDownload) sender;
        // Records the URL just fetched before advancing, so GetImage will not download it again.
        this.completedFiles.Add(download.Request.GetUrl(0));
        this.pendingDownloads.Remove(download);
        download.Request.NextSource();
        // If another source remains and no request is queued, it is chained through the timer.
        // Otherwise listeners are told to refresh.
        if (download.Request.GetUrl(0) != null && this.nextRequest == null)
        {
          this.nextRequest = download.Request;
          this.retryTimer.Enabled = true;
        }
        else
          this.OnImagesUpdated(EventArgs.Empty);
      }
    }

    private void OnDownloadFailed(object sender, EventArgs e)
    {
      lock (this.pendingDownloads)
      {
        CardImageLoader.PendingDownload download = (CardImageLoader.PendingDownload) sender;
        // A failed download is dropped without recording its URL, so a later GetImage call may try
        // it again.
        this.pendingDownloads.Remove(download);
        this.OnImagesUpdated(EventArgs.Empty);
      }
    }

    private partial class PendingDownload
    {
      public event EventHandler Completed;

      private void OnCompleted(EventArgs e)
      {
        // Completed is raised with the download as sender, and the loader's handlers cast it back.
        if (this.Completed == null)
          return;
        this.Completed(this, e);
      }

      public event EventHandler Failed;

      public PendingDownload(Uri uri, gk.ImageRequest request)
      {
        this.Request = request;
        this.uri = uri;
      }
    }
  }
}
