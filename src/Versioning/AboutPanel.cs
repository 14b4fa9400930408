using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

namespace Versioning
{
	internal class AboutPanel : UserControl
	{
		private int copyrightYear;
		private Size initialSize;
		private IContainer components;
		private Label versionLabel;
		private Label buildTypeLabel;
		private Label buildLabel;
		private LinkLabel urlLink;
		private Label copyrightLabel;
		private PictureBox iconPicture;
		private Label appNameLabel;

		public AboutPanel ()
		{
			InitializeComponent ();
			// Captured after layout so OnResize can restore the designed size.
			initialSize = this.Size;
			appNameLabel.Text = Application.ProductName;
			FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo (System.Reflection.Assembly.GetExecutingAssembly ().Location);
			buildLabel.Text = "Build  " + fileVersion.FileMajorPart.ToString () + "." + fileVersion.FileMinorPart.ToString () + "." + fileVersion.FileBuildPart.ToString ();
#if !DEBUG
			buildTypeLabel.Text = "Release";
#endif
		}

		public string Url
		{
			get
			{
				return urlLink.Text;
			}

			set
			{
				urlLink.Text = value;
			}
		}

		public System.Drawing.Image AppIcon
		{
			get
			{
				return iconPicture.Image;
			}

			set
			{
				iconPicture.Image = value;
			}
		}

		public string Version
		{
			get
			{
				// Skips the 9-character prefix "Version  " added by the setter, so text set any
				// other way would be cut wrong.
				return versionLabel.Text.Substring (9);
			}

			set
			{
				versionLabel.Text = "Version  " + value;
			}
		}

		public int CopyrightYear
		{
			get
			{
				return copyrightYear;
			}

			set
			{
				copyrightYear = value;

				if (copyrightYear != 0)
					copyrightLabel.Text = "Copyright (c) " + copyrightYear.ToString () + "　 Belleza";
				else
				{
					AssemblyCopyrightAttribute assemblyCopyright = (AssemblyCopyrightAttribute) Attribute.GetCustomAttribute (System.Reflection.Assembly.GetExecutingAssembly (), typeof (AssemblyCopyrightAttribute));
					copyrightLabel.Text = assemblyCopyright.Copyright;
				}
			}
		}

		private void OnResize (object sender, EventArgs e)
		{
			// Any resize is undone, keeping the panel at its initial size.
			Size = initialSize;
		}

		private void OnUrlClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.urlLink.LinkVisited = true;

			try
			{
				// Opens the link text with the shell; any failure is swallowed so clicking never
				// throws.
				Process.Start (this.urlLink.Text);
			}
			catch
			{
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
				components.Dispose ();
			base.Dispose (disposing);
		}

		private void InitializeComponent ()
		{
			this.versionLabel = new Label ();
			this.buildTypeLabel = new Label ();
			this.buildLabel = new Label ();
			this.urlLink = new LinkLabel ();
			this.copyrightLabel = new Label ();
			this.iconPicture = new PictureBox ();
			this.appNameLabel = new Label ();
			((ISupportInitialize)(this.iconPicture)).BeginInit ();
			this.SuspendLayout ();
			// 
			// versionLabel
			// 
			this.versionLabel.FlatStyle = FlatStyle.System;
			this.versionLabel.Font = new Font ("ＭＳ ゴシック", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.versionLabel.Location = new Point (176, 48);
			this.versionLabel.Name = "_Version";
			this.versionLabel.Size = new Size (160, 16);
			this.versionLabel.TabIndex = 17;
			this.versionLabel.Text = "Version  1.2.3";
			// 
			// buildTypeLabel
			// 
			this.buildTypeLabel.Font = new Font ("ＭＳ ゴシック", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.buildTypeLabel.Location = new Point (280, 64);
			this.buildTypeLabel.Name = "_BuildType";
			this.buildTypeLabel.Size = new Size (56, 16);
			this.buildTypeLabel.TabIndex = 22;
			this.buildTypeLabel.Text = "Debug";
			// 
			// buildLabel
			// 
			this.buildLabel.FlatStyle = FlatStyle.System;
			this.buildLabel.Font = new Font ("ＭＳ ゴシック", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.buildLabel.Location = new Point (176, 64);
			this.buildLabel.Name = "_Build";
			this.buildLabel.Size = new Size (160, 16);
			this.buildLabel.TabIndex = 21;
			this.buildLabel.Text = "Build  1.2.3456";
			// 
			// urlLink
			// 
			this.urlLink.FlatStyle = FlatStyle.System;
			this.urlLink.Location = new Point (64, 112);
			this.urlLink.Name = "_URL";
			this.urlLink.Size = new Size (272, 16);
			this.urlLink.TabIndex = 20;
			this.urlLink.LinkClicked += new LinkLabelLinkClickedEventHandler (this.OnUrlClicked);
			// 
			// copyrightLabel
			// 
			this.copyrightLabel.FlatStyle = FlatStyle.System;
			this.copyrightLabel.Font = new Font ("ＭＳ Ｐ明朝", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
			this.copyrightLabel.Location = new Point (136, 88);
			this.copyrightLabel.Name = "_Copyright";
			this.copyrightLabel.Size = new Size (192, 20);
			this.copyrightLabel.TabIndex = 19;
			this.copyrightLabel.Text = "Copyright (c) 2004　 Belleza";
			// 
			// iconPicture
			// 
			this.iconPicture.Location = new Point (8, 8);
			this.iconPicture.Name = "_AppIconImage";
			this.iconPicture.Size = new Size (96, 96);
			this.iconPicture.SizeMode = PictureBoxSizeMode.Zoom;
			this.iconPicture.TabIndex = 18;
			this.iconPicture.TabStop = false;
			// 
			// appNameLabel
			// 
			this.appNameLabel.FlatStyle = FlatStyle.System;
			this.appNameLabel.Font = new Font ("ＭＳ Ｐ明朝", 20.25F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(128)));
			this.appNameLabel.Location = new Point (104, 16);
			this.appNameLabel.Name = "_AppName";
			this.appNameLabel.Size = new Size (224, 32);
			this.appNameLabel.TabIndex = 16;
			this.appNameLabel.Text = "AppName";
			// 
			// VersionPanel
			// 
			this.Controls.Add (this.versionLabel);
			this.Controls.Add (this.buildTypeLabel);
			this.Controls.Add (this.buildLabel);
			this.Controls.Add (this.urlLink);
			this.Controls.Add (this.copyrightLabel);
			this.Controls.Add (this.iconPicture);
			this.Controls.Add (this.appNameLabel);
			this.Name = "VersionPanel";
			// This is the size captured as initialSize in the constructor.
			this.Size = new Size (344, 136);
			this.Resize += new EventHandler (this.OnResize);
			((ISupportInitialize)(this.iconPicture)).EndInit ();
			this.ResumeLayout (false);
		}
	}
}
