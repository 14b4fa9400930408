/*
 * Holds shared static resources: three MS Gothic fonts (8.25 point, 9 point and 9 point bold), the
 * program title, and a Shift-JIS encoding fetched once when the class is first used.
 */
using System.Text;
using System.Drawing;

namespace App.Settings
{
    /// <summary>
    /// ユーティリティ
    /// </summary>
    internal static class AppResources
    {
        /// <summary>
        /// フォント
        /// </summary>
        public static Font SmallFont = new Font("ＭＳ ゴシック", 8.25f);
        public static Font NormalFont = new Font("ＭＳ ゴシック", 9f);
        public static Font BoldFont = new Font("ＭＳ ゴシック", 9f, System.Drawing.FontStyle.Bold);

        /// <summary>
        /// プログラムタイトル
        /// </summary>
        public static readonly string AppTitle = "BSデッキメーカー";

        /// <summary>
        /// エンコード情報
        /// </summary>
        public static readonly Encoding ShiftJis = Encoding.GetEncoding("shift-jis");
    }
}
