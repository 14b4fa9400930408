/*
 * Holds the program's persisted settings as one shared instance. The instance is created through a
 * nested holder class and filled in its constructor by loading the "Config" store. Save writes the
 * same fields back.
 */
using System;
using System.Reflection;
using Configuration;

namespace App.Settings {
	class AppSettings {
		private class SettingsHolder {
			public SettingsHolder() {
			}
			public static readonly AppSettings Shared=new AppSettings();
		}

		[Persist("FileName")]
		public string FileName;

		/// <summary>
		/// The stored default is false: a load without a saved LongName sets it to false.
		/// </summary>
		[Persist("LongName", false)]
		public bool UseLongName=true;

		[Persist("KanaEnable")]
		public bool KanaEnabled;

		[Persist("LastUpdateSerialNumber")]
		public string LastUpdateSerial="";

		[Persist("PleasClearTextCache")]
		public bool ClearTextCache;

		private AppSettings() {
			// The fresh serial is set before loading, so a loaded value can replace it.
			this.UpdateSerialNumber();
			AppServices.StateStore.LoadSettings(this, "Config");
		}

		public void Save() {
			AppServices.StateStore.SaveSettings(this, "Config");
		}

		public void UpdateSerialNumber() {
			Version version=Assembly.GetExecutingAssembly().GetName().Version;
			string versionText=version.Major.ToString()+"."+version.Minor.ToString()+"."+version.Build.ToString();
			// The serial is the timestamp as yyyyMMddHHmmss, an underscore, then
			// Major.Minor.Build; the revision is left out.
			this.LastUpdateSerial=DateTime.Now.ToString("yyyyMMddHHmmss") +"_"+ versionText;
		}
        
		public static AppSettings Instance {
			get {
				return SettingsHolder.Shared;
			}
		}
	}
}
