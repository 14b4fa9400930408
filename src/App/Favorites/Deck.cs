/*
 * Holds a per-card quantity for every card in the repository and sums those quantities for deck
 * statistics. DeckCard pairs one Card with a nullable quantity and raises QuantityChanged with the
 * signed change whenever the quantity actually changes. Deck builds one DeckCard per repository
 * card. A card not in the deck is therefore an entry with a null or zero quantity, not a missing
 * entry, and every count method treats null as zero.
 */
using App.Settings;
using Cards;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Favorites
{
    class DeckCard
    {
        /// <summary>
        /// <see cref="Quantity"/>が変更された時に発生するイベント
        /// </summary>
        public event QuantityChangedHandler QuantityChanged;
        /// <summary>
        /// デッキ枚数を指定した場合に発生するイベントです。
        /// </summary>
        /// <param name="e"></param>
        private void OnQuantityChanged(QuantityChangedEventArgs e)
        {
            if (this.QuantityChanged != null)
                this.QuantityChanged(this, e);
        }

        /// <summary>
        /// 枚数を取得または指定します。
        /// </summary>
        public int? Quantity
        {
            get { return this.quantity; }
            set
            {
                // Null to null is no change and raises nothing.
                if (!quantity.HasValue && !value.HasValue)
                    return;
                // HasValue is compared first, so .Value is only read when both sides hold a value;
                // setting the same number again raises nothing.
                if (quantity.HasValue != value.HasValue || quantity.Value != value.Value)
                {
                    // Null counts as 0 on both sides: 3 to null gives Delta -3 with IsRemoved
                    // true, while null to 0 gives Delta 0 and still raises the event.
                    int delta = (value.HasValue ? value.Value : 0) - (quantity.HasValue ? quantity.Value : 0);
                    quantity = value;
                    this.OnQuantityChanged(new QuantityChangedEventArgs(delta, !value.HasValue));
                }
            }
        }
        public readonly Card Card;

        public DeckCard(Card card)
        {
            Card = card;
        }
        public class QuantityChangedEventArgs
        {
            public readonly int Delta;
            public readonly bool IsRemoved;
            public QuantityChangedEventArgs(int delta, bool isRemoved)
            {
                this.Delta = delta;
                this.IsRemoved = isRemoved;
            }
        }
        public delegate void QuantityChangedHandler(object sender, DeckCard.QuantityChangedEventArgs e);
        private int? quantity;
    }

    /// <summary>
    /// The list itself is in repository item order; DeckCards holds the same DeckCard objects, so a
    /// quantity set through either list is seen by both.
    /// </summary>
    class Deck : List<DeckCard>
    {
        public List<DeckCard> DeckCards
        {
            get { return this.deckCards; }
            private set { this.deckCards = value; }
        }
        private List<DeckCard> deckCards;

        /// <summary>
        /// Reads the repository once, at construction; cards added to it later get no entry.
        /// </summary>
        public Deck()
        {
            foreach (var card in CardRepository.Cards.Items)
                this.Add(new DeckCard(card));

            DeckCards = new List<DeckCard>();
            // DeckCards uses the same entries reordered by Cards.Orders, which must hold one valid
            // index per card.
            for (int i = 0; i < this.Count; i++)
                DeckCards.Add(this[CardRepository.Cards.Orders[i]]);
        }

        /// <summary>
        /// デッキの枚数を取得します。
        /// </summary>
        /// <returns></returns>
        public int TotalCount()
        {
            int total = 0;
            foreach (var entry in this)
                total += entry.Quantity.HasValue ? entry.Quantity.Value : 0;
            return total;
        }

        /// <summary>
        /// 指定された種類のデッキ枚数を取得します。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int CountByType(Card.CardKind type)
        {
            int total = 0;

            foreach (var entry in this.FindAll(i => i.Card.CardType == type))
                total += entry.Quantity.HasValue ? entry.Quantity.Value : 0;

            return total;
        }

        /// <summary>
        /// 指定された種類・色のデッキ枚数を取得します。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public int CountByTypeAndColor(Card.CardKind type, Card.Element element)
        {
            int total = 0;

            // Mixed matches any card with more than one color; any other element matches only
            // single-color cards of that color, so a two-color card counts under Mixed and under
            // neither of its colors.
            foreach (var entry in this.FindAll(i =>
                i.Card.CardType == type && (element == Card.Element.Mixed ? (1 < i.Card.Colors.Length) : (i.Card.Colors[0] == element && i.Card.Colors.Length == 1))))
                total += entry.Quantity.HasValue ? entry.Quantity.Value : 0;

            return total;
        }


        /// <summary>
        /// 指定された条件に満たすデッキ枚数を計算します。
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public int CountMatching(Predicate<DeckCard> match)
        {
            // A null predicate yields 0 rather than counting everything.
            if (match == null)
                return 0;

            int total = 0;
            // Null and zero quantities are skipped before the predicate runs, so the predicate
            // only sees entries with a nonzero quantity.
            foreach (var entry in this)
                if (entry.Quantity != null && entry.Quantity != 0 && match(entry))
                    total += entry.Quantity.Value;
            return total;
        }
    }
}
