/*
 * Adds nested pattern classes to a RichTextBox that shows effect text. The two bracket classes
 * each build one regex for their bracket pair and, when the text holds a number inside that pair,
 * store it in base.dqh, the square-bracket form in dqq and the tortoise-shell form in dqr. The
 * remaining classes derive from TextRunBase and add no members of their own.
 */
using System.Text.RegularExpressions;

namespace Controls
{
    /// <summary>
    /// 効果文字列を表示するテキストボックスです。
    /// </summary>
    partial class CardTextBox : System.Windows.Forms.RichTextBox
    {
        /// <summary>
        /// 引数部に数が入っているパターンのクラスです。
        /// </summary>
        private class SquareBracketCount : BracketTextBase
        {
            /// <summary>
            /// 判定用の正規表現です。
            /// </summary>
            private static Regex reg;

            /// <summary>
            /// ［■■■■■］
            /// </summary>
            static SquareBracketCount()
            {
                // Runs once per class, so every instance shares this single regex built from the
                // bracket pair.
                reg = cwj("［", "］");
            }

            /// <summary>
            /// ［］内の数値を取得します。
            /// </summary>
            /// <param name="effect"></param>
            public override void wk(TextRunArgs effect)
            {
                int? temp = this.cwj(effect, reg, "［", "］");
                // When no number is found, dqq keeps its previous value instead of being cleared.
                if (temp != null)
                {
                    base.dqh.dqq = temp;
                }
            }
        }

        /// <summary>
        /// 引数部に数が入っているパターンのクラスです。
        /// </summary>
        private class TortoiseBracketCount : BracketTextBase
        {
            /// <summary>
            /// 判定用の正規表現です。
            /// </summary>
            private static Regex reg;

            /// <summary>
            /// 〔■■■■■〕
            /// </summary>
            static TortoiseBracketCount()
            {
                // Built once for the class from the 〔〕 pair and shared by every instance.
                reg = cwj("〔", "〕");
            }

            /// <summary>
            /// 〔〕内の数値を取得します。
            /// </summary>
            /// <param name="effect"></param>
            public override void wk(TextRunArgs effect)
            {
                int? temp = this.cwj(effect, reg, "〔", "〕");
                if (temp != null)
                {
                    // Set only when a number was found, so an earlier dqr value survives text
                    // without one.
                    base.dqh.dqr = temp;
                }
            }
        }

        /// <summary>
        /// 固定文字列のパターンのクラスです。
        /// </summary>
        private class PlainTextRun : TextRunBase
        {
        }

        /// <summary>
        /// 固定文字列のパターンのクラスです。
        /// </summary>
        private class ItalicTextRun : TextRunBase
        {
        }

        /// <summary>
        /// 固定文字列のパターンのクラスです。
        /// </summary>
        private class HeadingTextRun : TextRunBase
        {
        }

        /// <summary>
        /// 固定文字列のパターンのクラスです。
        /// </summary>
        private class UnderlineTextRun : TextRunBase
        {
        }

        /// <summary>
        /// 固定文字列のパターンのクラスです。
        /// </summary>
        private class ColorTextRun : TextRunBase
        {
        }

        /// <summary>
        /// 固定文字列のパターンのクラスです。
        /// </summary>
        private class SizeTextRun : TextRunBase
        {
        }
    }
}
