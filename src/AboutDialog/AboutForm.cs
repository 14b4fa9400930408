/*
 * Fills the version panel with this application's link and icon and with a three-part version
 * taken from the executing assembly. After HookMouseHover is called, it also records whether the
 * mouse has hovered over the panel or over any of its direct child controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AboutDialog
{
	internal partial class AboutForm : Versioning.AboutPanel
	{
		private bool mouseHovered;
		private IContainer components;

		public AboutForm ()
		{
			InitializeComponent ();
			base.Url = App.Furigana.UrlCatalog.BaseUrl;
			System.Version version = System.Reflection.Assembly.GetExecutingAssembly ().GetName ().Version;
			base.Version = string.Format ("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
			base.CopyrightYear = 0;
		}

		public void HookMouseHover ()
		{
			// Only direct children are hooked; controls nested inside them raise no hover here.
			foreach (Control item in Controls)
				item.MouseHover += new EventHandler (OnMouseHover);

			MouseHover += new EventHandler (OnMouseHover);
		}

		private void OnMouseHover (object sender, EventArgs e)
		{
			mouseHovered = true;
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
				components.Dispose ();
			base.Dispose (disposing);
		}

		/// <summary>Visual Studio コード エディタを使用して、このメソッドの内容を変更しないでください。</summary>
		private void InitializeComponent ()
		{
			SuspendLayout ();
			base.AppIcon = Resources.ImageResources.CardBitmap;
			AutoScaleDimensions = new System.Drawing.SizeF (6F, 12F);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "VersionPanel";
			ResumeLayout (false);
		}
	}
}
