using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
namespace Net {
  /// <summary>
  /// サーバーにHTTP通信する
  /// </summary>
  class HttpDownloader {

    /// <summary>
    /// 書き込みストリームバッファ
    /// </summary>
    private MemoryStream writeBuffer;

    /// <summary>
    /// 読み取りストリームバッファ
    /// </summary>
    private byte[] readBuffer;

    /// <summary>
    /// 読み取り完了
    /// </summary>
    private bool completed;
    /// <summary>
    /// 圧縮方式
    /// </summary>
    private string contentEncoding;
    /// <summary>
    /// 読みこんだ内容
    /// </summary>
    private string content;
    /// <summary>
    /// エラー終了
    /// </summary>
    private bool failed;

    /// <summary>
    /// 読み取り済みデータ長
    /// </summary>
    private int bytesReceived;
    /// <summary>
    /// 取得予定データ長
    /// </summary>
    private int totalLength;

    private ProgressCallback progress;

    private System.Uri uri;

    /// <summary>
    /// サーバーから送られてきたファイル
    /// </summary>
    public string Content {
      get { return content; }
      private set { content = value; }
    }
    /// <summary>
    /// サーバー名URIオブジェクトを指定して、Httpクライアントを初期化
    /// </summary>
    public HttpDownloader(Uri uri) {
      this.uri = uri;
    }
    /// <summary>
    /// サーバー名URL文字列を指定して、Httpクライアントを初期化
    /// </summary>
    public HttpDownloader(string url) {
      uri = new Uri(url);
    }
    /// <summary>
    /// AsyncGetで指示を送る
    /// </summary>
    public void Start() {
      Fetch();
    }
    /// <summary>
    /// AsyncGetでエラー終了した場合はtrue
    /// </summary>
    public bool Failed {
      get { return this.failed; }
      private set { this.failed = value; }
    }
    /// <summary>
    /// 現在読みこんだファイルのサイズを取得
    /// </summary>
    public int BytesReceived {
      get { return this.bytesReceived; }
      private set { this.bytesReceived = value; }
    }
    /// <summary>
    /// 読み込み予定のファイルのサイズを取得
    /// </summary>
    public int TotalLength {
      get { return this.totalLength; }
      private set { this.totalLength = value; }
    }
    /// <summary>
    /// コールバックメソッドを設定する
    /// </summary>
    public ProgressCallback Progress {
      get { return progress; }
      set { progress = value; }
    }
    /// <summary>
    /// 通信を行う
    /// </summary>
    private void Fetch() {
      // Asks for gzip or deflate; OnRead decompresses according to the response's
      // Content-Encoding.
      HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(uri.AbsoluteUri);
      request.Headers.Add("Accept-Language", "ja");
      request.Headers.Add("Accept-Encoding", "gzip, deflate");
      completed = false;
      Failed = false;
      BytesReceived = 0;
      //サーバーから指定のURIのページを取得
      // Started without the caller's SynchronizationContext: under Mono the request would continue
      // on the UI thread, which the wait loop below keeps busy, and never finish.
      SynchronizationContext context = SynchronizationContext.Current;
      SynchronizationContext.SetSynchronizationContext(null);
      try {
        request.BeginGetResponse(new AsyncCallback(this.OnResponse), request);
      }
      finally {
        SynchronizationContext.SetSynchronizationContext(context);
      }
      DateTime next = DateTime.Now;
      // Busy-waits without sleeping until OnRead sets completed or OnResponse sets Failed, so the
      // caller blocks for the whole download. Progress is reported at most every 100 ms and only
      // once a length is known.
      while (!completed && !Failed) {
        if (next < DateTime.Now) {
          next = next.AddMilliseconds(100d);
          if (progress != null && 0 < this.totalLength) {
            progress(this.bytesReceived, this.totalLength);
          }
        }
      }
      // One last report so the receiver sees the final byte count after the loop ends.
      if (progress != null && 0 < this.totalLength) {
        progress(this.bytesReceived, this.totalLength);
      }

    }
    /// <summary>
    /// リクエスト受取時に呼び出されるコールバックメソッド
    /// </summary>
    private void OnResponse(IAsyncResult result) {
      // Any failure getting the response or starting the read sets Failed, which ends the wait
      // loop in Fetch.
      try {
        HttpWebRequest request = (HttpWebRequest)result.AsyncState;

        HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);
        this.contentEncoding = response.ContentEncoding;
        // ContentLength is -1 when the server sends no length, so TotalLength can be negative;
        // progress is then not reported, as with zero.
        TotalLength = (int)response.ContentLength;
        Stream stream = response.GetResponseStream();
        this.writeBuffer = new MemoryStream();
        this.readBuffer = new byte[1024];
        //読み取りを開始する
        stream.BeginRead(readBuffer, 0, readBuffer.Length, new AsyncCallback(OnRead), stream);

      } catch {
        this.Failed = true;
      }
    }
    /// <summary>
    /// Runs once per chunk of up to 1024 bytes. Each call starts the next read until a zero-byte
    /// read marks end of stream. Any failure reading or decoding sets Failed, which ends the wait
    /// loop in Fetch.
    /// </summary>
    private void OnRead(IAsyncResult result) {
      try {
        //非同期状態オブジェクトを取得する
        Stream stream = (Stream)result.AsyncState;
        //読み取られたサイズを取得する
        int readCount = stream.EndRead(result);
        //まだ読み取れるデータがあるかどうか調べる
        if (readCount > 0) {
          this.writeBuffer.Write(readBuffer, 0, readCount);
          // Counts compressed bytes as received, which matches ContentLength rather than the decoded
          // text size.
          this.bytesReceived += readCount;
          //もう一度読み取りを開始する
          stream.BeginRead(this.readBuffer, 0, this.readBuffer.Length, new AsyncCallback(this.OnRead), stream);
          return;
        }
        //すべて受け取ったら文字列に変換する
        Encoding encoding = Encoding.GetEncoding("shift-jis");
        Stream source;
        // Any Content-Encoding other than gzip or deflate, including null, is read as plain bytes.
        switch (contentEncoding) {
          case "gzip":
            source = new System.IO.Compression.GZipStream(writeBuffer, System.IO.Compression.CompressionMode.Decompress);
            break;
          case "deflate":
            source = new System.IO.Compression.DeflateStream(writeBuffer, System.IO.Compression.CompressionMode.Decompress);
            break;
          default:
            source = writeBuffer;
            break;
        }
        // Rewinds the buffer that was just filled; the decompressing wrappers read from it starting
        // at this position.
        writeBuffer.Position = 0;
        // The body is always decoded as Shift-JIS, whatever charset the server declares.
        System.IO.StreamReader reader = new System.IO.StreamReader(source, encoding);
        Content = reader.ReadToEnd();
        stream.Close();
        writeBuffer.Close();
        //終了フラグをonにする
        completed = true;
      } catch {
        this.Failed = true;
      }
    }
    /// <summary>
    /// ファイル送受信時のコールバック
    /// </summary>
    /// <param name="readlength">受け取った保存済みデータ長</param>
    /// <param name="totallength">受け取る予定データ長</param>
    public delegate void ProgressCallback(int readlength, int totallength);
  }
}
