/*
 * Panel that shows the application title, the assembly version and the data file versions, with
 * buttons for a card data update and for settings. The constructor fills the labels and publishes
 * the designer's card image as DefaultCardImage. The file list stays empty until ShowFileVersions
 * is called. The update button calls AppUpdater.Update, which drives the progress bar through
 * OnProgress and the status label through ShowMessage. After Update returns, the panel hides the
 * bar and reports the result.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using App.Settings;
using App.Furigana;
using Cards;
using App.Lookup;
using App.Images;
using AboutDialog;
using Net;

namespace CardBrowser
{
  /// <summary>
  /// アプリケーションのバージョン情報を表示します。
  /// </summary>
  public class CardUpdatePanel : System.Windows.Forms.UserControl
  {
    #region _UI

    private System.ComponentModel.IContainer components;

    /// <summary>カード画像。</summary>
    private System.Windows.Forms.PictureBox cardImage;

    /// <summary>アプリケーションのタイトル表示ラベル。</summary>
    private System.Windows.Forms.Label appTitleLabel;

    /// <summary>バージョン情報表示ラベル。</summary>
    private System.Windows.Forms.Label versionLabel;

    /// <summary>バージョン一覧表示リスト。</summary>
    private System.Windows.Forms.ListBox fileVersionList;

    /// <summary>カード情報更新ボタン。</summary>
    private System.Windows.Forms.Button updateButton;

    /// <summary>更新メッセージ。</summary>
    private System.Windows.Forms.Label updateMessageLabel;

    /// <summary>Webページへのリンク。</summary>
    private System.Windows.Forms.LinkLabel webPageLink;

    /// <summary>設定ボタン。</summary>
    private System.Windows.Forms.Button settingButton;

    /// <summary>新しいアプリケーションが公開されているときに表示されるテキスト。</summary>
    private System.Windows.Forms.Label newVersionLabel;

    /// <summary>進捗バー。</summary>
    private System.Windows.Forms.ProgressBar progressBar;

    public static Image DefaultCardImage;

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// UI初期化。
    /// </summary>
    private void InitializeComponent()
    {
      this.cardImage = new System.Windows.Forms.PictureBox();
      this.appTitleLabel = new System.Windows.Forms.Label();
      this.versionLabel = new System.Windows.Forms.Label();
      this.fileVersionList = new System.Windows.Forms.ListBox();
      this.updateButton = new System.Windows.Forms.Button();
      this.updateMessageLabel = new System.Windows.Forms.Label();
      this.webPageLink = new System.Windows.Forms.LinkLabel();
      this.settingButton = new System.Windows.Forms.Button();
      this.newVersionLabel = new System.Windows.Forms.Label();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      ((System.ComponentModel.ISupportInitialize)(this.cardImage)).BeginInit();
      this.SuspendLayout();
      // 
      // _CardImage
      // 
      this.cardImage.Image = global::Resources.ImageResources.CardBitmap;
      this.cardImage.Location = new System.Drawing.Point(21, 16);
      this.cardImage.Name = "_CardImage";
      this.cardImage.Size = new System.Drawing.Size(100, 100);
      this.cardImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.cardImage.TabIndex = 0;
      this.cardImage.TabStop = false;
      // 
      // _AppTitle
      // 
      this.appTitleLabel.AutoSize = true;
      this.appTitleLabel.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.appTitleLabel.Location = new System.Drawing.Point(127, 32);
      this.appTitleLabel.Name = "_AppTitle";
      this.appTitleLabel.Size = new System.Drawing.Size(61, 19);
      this.appTitleLabel.TabIndex = 1;
      this.appTitleLabel.Text = "label1";
      // 
      // _VersionString
      // 
      this.versionLabel.AutoSize = true;
      this.versionLabel.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.versionLabel.Location = new System.Drawing.Point(161, 60);
      this.versionLabel.Name = "_VersionString";
      this.versionLabel.Size = new System.Drawing.Size(46, 16);
      this.versionLabel.TabIndex = 2;
      this.versionLabel.Text = "label1";
      // 
      // _FileVersion
      // 
      this.fileVersionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.fileVersionList.FormattingEnabled = true;
      this.fileVersionList.ItemHeight = 12;
      this.fileVersionList.Location = new System.Drawing.Point(21, 122);
      this.fileVersionList.Name = "_FileVersion";
      this.fileVersionList.Size = new System.Drawing.Size(594, 148);
      this.fileVersionList.TabIndex = 3;
      // 
      // _Update
      // 
      this.updateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.updateButton.Location = new System.Drawing.Point(21, 276);
      this.updateButton.Name = "_Update";
      this.updateButton.Size = new System.Drawing.Size(123, 22);
      this.updateButton.TabIndex = 4;
      this.updateButton.Text = "カード情報更新";
      this.updateButton.UseVisualStyleBackColor = true;
      this.updateButton.Click += new System.EventHandler(this.OnClickUpdateButton);
      // 
      // _UpdateMessage
      // 
      this.updateMessageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.updateMessageLabel.AutoSize = true;
      this.updateMessageLabel.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.updateMessageLabel.Location = new System.Drawing.Point(150, 273);
      this.updateMessageLabel.Name = "_UpdateMessage";
      this.updateMessageLabel.Size = new System.Drawing.Size(55, 13);
      this.updateMessageLabel.TabIndex = 5;
      this.updateMessageLabel.Text = "Message";
      // 
      // _WebPageLink
      // 
      this.webPageLink.AutoSize = true;
      this.webPageLink.Location = new System.Drawing.Point(132, 90);
      this.webPageLink.Name = "_WebPageLink";
      this.webPageLink.Size = new System.Drawing.Size(215, 12);
      this.webPageLink.TabIndex = 6;
      this.webPageLink.TabStop = true;
      this.webPageLink.Text = "http://cardtool.example/";
      this.webPageLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnClickWebLink);
      // 
      // _OpenSetting
      // 
      this.settingButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.settingButton.Location = new System.Drawing.Point(492, 276);
      this.settingButton.Name = "_OpenSetting";
      this.settingButton.Size = new System.Drawing.Size(123, 22);
      this.settingButton.TabIndex = 7;
      this.settingButton.Text = "設定";
      this.settingButton.UseVisualStyleBackColor = true;
      this.settingButton.Click += new System.EventHandler(this.OnClickSettingButton);
      // 
      // _NewVersion
      // 
      this.newVersionLabel.AutoSize = true;
      this.newVersionLabel.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.newVersionLabel.ForeColor = System.Drawing.Color.Red;
      this.newVersionLabel.Location = new System.Drawing.Point(353, 90);
      this.newVersionLabel.Name = "_NewVersion";
      this.newVersionLabel.Size = new System.Drawing.Size(41, 12);
      this.newVersionLabel.TabIndex = 8;
      this.newVersionLabel.Text = "label1";
      this.newVersionLabel.Visible = false;
      // 
      // _ProgressBar
      // 
      this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.progressBar.Location = new System.Drawing.Point(153, 289);
      this.progressBar.Name = "_ProgressBar";
      this.progressBar.Size = new System.Drawing.Size(181, 16);
      this.progressBar.TabIndex = 9;
      this.progressBar.Visible = false;
      // 
      // Version
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.updateMessageLabel);
      this.Controls.Add(this.newVersionLabel);
      this.Controls.Add(this.settingButton);
      this.Controls.Add(this.webPageLink);
      this.Controls.Add(this.updateButton);
      this.Controls.Add(this.fileVersionList);
      this.Controls.Add(this.versionLabel);
      this.Controls.Add(this.appTitleLabel);
      this.Controls.Add(this.cardImage);
      this.Name = "Version";
      this.Size = new System.Drawing.Size(633, 311);
      ((System.ComponentModel.ISupportInitialize)(this.cardImage)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region _メソッド

    /// <summary>インスタンスの新しい初期値。</summary>
    public CardUpdatePanel()
    {
      // Has to run first, because the lines below overwrite the designer's placeholder texts.
      this.InitializeComponent();

      this.appTitleLabel.Text = AppResources.AppTitle;

      Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
      this.versionLabel.Text = string.Format("Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
      // This field is static, so it holds the image from the most recently constructed panel.
      CardUpdatePanel.DefaultCardImage = this.cardImage.Image;
      this.updateMessageLabel.Text = string.Empty;
      // This text is also the target that OnClickWebLink opens.
      this.webPageLink.Text = CardRepository.Urls.GetPage(UrlCatalog.PageKind.HomePage);
    }

    /// <summary>
    /// 使用しているファイルのバージョンを一覧表示します。
    /// </summary>
    public void ShowFileVersions()
    {
      foreach (CardDataFile file in CardRepository.GetDataSources())
      {
        this.AddVersionLine(file.Title, file.Version, file.FilePath);
      }
    }

    /// <summary>
    /// 指定されたバージョン情報を一覧に追加表示します。
    /// </summary>
    /// <param name="name">名称。</param>
    /// <param name="version">バージョン情報。</param>
    /// <param name="path">ファイルパス。</param>
    private void AddVersionLine(string name, string version, string path)
    {
      // Names are padded with ideographic spaces to 10 characters so that full-width names line
      // up. Longer names are not cut.
      this.fileVersionList.Items.Add(string.Format("{0}\tversion {1}\t[{2}]", name.PadRight(10, '\u3000'), version, path));
    }

    /// <summary>
    /// 「カード情報更新」ボタンがクリックされたときに発生するイベント。
    /// </summary>
    private void OnClickUpdateButton(object sender, EventArgs e)
    {
      AppUpdater updater = new AppUpdater()
      {
        Progress = new HttpDownloader.ProgressCallback(this.OnProgress)
      };

      updater.Update(this.ShowMessage, false);
      // The bar is hidden only after Update returns; OnProgress makes it visible again on the next
      // callback.
      this.progressBar.Visible = false;

      // Once shown, the new-version label stays visible for the life of the panel.
      if (updater.HasNewVersion)
      {
        this.newVersionLabel.Text = string.Format("新しいアプリケーションが公開されています。 Version {0}", updater.NewVersion);
        this.newVersionLabel.Visible = true;
      }

      // The result dialogs appear only when Completed is set; otherwise only the status label and
      // new-version text change.
      if (updater.Completed)
      {
        // An updated count of zero means nothing changed, which is reported as already up to date.
        if (updater.UpdatedCount != 0)
        {
          MessageBox.Show("カード情報を更新しました。\r\n次回実行時から有効になります。", "更新成功", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }
        else
        {
          MessageBox.Show("カード情報は最新の状態です。", "更新成功", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }
      }
    }

    /// <summary>
    /// リンクラベルがクリックされたときに発生するイベント。
    /// </summary>
    private void OnClickWebLink(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Opens whatever text the link holds with the shell's default handler. A failed launch is
      // swallowed, as the card links do (Mono's Process.Start refuses every URL).
      try
      {
        Process.Start(this.webPageLink.Text);
      }
      catch { }
    }

    private void OnClickSettingButton(object sender, EventArgs e)
    {
      SettingsForm form = new SettingsForm();
      // Modal: the panel waits until the settings form closes.
      form.ShowDialog();
    }

    private void OnProgress(int value, int maximum)
    {
      this.progressBar.Visible = true;

      // Value is reset to 0 before Maximum changes whenever the maximum differs from the last
      // callback.
      if (this.progressBar.Maximum != maximum)
      {
        this.progressBar.Value = 0;
        this.progressBar.Maximum = maximum;
      }
      // Clamped to the maximum, so a callback of (120, 100) displays 100.
      this.progressBar.Value = value <= maximum ? value : maximum;
    }

    private void ShowMessage(string message)
    {
      this.updateMessageLabel.Text = message;
      // Refresh repaints the label immediately, so the message shows without waiting for the
      // message loop.
      this.updateMessageLabel.Refresh();
    }
    #endregion
  }
}
