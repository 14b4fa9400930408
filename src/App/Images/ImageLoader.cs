/*
 * Supplies card images from a local cache and fetches missing ones from URLs built by
 * tab-separated rules. ImageSource loads the rules and builds, for each card, an ImageQueue of
 * matching rules with the longest code first. ImageLoader.Load walks that queue and returns a
 * cached bitmap when one exists; otherwise it parks the queue for a timer, which starts a
 * PendingDownload after a short quiet period. On completion the download either reports success,
 * or the queue advances to its next rule and is rescheduled. Either way Changed is raised so
 * callers ask again, and failed URLs are remembered for the loader's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.IO;
using System.Windows.Forms;

namespace App.Images
{
    /// <summary>カード画像の取得元の基底クラス</summary>
    abstract class ObservableSource
    {
        //------------------------------------------------------------------------
        ///<summary>読み込みが終了したときに呼ばれる</summary>
        public event EventHandler Changed;

        /// <summary>
        /// Holds the chosen image number for each card; cards never set read back as 0.
        /// </summary>
        private Dictionary<global::Cards.Card, int> m_imageIndexes = new Dictionary<global::Cards.Card, int>();

        /// <summary>
        /// Returns the image for the given card and slot, or null when it is not available yet.
        /// </summary>
        public abstract Image Load(global::Cards.Card card, int index);

        ///<summary>カードで選ばれている画像の番号（未選択は0）</summary>
        public int GetImageIndex(global::Cards.Card card)
        {
            int index;
            return m_imageIndexes.TryGetValue(card, out index) ? index : 0;
        }

        ///<summary>カードで選ばれた画像の番号を記憶する</summary>
        public void SetImageIndex(global::Cards.Card card, int index)
        {
            m_imageIndexes[card] = index;
        }

        /// <summary>
        /// Raised after a download finishes or a card runs out of candidates, so listeners can call
        /// Load again.
        /// </summary>
        protected void OnChanged(System.EventArgs e)
        {
            if (this.Changed != null)
            { this.Changed(this, e); }
        }
    }  // ObservableSource




    //---------------------------------------------------------------------------

    /// <summary>Web上の画像ファイル取り扱い処理</summary>
    class ImageLoader : ObservableSource
    {
        ///<summary>取得を試みた画像のURL</summary>
        private List<string> m_triedUrls;
        ///<summary>ダウンロード中の画像</summary>
        private List<PendingDownload> m_downloads;
        ///<summary>次にダウンロードする候補</summary>
        private ImageSource.ImageQueue m_waitingQueue;
        ///<summary>ダウンロード開始までの待ち時間</summary>
        private Timer m_timer_downloadWait;

        /// <summary>コンストラクタ</summary>
        public ImageLoader()
        {
            // The cache directory is created up front, so later path building and file moves can
            // assume it exists.
            if (!Directory.Exists(global::App.Settings.AppPaths.ImageCacheDirectory))
            {
                Directory.CreateDirectory(global::App.Settings.AppPaths.ImageCacheDirectory);
            }
            this.m_triedUrls = new List<string>();
            this.m_downloads = new List<PendingDownload>();
            // The 500 ms timer debounces requests. Each scheduling Load restarts it, so only the
            // queue requested last within that interval gets downloaded.
            this.m_timer_downloadWait = new Timer { Interval = 500 };
            this.m_timer_downloadWait.Tick += this.OnTimerTick;
        }


        /// <summary>
        /// 引数に渡したカードの画像を返す。
        /// 未取得の場合はダウンロードを予約して null を返す
        /// </summary>
        /// <param name="card">カード</param>
        /// <param name="index">何番目の画像か</param>
        public override Image Load(global::Cards.Card card, int index)
        {
            if (card == null)
            {
                return null;
            }

            // Each call builds a fresh queue, so rules skipped here are not remembered;
            // m_triedUrls is what carries failures from one call to the next.
            ImageSource.ImageQueue queue = global::App.Settings.CardRepository.ImageSources.CreateQueue(card);

            // 登録情報があった場合
            if ( this.m_downloads.Exists(r => r.Queue.Card == card) )
            {
                //取得途中の場合はnull返却
                return null;
            }

            // The loop walks the queue until a cached file is found or the queue runs out. It also
            // ends, for scheduling, at a URL not yet tried that has no file on disk.
            while (true)
            {
                //指定したカードの，指定した番号の画像ファイル名を求める
                string url = queue.GetUrl(index);

                // A URL that already failed is treated as missing, so the loop advances past it
                // instead of scheduling it again.
                if (this.m_triedUrls.Exists(r => r == url))
                {
                    url = null;
                }

                if (queue.IsExhausted)  //格納取得した画像の数が０枚のとき
                {
                    // When no usable rule exists, only the first image slot falls back to the default
                    // card image; other slots get null.
                    return (index == 0) ? CardBrowser.CardUpdatePanel.DefaultCardImage : null;
                }

                // The path is resolved even for a tried URL, because a file from an earlier
                // download may already exist for that rule.
                string filePath = ResolveFilePath(queue);

                try
                {
                    var bitmap = this.LoadBitmap(filePath);
                    //検索ファイルのＤＬが終了したとき
                    if ( bitmap != null )
                    {
                        return bitmap;
                    }

                    // With no usable URL the next rule is tried. The index stays the same, so for
                    // an index above 0 GetUrl searches the shortened queue again.
                    if (url == null)
                    {
                        if (!queue.HasRules)
                        {
                            return index == 0 ? CardBrowser.CardUpdatePanel.DefaultCardImage : null;
                        }
                        queue.Advance();
                        continue;
                    }
                }
                catch
                {
                    // Any exception from file or path handling yields the same fallback image or
                    // null instead of propagating.
                    return index == 0 ? CardBrowser.CardUpdatePanel.DefaultCardImage : null;
                }
                break;
            }

            lock (this.m_downloads)
            {
                // Only one queue waits at a time, so a later request replaces an earlier one.
                // Toggling Enabled off and then on restarts the interval.
                if (this.m_downloads.Exists(r => r.Queue.Card == queue.Card) == false)
                {
                    this.m_waitingQueue = queue;
                    this.m_timer_downloadWait.Enabled = false;
                    this.m_timer_downloadWait.Enabled = true;
                }
                return null;
            }
        }




        ///<summary>待ち時間の経過後にダウンロードを開始する</summary>
        private void OnTimerTick(object sender, System.EventArgs e)
        {
            // The timer fires once per scheduling and is re-enabled only by Load or the retry
            // handler.
            this.m_timer_downloadWait.Enabled = false;

            if ( this.m_waitingQueue == null ) return;

            // The waiting slot is cleared before the download starts, so another request can be
            // parked while this one runs.
            ImageSource.ImageQueue queue = this.m_waitingQueue;
            this.m_waitingQueue = null;

            //ダウンロードする画像のURL
            string url = queue.GetUrl(0);

            try
            {
                // A null or malformed URL throws here, and the catch below turns that into a
                // console message with no download started.
                var uri = new Uri(url);
                PendingDownload download = new PendingDownload(uri, queue);
                // Once registered, the download makes Load return null for this card until a
                // completion handler removes it.
                this.m_downloads.Add(download);
                // Failed is raised when no image was obtained and goes to the retry handler;
                // Downloaded is raised on success.
                download.Failed += new EventHandler(OnDownloadRetry);
                download.Downloaded += new EventHandler(OnDownloadFinished);
                download.Start();
            }
            catch (Exception ex)
            {
                this.m_downloads.RemoveAll(r => r.Queue == queue);
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine(ex.Message);
            }
        }

        ///<summary>画像ファイルを読み込む（読めないファイルは消す）</summary>
        private Bitmap LoadBitmap(string fileName)
        {
            if (!File.Exists(fileName)) {
                return null;
            }
            try {
                // Bitmap throws ArgumentException for a file it cannot decode. Such a file is
                // deleted so that the next Load schedules a fresh download.
                return new Bitmap(fileName);
            }
            catch (ArgumentException) {
                File.Delete(fileName);  //ファイルを消す
                return null;
            }
        }

        ///<summary>画像の保存先パスを求める（フォルダ直下にあるファイルはカードセットのフォルダへ移す）</summary>
        private static string ResolveFilePath(ImageSource.ImageQueue queue)
        {
            string fileName = queue.CurrentFileName();
            string flatPath = ToFlatPath(fileName);
            string setPath = ToCardSetPath(queue, fileName);
            // The two paths differ when the card name has a set prefix. A file in the cache root
            // is then moved into the set folder, or deleted if the set folder already holds one.
            if ( flatPath != setPath )
            {
                if ( File.Exists(setPath) )
                {
                    // File.Delete does not throw when the file is absent.
                    File.Delete(flatPath);
                }
                else if ( File.Exists(flatPath) )
                {
                    File.Move(flatPath, setPath);
                }
            }
            return setPath;
        }


        private static string ToFlatPath(string fileName)
        {
            return Path.Combine(global::App.Settings.AppPaths.ImageCacheDirectory, fileName);
        }

        ///<summary>カードセットごとのフォルダ内のパスを求める</summary>
        private static string ToCardSetPath(ImageSource.ImageQueue queue, string fileName)
        {
            // The set folder is the part of the card's full name before the first hyphen, so
            // "AB1-002" goes to "AB1". A name without a hyphen, or a folder that cannot be
            // created, falls back to the cache root.
            string name = queue.Card.FullName;
            string setFolder = string.Empty;
            if (name.Contains("-"))
            {
                setFolder = name.Substring(0, name.IndexOf('-'));
            }
            string path = Path.Combine(global::App.Settings.AppPaths.ImageCacheDirectory, setFolder);
            if ( !Directory.Exists(path) )
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {
                    path = global::App.Settings.AppPaths.ImageCacheDirectory;
                }
            }
            return Path.Combine(path, fileName);
        }

        ///<summary>画像が得られなかったとき、次の候補のダウンロードを予約する</summary>
        private void OnDownloadRetry(object sender, System.EventArgs e)
        {
            lock (this.m_downloads)
            {
                PendingDownload download = (PendingDownload)sender;
                // The failed URL is recorded before advancing, so Load skips it on later calls.
                this.m_triedUrls.Add(download.Queue.GetUrl(0));
                this.m_downloads.Remove(download);

                //次の候補
                download.Queue.Advance();
                // The next rule is scheduled only if it has a URL and no other queue is waiting.
                // Otherwise listeners are notified, and a later Load builds its own queue that
                // skips the recorded URLs.
                if (download.Queue.GetUrl(0) != null && this.m_waitingQueue == null)
                {
                    this.m_waitingQueue = download.Queue;
                    this.m_timer_downloadWait.Enabled = true;
                    return;
                }
                this.OnChanged(System.EventArgs.Empty);
            }
        }

        ///<summary>画像を取得できたとき</summary>
        private void OnDownloadFinished(object sender, System.EventArgs e)
        {
            lock (this.m_downloads)
            {
                var download = (PendingDownload)sender;
                this.m_downloads.Remove(download);
                // Notifying listeners lets them call Load again, which now finds the file on disk.
                this.OnChanged(System.EventArgs.Empty);
            }
        }


        /// <summary>候補になるカード画像のダウンロードに関する情報</summary>
        private class PendingDownload
        {
            /// <summary>
            /// Created in Start; the completion handler reads its response headers.
            /// </summary>
            private WebClient m_client;
            private Uri m_uri;

            ///<summary>画像が得られなかったとき（画像以外の応答・失敗・キャンセル）に呼ばれる</summary>
            public event EventHandler Failed;

            ///<summary>画像の取得に成功したときに呼ばれる</summary>
            public event EventHandler Downloaded;

            public ImageSource.ImageQueue Queue { get; private set; }

            public PendingDownload(Uri uri, ImageSource.ImageQueue queue)
            {
                this.Queue = queue;
                this.m_uri = uri;
            }

            public void Start()
            {
                this.m_client = new System.Net.WebClient();
                this.m_client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(this.OnDownloadFileCompleted);
                // The file is written straight to the path of the queue's current rule, the same
                // path Load reads from later.
                this.m_client.DownloadFileAsync(this.m_uri, ResolveFilePath(this.Queue));
            }

            private void OnFailed(System.EventArgs e)
            {
                if (this.Failed != null)
                { this.Failed(this, e); }
            }

            private void OnDownloaded(System.EventArgs e)
            {
                if (this.Downloaded != null)
                { this.Downloaded(this, e); }
            }

            private void OnDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
            {
                // A response counts as an image only when its Content-type header contains
                // "image"; a missing header counts as not an image.
                string contentType = this.m_client.ResponseHeaders == null ? null : this.m_client.ResponseHeaders["Content-type"];
                // A transfer that completed without error but did not deliver an image reports
                // failure.
                if (e.Error == null && (contentType == null || !contentType.Contains("image")))
                {
                    this.OnFailed(System.EventArgs.Empty);
                    return;
                }
                if (e.Error != null)
                {
                    // The path is taken before Failed is raised because the retry handler advances
                    // the queue, after which the path would refer to the next rule.
                    string fileName = ResolveFilePath(this.Queue);
                    this.OnFailed(System.EventArgs.Empty);
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
                else if (e.Cancelled)
                {
                    // A cancelled transfer also reports failure, so the queue moves on to its next
                    // rule.
                    this.OnFailed(System.EventArgs.Empty);
                }
                else
                {
                    this.OnDownloaded(System.EventArgs.Empty);
                }
            }
        }
    }  // class  ImageLoader



    /// <summary>画像URLの定義データ</summary>
    class ImageSource : global::Cards.CardDataFile, global::Cards.ICatalog
    {
        private System.Collections.Generic.List<ImageRule> m_rules;
        private static System.Comparison<ImageRule> s_compareRules;

        public ImageSource() : base(global::App.Settings.MasterFileKind.Variant7) { base.Title = "画像URL"; }


        /// <summary>
        /// 画像URLの定義を読み込み、コードの長い順に並べる
        /// </summary>
        public bool Load()
        {
            string[] lines;
            // When LoadIfCurrent returns null, the rules stay unchanged and the method reports
            // false.
            if ((lines = LoadIfCurrent()) == null)
            {
                return false;
            }
            else
            {
                this.m_rules = new System.Collections.Generic.List<ImageRule>();
                // Parsing starts at the third line. Lines with fewer than three tab-separated
                // fields leave Code null and are skipped.
                for (int i = 2; i < lines.Length; i++)
                {
                    ImageRule rule = new ImageRule(lines[i]);
                    if (rule.Code != null) { this.m_rules.Add(rule); }
                }
                // The comparison delegate is created once and kept in a static field shared by all
                // instances.
                if (s_compareRules == null)
                    s_compareRules = new System.Comparison<ImageRule>(CompareRules);
                // Longer codes sort first, so specific rules, including restrictions, are tried
                // before broader wildcard patterns.
                this.m_rules.Sort(s_compareRules);
                return true;
            }
        }

        /// <summary>
        /// カードのコードに一致する画像の候補を集める
        /// </summary>
        /// <param name="card">カード</param>
        public ImageQueue CreateQueue(global::Cards.Card card)
        {
            string code = NormalizeCode(card);
            // collect images that has same card code.
            var candidates = this.m_rules.FindAll(r => r.Matches(code));

            return new ImageQueue(candidates, card, code);
        }



        /// <summary>
        /// カードのコードに一致する完全一致条件の数を求める
        /// </summary>
        /// <param name="card">カード</param>
        public int CountRules(global::Cards.Card card)
        {
            string code = NormalizeCode(card);
            // Counts only exact-code rules. GetUrl with index 1 up to this count selects each of
            // them in order.
            return this.m_rules.FindAll(r => r.IsExactCode && r.Matches(code)).Count;
        }

        private string NormalizeCode(global::Cards.Card card)
        {
            string code = card.FullName;
            // In a five-character name that does not start with "X-", each "X-" is replaced by
            // "X", so "AX-12" becomes "AX12".
            if (code.Length == 5 && !code.StartsWith("X-")) {
                code = code.Replace("X-", "X");
            }
            return code;
        }

        private static int CompareRules(ImageRule x, ImageRule y)
        {
            // The order is longer codes first, then string order of the code, then shorter URL
            // templates, with a null template counted as length 0.
            if (x.Code.Length != y.Code.Length)
            { return y.Code.Length.CompareTo(x.Code.Length); }
            if (x.Code != y.Code)
            { return x.Code.CompareTo(y.Code); }
            return (x.UrlTemplate == null ? 0 : x.UrlTemplate.Length).CompareTo(y.UrlTemplate == null ? 0 : y.UrlTemplate.Length);
        }


        /// <summary>カードの画像候補の列</summary>
        public class ImageQueue
        {
            private System.Collections.Generic.List<ImageRule> m_list;
            private string m_code;
            public global::Cards.Card Card { get; private set; }
            public bool IsExhausted
            {
                // A restriction rule at the front blocks the card from any image, even when
                // further rules follow it.
                get { return this.m_list.Count == 0 || m_list[0].IsRestriction; }
            }
            public ImageQueue(System.Collections.Generic.List<ImageRule> rules, global::Cards.Card card, string code)
            {
                this.m_list = rules;
                this.Card = card;
                this.m_code = code;
            }

            public bool HasRules { get { return this.m_list.Count != 0; } }



            /// <summary>
            /// マッチする画像のURLを取得
            /// </summary>
            public string GetUrl(int index)
            {
                if (this.m_list.Count == 0) { return null; }
                if (index == 0)
                {
                    // Index 0 uses the front rule as it is, which returns null when that rule has
                    // no URL template.
                    return m_list[0].BuildUrl(m_code);
                }
                else
                {
                    ImageRule rule = null;
                    int num = index;
                    // For an index n above 0 the list is consumed: non-exact rules are dropped and
                    // exact ones counted down. With [exact A, pattern P, exact B] and index 2, A
                    // and P are removed and B is returned, leaving [B]. If there are too few exact
                    // rules, the list ends empty and null is returned.
                    do
                    {
                        rule = this.m_list[0];
                        if (rule.IsExactCode)
                        {
                            if (num == 1)
                            {
                                // The queue is reduced to the chosen rule so later calls to
                                // GetUrl(0) and CurrentFileName refer to it.
                                this.m_list.Clear();
                                this.m_list.Add(rule);
                                return rule.BuildUrl(this.m_code);
                            }
                            this.m_list.RemoveAt(0);
                            num--;
                        }
                        else
                        {
                            this.m_list.RemoveAt(0);
                        }
                    } while (this.m_list.Count != 0);
                    return null;
                }
            }

            public string CurrentFileName()
            {
                if (this.m_list.Count == 0) { return null; }
                return m_list[0].BuildFileName(this.m_code);
            }

            /// <summary>
            /// Drops the front rule, so GetUrl(0) and CurrentFileName move on to the next
            /// candidate.
            /// </summary>
            public void Advance()
            {
                if (this.m_list.Count == 0) { return; }
                this.m_list.RemoveAt(0);
            }
        }  // class  ImageQueue


        /// <summary>
        /// 制限コード、ファイル名条件データの格納クラス
        /// </summary>
        public class ImageRule
        {
            private string m_fileNameTemplate;
            private System.Text.RegularExpressions.Regex m_pattern;

            ///<summary>コードの正規表現</summary>
            private System.Text.RegularExpressions.Regex Pattern
            {
                get { return this.m_pattern; }
                set { this.m_pattern = value; }
            }

            ///<summary>一致条件文字列 or 制限コード</summary>
            public string Code     { get; private set; }
            /// <summary>画像URLの書式</summary>
            public string UrlTemplate { get; private set; }
            ///<summary>制限コード条件か</summary>
            public bool IsRestriction { get; private set; }
            ///<summary>コードの完全一致条件か</summary>
            public bool IsExactCode { get; private set; }


            /// <summary>
            /// タブ区切りの定義行を読み込む
            /// </summary>
            public ImageRule(string line)
            {
                // The fields are the code, the URL template and the file name template, separated
                // by tabs.
                string[] fields = line.Split(new char[] { '\t' });
                if (fields.Length < 3)
                {
                    this.Code = null;
                    return;
                }
                this.Code = fields[0].Trim();
                if (this.Code.Contains("*"))
                {
                    // Each asterisk becomes ".*" in a pattern anchored only at the start, so "AB*"
                    // matches any code beginning with "AB". The other characters are passed to
                    // Regex as written.
                    this.Pattern = new System.Text.RegularExpressions.Regex("^" + this.Code.Replace("*", ".*"));
                }
                else
                {
                    // Without an asterisk, the rule matches only a code exactly equal to it.
                    this.IsExactCode = true;
                }
                this.UrlTemplate = fields[1].Trim();
                // An empty URL field is stored as null, so BuildUrl returns null for this rule.
                if (this.UrlTemplate.Length == 0) { this.UrlTemplate = null; }
                this.m_fileNameTemplate = fields[2].Trim();
                // A line with neither a URL nor a file name is a restriction. It is never exact,
                // so GetUrl with an index above 0 drops it.
                if (this.UrlTemplate == null && this.m_fileNameTemplate.Length == 0)
                {
                    this.IsRestriction = true;
                    this.IsExactCode = false;
                }
            }


            public bool Matches(string code)
            {
                if ( this.Pattern != null && this.Pattern.ToString().StartsWith("^BS11-") ) Console.WriteLine(code);

                // Exact rules compare by string equality; pattern rules succeed on a regex match
                // at the start of the code.
                return (this.Pattern == null) ? (code == this.Code) : this.Pattern.Match(code).Success;
            }
            ///<summary>コードを埋め込んだ画像URLを求める</summary>
            public string BuildUrl(string code)
            {
                if (this.UrlTemplate == null)
                { return null; }
                // Replaces every "{code}" placeholder with the normalized code; a template without
                // the placeholder is returned unchanged.
                return this.UrlTemplate.Replace("{code}", code);
            }
            ///<summary>コードを埋め込んだファイル名を求める</summary>
            public string BuildFileName(string code)
            {
                // Applies the same substitution to the file name template, whose result is then
                // combined with the cache folder paths.
                return this.m_fileNameTemplate.Replace("{code}", code);
            }
        }  // class  ImageRule
    }
}
