using System.Windows.Forms;
namespace AboutDialog {
  public partial class UpdateForm {
    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private ProgressBar _ProgressBar;
    private Label _UpdateMessage;
    private Label _LoadingMessage;
    /// <summary>
    /// 使用中のリソースをすべてクリーンアップします。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows フォーム デザイナで生成されたコード

    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent() {
      this._ProgressBar = new ProgressBar();
      this._UpdateMessage = new Label();
      this._LoadingMessage = new Label();
      this.SuspendLayout();
      // 
      // _ProgressBar
      // 
      this._ProgressBar.Location = new System.Drawing.Point(15, 36);
      this._ProgressBar.Maximum = 1000000;
      this._ProgressBar.Name = "_ProgressBar";
      this._ProgressBar.Size = new System.Drawing.Size(310, 16);
      this._ProgressBar.TabIndex = 11;
      // 
      // _UpdateMessage
      // 
      this._UpdateMessage.AutoSize = true;
      this._UpdateMessage.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
      this._UpdateMessage.Location = new System.Drawing.Point(12, 20);
      this._UpdateMessage.Name = "_UpdateMessage";
      this._UpdateMessage.Size = new System.Drawing.Size(55, 13);
      this._UpdateMessage.TabIndex = 10;
      this._UpdateMessage.Text = "Message";
      // 
      // _LoadingMessage
      // 
      this._LoadingMessage.AutoSize = true;
      this._LoadingMessage.Location = new System.Drawing.Point(13, 55);
      this._LoadingMessage.Name = "_LoadingMessage";
      this._LoadingMessage.Size = new System.Drawing.Size(35, 12);
      this._LoadingMessage.TabIndex = 12;
      this._LoadingMessage.Text = "label1";
      // 
      // MasterUpdate
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(337, 76);
      this.ControlBox = false;
      this.Controls.Add(this._LoadingMessage);
      this.Controls.Add(this._ProgressBar);
      this.Controls.Add(this._UpdateMessage);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MasterUpdate";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "カード情報を更新";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
