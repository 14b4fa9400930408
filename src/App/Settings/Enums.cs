/*
 * Three enums with explicit values. MasterFileKind values Variant11 to Variant13 select the files
 * read by the importers in App.Furigana.
 */
namespace App.Settings
{
	internal enum TemplateKind
	{
		None = 0,
		First = 1,
		Second = 2,
	}

	internal enum UserFileKind
	{
		Off = 0,
		On = 1,
	}

	internal enum MasterFileKind
	{
		Variant0 = 0,
		Variant1 = 1,
		Variant2 = 2,
		Variant3 = 3,
		Variant4 = 4,
		Variant5 = 5,
		Variant6 = 6,
		Variant7 = 7,
		Variant8 = 8,
		Variant9 = 9,
		Variant10 = 10,
		Variant11 = 11,
		Variant12 = 12,
		Variant13 = 13,
		Variant14 = 14,
		Variant15 = 15,
	}
}
