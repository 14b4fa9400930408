/*
 * Describes one product entry, a pack name plus variant under a slash-separated series path, and
 * records which cards it contains. AddPrinting links each card both ways: the printing goes into
 * this product's Printings and into the card's Copies, so both lists stay in step. The name
 * properties differ in whether the series prefix is cut off and whether the variant is shown.
 */
using System;
using System.Collections.Generic;
using App.Settings;
using App.Favorites;

namespace Cards
{
    class CardProduct
    {
        public readonly string      ProductName;
        public readonly string      Variant;
        public readonly string      SeriesPath;
        public readonly int         SetNumber;
        /// <summary>ランダム収録の可否。</summary>
        public readonly bool        IsRandom;
        /// <summary>配布情報の可否。</summary>
        public readonly bool        IsDistribution;
        /// <summary>当該項目の収録カードのリスト。</summary>
        public readonly List<CardPrinting> Printings;
        public readonly string      DisplayName;
        /// <summary>パックの発売/配布日程</summary>
        public readonly DateTime?   ReleaseDate;

        /// <summary>SeriesPathを'/'で区切った配列表現。</summary>
        string[]   _SeriesPathParts;
        public string BaseName
        {
            get
            {
                // Cuts the series path off the front and trims the rest, so ProductName "Alpha
                // Booster" with SeriesPath "Alpha" gives "Booster"; otherwise the whole name is
                // returned.
                if (ProductName.StartsWith (SeriesPath)) { return ProductName.Substring (SeriesPath.Length).Trim (); }
                return ProductName;
            }
        }
        public string[] SeriesPathParts { get { return _SeriesPathParts; } private set { _SeriesPathParts = value; } }

        /// <summary>パック情報+カッコ付きの補足。</summary>
        public string      FullName
        {
            get
            {
                // Unlike DisplayName, this adds the variant in parentheses even when Variant is
                // empty.
                if (ProductName.StartsWith (SeriesPath)) { return ProductName.Substring (SeriesPath.Length).Trim () + "(" + Variant + ")"; }
                return ProductName + "(" + Variant + ")";
            }
        }

        public CardProduct (string productName, string variant, bool isRandom, bool isDistribution, string seriesPath, int setNumber, DateTime? releaseDate)
        {
            ProductName = productName;
            Variant = variant;
            IsRandom = isRandom;
            IsDistribution = isDistribution;
            SeriesPath = seriesPath;
            SetNumber = setNumber;
            Printings = new List<CardPrinting>();
            DisplayName = ProductName;
            // An empty Variant leaves DisplayName equal to ProductName, while "Foil" gives
            // "Name(Foil)".
            if(Variant.Length>0){ DisplayName += "(" + Variant + ")"; };
            ReleaseDate = releaseDate;

            // "A/B" gives ["A", "B"], and a path without '/' gives a single element, so index 0
            // always exists.
            SeriesPathParts = seriesPath.Split ('/');
        }

        public void AddPrinting (string id, int? count, NameEntry rarity)
        {
            // Cards are matched by FullName, and an id with no matching card adds nothing to
            // either list.
            Card card = CardRepository.Cards.Items.Find (x => x.FullName == id);
            if (card == null) { return; }

            DeckCard deckCard = new DeckCard (card);
            // count may be null when the source row had no number.
            deckCard.Quantity = count;

            CardPrinting printing = new CardPrinting (deckCard, rarity, this);
            Printings.Add (printing);
            card.Copies.Add (printing);
        }

        public class CardPrinting
        {
            public readonly DeckCard            Card;
            public readonly CardProduct         Product;
            public readonly NameEntry           Rarity;
            public CardPrinting(DeckCard card, NameEntry rarity, CardProduct product)
            {
                this.Card               = card;
                this.Product            = product;
                this.Rarity             = rarity;
            }
        }

    }
}
