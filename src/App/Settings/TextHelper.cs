namespace App.Settings
{
	using System.Linq;
	using System.Text;

	/// <summary>
	/// Holds a UTF-8 encoding and joins strings with no separator, so an empty call returns "".
	/// </summary>
	internal static class TextHelper
	{
		public static Encoding Utf8 = Encoding.GetEncoding("utf-8");

		public static string JoinStrings(params string[] parts)
		{
			return string.Join("", parts);
		}
	}
}
