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
        /// The value starts from 1 to 5 and is decremented on each shop click. The top page is
        /// chosen only when it reaches 0, which happens on the 1st to 5th click; after that it goes
        /// negative and the items page is always used.
        /// </summary>
        int rnd;

        private LinkTarget _Link;
        public LinkTarget CardLinkTarget { set { _Link = value; } get { return _Link; } }

        private Card temp;
        [System.ComponentModel.Browsable(false)]
        public Card Card { set { temp = value; } get { return temp; } }

        public ExternalLinkLabel()
        {
            System.Random R = new Random();
            rnd = R.Next(5) + 1;
        }

        protected override void OnClick(EventArgs e)
        {
            // With no card there is nothing to format into the URL, and the base click is not
            // raised either.
            if (this.Card==null){ return; }

            string linkTarget;
            switch (this._Link)
            {
                case LinkTarget.CardName:
                    linkTarget = GetOfficialCardUrl(this.Card);
                    break;
                case LinkTarget.Reading:
                    linkTarget = GetWikiUrl(this.Card);
                    break;
                case LinkTarget.Rules:
                    linkTarget = GetFaqUrl(this.Card);
                    break;
                case LinkTarget.RandomCard:
                    linkTarget = GetShopUrl(this.Card,(rnd==0));
                    rnd--;
                    break;
                case LinkTarget.Discussion:
                    linkTarget = GetAuctionUrl(this.Card);
                    break;
                case LinkTarget.LatestSet:
                    linkTarget = GetReportUrl(this.Card);
                    break;
                case LinkTarget.Encoded:
                    linkTarget = GetExtraReportUrl(this.Card);
                    break;
                default:
                    return;
            }

            // Any failure to launch the browser is swallowed, and the base click still runs
            // afterwards.
            try
            {
                Process.Start(linkTarget);
            }
            catch { }

            base.OnClick(e);
        }

        private string GetOfficialCardUrl(Card card)
        {
            string testStr = CardRepository.Urls.GetPage(UrlCatalog.PageKind.OfficialCardPage);
            string Url = string.Format(testStr, card.FullName);

            return Url;
        }

        private string GetFaqUrl(Card card)
        {
            string testStr = CardRepository.Urls.GetPage(UrlCatalog.PageKind.OfficialFaqPage);

            string rubi = card.FullName;
            // "RVX" becomes "RV X" unless the name already contains "RVXX", which keeps that
            // longer code untouched.
            if (!rubi.Contains("RVXX")) { rubi = rubi.Replace("RVX", "RV X"); }

            string Url = string.Format(testStr, rubi);

            return Url;
        }

        private string GetWikiUrl(Card card)
        {
            string testStr = CardRepository.Urls.GetPage(UrlCatalog.PageKind.WikiPage);

            byte[] code1 = TextHelper.Utf8.GetBytes(card.Title);
            var release = new StringBuilder(80);
            // Every byte is percent-encoded, letters and digits included. For example, UTF-8 "あ"
            // becomes "%E3%81%82".
            for (int i = 0; code1.Length > i; i++) { release.Append('%').Append(code1[i].ToString("X2")); }
            string Url = string.Format(testStr, release.ToString());

            return Url;
        }

        private string GetShopUrl(Card card,bool a)
        {
            string testStr=string.Empty;
            if (a)
            { testStr = CardRepository.Urls.GetPage(UrlCatalog.PageKind.RakutenTop); }
            else{ testStr= CardRepository.Urls.GetPage(UrlCatalog.PageKind.RakutenItems); }
            // These shop and auction sites take EUC-JP bytes, so the title is encoded with that
            // charset rather than UTF-8.
            byte[] code1 = System.Text.Encoding.GetEncoding("euc-jp").GetBytes(card.Title);
            var release = new StringBuilder(80);
            for (int i = 0; code1.Length > i; i++) { release.Append('%').Append(code1[i].ToString("X2")); }

            string Url = string.Format(testStr, release.ToString());

            return Url;
        }

        private string GetAuctionUrl(Card card)
        {
            string testStr = CardRepository.Urls.GetPage(UrlCatalog.PageKind.YahooAuction);

            byte[] code1 = System.Text.Encoding.GetEncoding("euc-jp").GetBytes(card.Title);
            var release = new StringBuilder(80);
            for (int i = 0; code1.Length > i; i++) { release.Append('%').Append(code1[i].ToString("X2")); }
            string Url = string.Format(testStr, release.ToString());

            return Url;
        }

        private string GetReportUrl(Card card)
        {
            string testStr = CardRepository.Urls.GetPage(UrlCatalog.PageKind.CardDataReportPage);
            string highest = string.Empty;
            foreach (CardDataFile file in CardRepository.GetDataSources())
            {
                // This uses a culture-sensitive string comparison, not a numeric one, so "9" ranks
                // above "10".
                highest = (highest.CompareTo(file.Version) < 0) ? file.Version : highest;
            }
            string Url = string.Format(testStr, card.FullName, highest);

            return Url;
        }

        private string GetExtraReportUrl(Card card)
        {
            string testStr = CardRepository.Urls.GetPage(UrlCatalog.PageKind.ExtraDataReportPage);
            string highest = string.Empty;
            foreach (CardDataFile file in CardRepository.GetDataSources())
            {
                highest = (highest.CompareTo(file.Version) < 0) ? file.Version : highest;
            }
            string Url = string.Format(testStr, card.FullName, highest);

            return Url;
        }
    }
}
