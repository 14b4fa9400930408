/*
 * Each access returns a new blank 96×96 bitmap.
 */
using System.Drawing;

namespace Resources
{
	/// <summary>
	/// 画像リソース（絵が無いので空白の画像）
	/// </summary>
	internal static class ImageResources
	{
		public static Bitmap CardBitmap
		{
			get { return new Bitmap( 96, 96 ); }
		}
	}
}
