namespace AboutDialog
{
	partial class ImportForm
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.ColumnHeader sourceTextColumn;
			System.Windows.Forms.ColumnHeader cardNameColumn;
			System.Windows.Forms.ColumnHeader countColumn;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.label1 = new System.Windows.Forms.Label();
			this._AddColumn = new System.Windows.Forms.Button();
			this._Cancel = new System.Windows.Forms.Button();
			this._InClipBord = new System.Windows.Forms.Button();
			this._TotalCount = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._AddDeck = new System.Windows.Forms.Button();
			this._BaseList = new SyncedListView();
			this._ImportList = new SyncedListView();
			sourceTextColumn = new System.Windows.Forms.ColumnHeader();
			cardNameColumn = new System.Windows.Forms.ColumnHeader();
			countColumn = new System.Windows.Forms.ColumnHeader();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Location = new System.Drawing.Point(12, 69);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._BaseList);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._ImportList);
			this.splitContainer1.Size = new System.Drawing.Size(761, 440);
			this.splitContainer1.SplitterDistance = 367;
			this.splitContainer1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(465, 15);
			this.label1.TabIndex = 1;
			this.label1.Text = "デッキリストのテキストを解析してこのプログラムへインポートします。";
			// 
			// _AddColumn
			// 
			this._AddColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._AddColumn.Location = new System.Drawing.Point(507, 538);
			this._AddColumn.Name = "_AddColumn";
			this._AddColumn.Size = new System.Drawing.Size(153, 39);
			this._AddColumn.TabIndex = 2;
			this._AddColumn.Text = "現在のデッキへ読み込み";
			this._AddColumn.UseVisualStyleBackColor = true;
			this._AddColumn.Click += new System.EventHandler(this._AddColumn_Click);
			// 
			// _Cancel
			// 
			this._Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._Cancel.Location = new System.Drawing.Point(666, 538);
			this._Cancel.Name = "_Cancel";
			this._Cancel.Size = new System.Drawing.Size(107, 39);
			this._Cancel.TabIndex = 3;
			this._Cancel.Text = "キャンセル";
			this._Cancel.UseVisualStyleBackColor = true;
			// 
			// _InClipBord
			// 
			this._InClipBord.Location = new System.Drawing.Point(622, 38);
			this._InClipBord.Name = "_InClipBord";
			this._InClipBord.Size = new System.Drawing.Size(151, 25);
			this._InClipBord.TabIndex = 4;
			this._InClipBord.Text = "クリップボードから取り込み";
			this._InClipBord.UseVisualStyleBackColor = true;
			this._InClipBord.Click += new System.EventHandler(this._InClipBord_Click);
			// 
			// _TotalCount
			// 
			this._TotalCount.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._TotalCount.Location = new System.Drawing.Point(666, 512);
			this._TotalCount.Name = "_TotalCount";
			this._TotalCount.Size = new System.Drawing.Size(107, 23);
			this._TotalCount.TabIndex = 5;
			this._TotalCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label2.Location = new System.Drawing.Point(15, 54);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(172, 12);
			this.label2.TabIndex = 6;
			this.label2.Text = "デッキリストをドロップしてください";
			// 
			// _AddDeck
			// 
			this._AddDeck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._AddDeck.Location = new System.Drawing.Point(348, 538);
			this._AddDeck.Name = "_AddDeck";
			this._AddDeck.Size = new System.Drawing.Size(153, 39);
			this._AddDeck.TabIndex = 7;
			this._AddDeck.Text = "新しいデッキへ読み込み";
			this._AddDeck.UseVisualStyleBackColor = true;
			this._AddDeck.Click += new System.EventHandler(this._AddDeck_Click);
			// 
			// _BaseList
			// 
			this._BaseList.AllowDrop = true;
			this._BaseList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            sourceTextColumn});
			this._BaseList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._BaseList.Font = new System.Drawing.Font("ＭＳ ゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._BaseList.FullRowSelect = true;
			this._BaseList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._BaseList.Location = new System.Drawing.Point(0, 0);
			this._BaseList.Name = "_BaseList";
			this._BaseList.Size = new System.Drawing.Size(367, 440);
			this._BaseList.Partner = null;
			this._BaseList.TabIndex = 0;
			this._BaseList.UseCompatibleStateImageBehavior = false;
			this._BaseList.View = System.Windows.Forms.View.Details;
			this._BaseList.DragDrop += new System.Windows.Forms.DragEventHandler(this._Preview_DragDrop);
			this._BaseList.DragEnter += new System.Windows.Forms.DragEventHandler(this._Preview_DragEnter);
			// 
			// sourceTextColumn
			// 
			sourceTextColumn.Text = "";
			sourceTextColumn.Width = 346;
			// 
			// _ImportList
			// 
			this._ImportList.AllowDrop = true;
			this._ImportList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            cardNameColumn,
            countColumn});
			this._ImportList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ImportList.Font = new System.Drawing.Font("ＭＳ ゴシック", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this._ImportList.FullRowSelect = true;
			this._ImportList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ImportList.Location = new System.Drawing.Point(0, 0);
			this._ImportList.Name = "_ImportList";
			this._ImportList.Size = new System.Drawing.Size(390, 440);
			this._ImportList.Partner = null;
			this._ImportList.TabIndex = 1;
			this._ImportList.UseCompatibleStateImageBehavior = false;
			this._ImportList.View = System.Windows.Forms.View.Details;
			this._ImportList.DoubleClick += new System.EventHandler(this._ImportList_DoubleClick);
			this._ImportList.DragDrop += new System.Windows.Forms.DragEventHandler(this._Preview_DragDrop);
			this._ImportList.DragEnter += new System.Windows.Forms.DragEventHandler(this._Preview_DragEnter);
			// 
			// cardNameColumn
			// 
			cardNameColumn.Text = "カード名";
			cardNameColumn.Width = 314;
			// 
			// countColumn
			// 
			countColumn.Text = "枚数";
			countColumn.Width = 47;
			// 
			// ImportForm
			// 
			this.AcceptButton = this._AddDeck;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._Cancel;
			this.ClientSize = new System.Drawing.Size(785, 589);
			this.Controls.Add(this._AddDeck);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._TotalCount);
			this.Controls.Add(this._InClipBord);
			this.Controls.Add(this._Cancel);
			this.Controls.Add(this._AddColumn);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.splitContainer1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TextImport";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "デッキリストのインポート";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.SplitContainer splitContainer1;
		private SyncedListView _BaseList;
		private SyncedListView _ImportList;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _AddColumn;
		private System.Windows.Forms.Button _Cancel;
		private System.Windows.Forms.Button _InClipBord;
		private System.Windows.Forms.Label _TotalCount;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button _AddDeck;
	}
}
