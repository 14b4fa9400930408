/*
 * Downloads a web page as UTF-8 text and fills the inherited Entries list with one entry for each
 * "name（N枚）" match in it. Each matched name is compared against the full names of the cards in the
 * card repository. A known card gets a single match, its title and the parsed count. An unknown
 * name keeps the raw matched text and a count of zero.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using App.Settings;
using Cards;

namespace Abilities2
{
    /// <summary>
    /// Webサイトのデッキリストを解析して表現する辞書クラス
    /// </summary>
    internal class DeckDownloader : DeckEntryBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="url">Webサイトの文字列</param>
        public DeckDownloader(string url)
        {
            // Webサイトを取得する
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            string page;
            try
            {
                page = client.DownloadString(url);
            }
            catch
            {
                // If the download throws for any reason, the constructor returns with Entries left
                // empty.
                return;
            }

            // デッキリストを解析するための正規表現
            Regex regex = new Regex(@"(?<code>[^ \t]+)（(?<count>[\d]+)枚）");

            // デッキリストを解析する
            for (Match match = regex.Match(page); match.Success; match = match.NextMatch())
            {
                // コードに一致するカードを探す
                Card card = CardRepository.Cards.Items.Find(candidate => candidate.FullName == match.Groups["code"].Value);
                if (card == null)
                {
                    // An unknown name still adds an entry, with no cards, a count of zero and the
                    // whole matched text, for example "XYZ（3枚）".
                    base.Entries.Add(new DeckEntry(new MatchResult[] { }, match.Value, 0));
                    continue;
                }

                // 一行のデッキリストを作成する
                int count = int.Parse(match.Groups["count"].Value);
                base.Entries.Add(new DeckEntry(new MatchResult[] { new MatchResult(card, false) }, card.Title, count));
            }
        }
    }
}
