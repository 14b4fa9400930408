/*
 * Builds a web address for the card assigned to this link label and opens it with the system's
 * default handler when the label is clicked. OnClick picks one of the private URL builders
 * according to CardLinkTarget. Each builder takes a format string from CardRepository.Urls and
 * fills it with the card's FullName or its percent-encoded Title. The two report builders also
 * scan CardRepository.GetDataSources for the highest data version. A click does nothing until Card
 * has been set.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Cards;
using App.Settings;
using App.Furigana;
using System.Text;

namespace CardBrowser
{
    class ExternalLinkLabel : LinkLabel
    {
        public enum LinkTarget
        {
            CardName,
            Reading,
            Rules,
            RandomCard,
            Discussion,
            LatestSet,
            Encoded
        }

        /// <summary>
        /// Starts between 1 and 5. RandomCard clicks count it down, and the click that finds it at
        /// 0 gets the top page instead of the item search. For a start of 3, clicks 1 to 3 open
        /// item pages and click 4 opens the top page. After that the value is negative, so later
        /// clicks open item pages again.
        /// </summary>
        int shopTopCountdown;

        private LinkTarget target;
        public LinkTarget CardLinkTarget { set { target = value; } get { return target; } }

        private Card card;
        [System.ComponentModel.Browsable(false)]
        public Card Card { set { card = value; } get { return card; } }

        public ExternalLinkLabel()
        {
            System.Random random = new Random();
            // Next(5) yields 0 to 4, so the countdown starts between 1 and 5.
            shopTopCountdown = random.Next(5) + 1;
        }

        protected override void OnClick(EventArgs e)
        {
            // With no card, no URL is built and base.OnClick is skipped, so the Click event is not
            // raised either.
            if (this.Card==null){ return; }

            string url;
            switch (this.target)
            {
                case LinkTarget.CardName:
                    url = GetOfficialCardUrl(this.Card);
                    break;
                case LinkTarget.Reading:
                    url = GetWikiUrl(this.Card);
                    break;
                case LinkTarget.Rules:
                    url = GetFaqUrl(this.Card);
                    break;
                case LinkTarget.RandomCard:
                    url = GetShopUrl(this.Card,(shopTopCountdown==0));
                    shopTopCountdown--;
                    break;
                case LinkTarget.Discussion:
                    url = GetAuctionUrl(this.Card);
                    break;
                case LinkTarget.LatestSet:
                    url = GetReportUrl(this.Card);
                    break;
                case LinkTarget.Encoded:
                    url = GetExtraReportUrl(this.Card);
                    break;
                // For an unlisted target nothing opens and Click is not raised.
                default:
                    return;
            }

            try
            {
                // Process.Start hands the URL to the shell's default handler, and any exception it
                // throws is swallowed here.
                Process.Start(url);
            }
            catch { }

            // This is reached for every built URL, whether or not opening it succeeded, so Click
            // subscribers run after the launch attempt.
            base.OnClick(e);
        }

        private string GetOfficialCardUrl(Card card)
        {
            string format = CardRepository.Urls.GetPage(UrlCatalog.PageKind.OfficialCardPage);
            string url = string.Format(format, card.FullName);

            return url;
        }

        private string GetFaqUrl(Card card)
        {
            string format = CardRepository.Urls.GetPage(UrlCatalog.PageKind.OfficialFaqPage);

            string name = card.FullName;
            // Inserts a space after every "RVX" unless the name already holds "RVXX", so "RVX-001"
            // becomes "RV X-001".
            if (!name.Contains("RVXX")) { name = name.Replace("RVX", "RV X"); }

            string url = string.Format(format, name);

            return url;
        }

        private string GetWikiUrl(Card card)
        {
            string format = CardRepository.Urls.GetPage(UrlCatalog.PageKind.WikiPage);

            byte[] bytes = TextHelper.Utf8.GetBytes(card.Title);
            var encoded = new StringBuilder(80);
            // Every byte becomes %XX, ASCII letters included, so "A" becomes "%41" and no
            // character is left unescaped.
            for (int i = 0; bytes.Length > i; i++) { encoded.Append('%').Append(bytes[i].ToString("X2")); }
            string url = string.Format(format, encoded.ToString());

            return url;
        }

        private string GetShopUrl(Card card,bool topPage)
        {
            string format=string.Empty;
            // topPage only chooses the format string; the encoded title is still passed as
            // argument 0, and string.Format ignores it if the format has no placeholder.
            if (topPage)
            { format = CardRepository.Urls.GetPage(UrlCatalog.PageKind.RakutenTop); }
            else{ format= CardRepository.Urls.GetPage(UrlCatalog.PageKind.RakutenItems); }
            // Uses the same escaping as GetWikiUrl, but on the EUC-JP bytes of the title, so each
            // kana becomes two %XX pairs.
            byte[] bytes = System.Text.Encoding.GetEncoding("euc-jp").GetBytes(card.Title);
            var encoded = new StringBuilder(80);
            for (int i = 0; bytes.Length > i; i++) { encoded.Append('%').Append(bytes[i].ToString("X2")); }

            string url = string.Format(format, encoded.ToString());

            return url;
        }

        private string GetAuctionUrl(Card card)
        {
            string format = CardRepository.Urls.GetPage(UrlCatalog.PageKind.YahooAuction);

            // Uses the same EUC-JP escaping as GetShopUrl.
            byte[] bytes = System.Text.Encoding.GetEncoding("euc-jp").GetBytes(card.Title);
            var encoded = new StringBuilder(80);
            for (int i = 0; bytes.Length > i; i++) { encoded.Append('%').Append(bytes[i].ToString("X2")); }
            string url = string.Format(format, encoded.ToString());

            return url;
        }

        private string GetReportUrl(Card card)
        {
            string format = CardRepository.Urls.GetPage(UrlCatalog.PageKind.CardDataReportPage);
            string highest = string.Empty;
            foreach (CardDataFile file in CardRepository.GetDataSources())
            {
                // Versions are compared as text with string.CompareTo, and a version replaces
                // highest only if it sorts after it. With no data sources, highest stays empty.
                highest = (highest.CompareTo(file.Version) < 0) ? file.Version : highest;
            }
            // Argument 0 is the card's FullName and argument 1 is the highest data version found
            // above.
            string url = string.Format(format, card.FullName, highest);

            return url;
        }

        private string GetExtraReportUrl(Card card)
        {
            // Works the same way as GetReportUrl, but uses the extra-data report format.
            string format = CardRepository.Urls.GetPage(UrlCatalog.PageKind.ExtraDataReportPage);
            string highest = string.Empty;
            foreach (CardDataFile file in CardRepository.GetDataSources())
            {
                highest = (highest.CompareTo(file.Version) < 0) ? file.Version : highest;
            }
            string url = string.Format(format, card.FullName, highest);

            return url;
        }
    }
}
