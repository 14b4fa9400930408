/*
 * An immutable section, key and value triple; it is the row shape that a binder's GetEntries
 * returns for one section.
 */
namespace Configuration
{
	internal class SettingRecord
	{
		public readonly string Section;
		public readonly string Key;
		public readonly string Value;

		/// <summary>インスタンスを初期化します。</summary>
		public SettingRecord (string section, string key, string value)
		{
			Section = section;
			this.Key = key;
			this.Value = value;
		}
	}
}
