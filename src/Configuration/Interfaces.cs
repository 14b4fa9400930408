/*
 * Contracts for converting setting strings in both directions and for creating binder entries.
 */
namespace Configuration
{
	internal interface IStringFormatter
	{
		string Format( string value );
		string Parse( string value );
	}

	internal interface IEntryProvider
	{
		SettingsBinder.BinderEntry[] CreateEntries( SettingsBinder binder );
	}
}
