using System.Windows.Forms;

namespace AboutDialog {
  public partial class UpdateForm : Form {
    /// <summary>
    /// Starts with an empty count line; SetProgress fills it only once a non-zero total arrives.
    /// </summary>
    public UpdateForm() {
      InitializeComponent();
      _LoadingMessage.Text = string.Empty;
    }
    /// <summary>
    /// プログレスメッセージを表示
    /// </summary>
    /// <param name="message">カード更新メッセージ</param>
    public void SetMessage(string message) {
      // Refresh repaints at once, so the text shows even while the calling thread is busy and not
      // pumping messages.
      this._UpdateMessage.Text = message;
      this.Refresh();
    }
    /// <summary>
    /// プログレスカウントを表示 readlength&lt;=totalを満たさない場合は、totalのみ表示
    /// </summary>
    /// <param name="readlength">更新済みカウント</param>
    /// <param name="total">最大回数</param>
    public void SetProgress(int readlength, int total) {
      // A zero total empties the bar and leaves the count text unchanged, so a stale "n / m" can
      // remain visible.
      if (total == 0) {
        _ProgressBar.Value = 0;
        _ProgressBar.Maximum = 0;
      }
      else {
        // Value is reset before Maximum changes, so shrinking the maximum never leaves Value above
        // it.
        if (_ProgressBar.Maximum != total) {
          _ProgressBar.Value = 0;
          _ProgressBar.Maximum = total;
        }
        // Value is clamped to total, since ProgressBar throws when Value exceeds Maximum; the text
        // then shows the total alone.
        _ProgressBar.Value = readlength <= total ? readlength : total;
        _LoadingMessage.Text = readlength <= total ? string.Format("{0} / {1}", readlength, total) : total.ToString();
      }
      _ProgressBar.Refresh();
      this.Refresh();
    }
  }
}
