using System.CodeDom.Compiler;
using System.Configuration;

namespace Resources
{
	[GeneratedCode( "Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0" )]
	internal sealed class AppSettings : ApplicationSettingsBase
	{
		private static AppSettings defaultInstance = (AppSettings)SettingsBase.Synchronized( new AppSettings() );

		public static AppSettings Default
		{
			get { return defaultInstance; }
		}

		public AppSettings()
		{
		}
	}
}
