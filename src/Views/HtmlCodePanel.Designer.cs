using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Views
{
    partial class HtmlCodePanel : UserControl
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._ToClipBord = new System.Windows.Forms.Button();
            this._HtmlCode = new System.Windows.Forms.TextBox();
            Panel panel4 = new System.Windows.Forms.Panel();
            Label label5;
            panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel4
            // 
            panel4.Controls.Add(this._ToClipBord);
            label5 = new System.Windows.Forms.Label();
            panel4.Controls.Add(label5);
            panel4.Dock = System.Windows.Forms.DockStyle.Top;
            panel4.Location = new System.Drawing.Point(0, 0);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(511, 21);
            panel4.TabIndex = 11;
            // 
            // _ToClipBord
            // 
            this._ToClipBord.Dock = System.Windows.Forms.DockStyle.Right;
            this._ToClipBord.Location = new System.Drawing.Point(414, 0);
            this._ToClipBord.Name = "_ToClipbord";
            this._ToClipBord.Size = new System.Drawing.Size(97, 21);
            this._ToClipBord.TabIndex = 8;
            this._ToClipBord.Text = "クリップボードへ";
            this._ToClipBord.UseVisualStyleBackColor = true;
            this._ToClipBord.Click += new System.EventHandler(this._ToClipBord_Click);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            label5.Location = new System.Drawing.Point(3, 3);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(115, 15);
            label5.TabIndex = 6;
            label5.Text = "Web公開用コード";
            // 
            // _HtmlCode
            // 
            this._HtmlCode.BackColor = System.Drawing.SystemColors.Window;
            this._HtmlCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this._HtmlCode.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this._HtmlCode.Location = new System.Drawing.Point(0, 21);
            this._HtmlCode.Multiline = true;
            this._HtmlCode.Name = "_HtmlCode";
            this._HtmlCode.ReadOnly = true;
            this._HtmlCode.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._HtmlCode.Size = new System.Drawing.Size(511, 224);
            this._HtmlCode.TabIndex = 10;
            this._HtmlCode.WordWrap = false;

            // 
            // HtmlStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._HtmlCode);
            this.Controls.Add(panel4);
            this.Name = "HtmlStatus";
            this.Size = new System.Drawing.Size(511, 245);

            panel4.ResumeLayout(false);
            panel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();


        }
    }
}
