/*
 * Splits the text into lines and turns each line into a deck entry, using the cards and count that
 * a ReadingResolver derives from that line.
 */
using System;
using System.IO;

using App.Settings;

namespace Abilities2
{
    /// <summary>
    /// テキストファイルを解析して表現する辞書クラス
    /// </summary>
    internal class DeckTextParser : DeckEntryBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="text">テキストファイルの文字列</param>
        public DeckTextParser(string text)
        {
            // ファイルストリームを作成する
            StringReader reader = new StringReader(text);

            // デッキリストを解析する
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // 一行のデッキリストを作成する
                ReadingResolver resolver = new ReadingResolver(line, false, false);
                // Every line, blank ones included, adds an entry whose text is the line exactly as
                // read.
                this.Entries.Add(new DeckEntry(resolver.Matches, line, resolver.Count));
            }
        }
    }
}
