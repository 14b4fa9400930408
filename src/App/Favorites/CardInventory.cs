/*
 * Keeps per-set card counts and a combined owned count for each card in step, loaded from and
 * saved to one user file. The constructor fills one Deck per set slot from the file, sums each
 * card's set counts into OwnedCards, and wires every entry's QuantityChanged to a single
 * CountUpdater. Editing a set entry pushes the same delta to the owned entry. Editing an owned
 * entry pushes it to the set chosen by the card's HighestRarity. Each propagated edit raises
 * Changed and sets IsModified, which PromptSave clears after writing CardSets back.
 */
namespace App.Favorites
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class CardInventory
    {
        /// <summary>
        /// Parallel by index with each set deck: entry i here holds the sum of entry i across every
        /// set.
        /// </summary>
        public readonly Deck OwnedCards;
        /// <summary>
        /// One deck per BlockIconInfos entry, so the slot count comes from the repository rather
        /// than the file.
        /// </summary>
        public readonly Deck[] CardSets;
        private bool isModified;

        /// <summary>
        /// The shared instance is held in InstanceHolder's static field, so the private constructor
        /// runs once.
        /// </summary>
        public static CardInventory Instance
        {
            get
            {
                return InstanceHolder.Shared;
            }
        }

        /// <summary>
        /// Raised after each edit that CountUpdater carries between OwnedCards and a set deck.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// 保有数ファイル (user/reserve.txt) を読み込み、弾ごとのデッキとその合計を作る
        /// </summary>
        private CardInventory()
        {
            string path = global::App.Settings.AppPaths.GetUserFilePath(global::App.Settings.UserFileKind.Off);
            DeckFile file = new DeckFile(path);
            file.LoadIfExists();
            // Extra decks in the file are ignored, and slots the file lacks start as new decks.
            this.CardSets = new Deck[global::App.Settings.CardRepository.BlockIconInfos.Entries.Count];
            for (int set = 0; set < this.CardSets.Length; set++)
            {
                this.CardSets[set] = set < file.Decks.Length ? file.Decks[set] : new Deck();
            }
            this.OwnedCards = new Deck();
            // One updater serves both directions, so its isUpdating flag stops a change it makes
            // from bouncing back through the opposite handler.
            CountUpdater updater = new CountUpdater();
            updater.owner = this;
            // Every set deck must have at least OwnedCards.Count entries, since set[index] is read
            // for each owned index.
            for (int index = 0; index < this.OwnedCards.Count; index++)
            {
                int total = 0;
                foreach (Deck set in this.CardSets)
                {
                    total += set[index].Quantity.GetValueOrDefault();
                    set[index].QuantityChanged += updater.ApplyToOwned;
                }
                // Example: counts 2, null and 1 across three sets give 3, while all null or zero
                // give null. The owned handler is attached only after this assignment, so the
                // initial total is not pushed back into a set.
                this.OwnedCards[index].Quantity = total == 0 ? null : new int?(total);
                this.OwnedCards[index].QuantityChanged += updater.ApplyToSets;
            }
        }

        /// <summary>
        /// Raises Changed only when at least one handler is attached.
        /// </summary>
        private void OnChanged(EventArgs e)
        {
            if (this.Changed != null)
            {
                this.Changed(this, e);
            }
        }

        /// <summary>
        /// Set true by CountUpdater after each propagated edit, and cleared only when PromptSave
        /// completes a save.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return this.isModified;
            }
            private set
            {
                this.isModified = value;
            }
        }

        /// <summary>
        /// Builds a deck of the cards whose set flags have only the given index on. Each kept
        /// card's count becomes the sum of its counts across all non-null sets, or null when that
        /// sum is zero.
        /// </summary>
        private Deck CreateSetOnlyDeck(int setIndex)
        {
            Deck deck = new Deck();
            using (
                List<DeckCard>.Enumerator enumerator = deck.GetEnumerator())
            {

                // The predicate is built once on first need and then reused. It reads
                // matcher.target, which is repointed for each card, so it always matches the
                // current card.
                Predicate<DeckCard> predicate = null;
                ItemRefPredicate matcher = new ItemRefPredicate();

                while (
                    enumerator.MoveNext())
                {
                    matcher.target = enumerator.Current;
                    bool skip = false;
                    // A card is skipped if the flag at the given set is off or any other flag is
                    // on, so cards in more than one set never qualify.
                    for (int index = 0; index < matcher.target.Card.OwnedRarities.Length; index++)
                    {
                        if (index == setIndex && !matcher.target.Card.OwnedRarities[index])
                        {
                            skip = true;
                            break;
                        }
                        if (index != setIndex && matcher.target.Card.OwnedRarities[index])
                        {
                            skip = true;
                            break;
                        }
                    }
                    if (skip)
                    {
                        continue;
                    }
                    int total = 0;
                    foreach (Deck set in this.CardSets)
                    {
                        if (set != null)
                        {
                            if (predicate == null)
                            {
                                predicate = new Predicate<DeckCard>(
                                    matcher.SameRef);
                            }
                            // Find returns null when a set has no entry for this card, and reading
                            // Quantity on it would throw, so every set is assumed to hold an entry
                            // for every card.
                            DeckCard found = set.Find(
                                predicate);
                            int? count = found.Quantity;
                            total += (!count.HasValue ? 0 : count.GetValueOrDefault());
                        }
                    }
                    matcher.target.Quantity = (total == 0 ? null : new int?(total));
                }
            }
            return deck;
        }

        /// <summary>
        /// Does nothing when no edit is pending. Answering No leaves IsModified set, so the next
        /// call asks again.
        /// </summary>
        public void PromptSave()
        {
            if (!this.IsModified)
            {
                return;
            }
            DialogResult dialogResult = MessageBox.Show("保有数を保存しますか？", "保存確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialogResult == DialogResult.No)
            {
                return;
            }
            // Writes to the same user file the constructor read, storing the per-set decks and an
            // empty Counts array. OwnedCards is not written, because the constructor rebuilds it
            // from the sets.
            DeckFile file = new DeckFile(global::App.Settings.AppPaths.GetUserFilePath(global::App.Settings.UserFileKind.Off));
            file.Decks = this.CardSets;
            file.Counts = new int[0];
            file.Save();
            this.IsModified = false;
        }
        private class InstanceHolder
        {
            public static readonly CardInventory Shared = new CardInventory();
        }
        /// <summary>
        /// Carries quantity deltas between OwnedCards and the set decks. isUpdating is true only
        /// while one of its handlers is applying a delta.
        /// </summary>
        private sealed class CountUpdater
        {
            public bool isUpdating;
            public CardInventory owner;

            /// <summary>
            /// Handles a change to an OwnedCards entry: sender is that entry, and the entry for the
            /// same Card in the set deck at HighestRarity receives e.Delta.
            /// </summary>
            public void ApplyToSets(object sender, DeckCard.QuantityChangedEventArgs e)
            {
                SourceItemMatcher matcher = new SourceItemMatcher();
                matcher.source = this;
                // Re-entry guard: changing card.Quantity below may raise another change event that
                // calls back into this updater. Returning here keeps the delta from being applied
                // twice.
                if (this.isUpdating)
                {
                    return;
                }
                this.isUpdating = true;
                matcher.target = (DeckCard) sender;
                // HighestRarity picks the per-set deck, so it must lie within the CardSets range; the
                // matching card must exist in that deck.
                DeckCard card = this.owner.CardSets[matcher.target.Card.HighestRarity].Find(
                    new Predicate<DeckCard>(matcher.SameRef));
                // Example: the owned count goes from 3 to 5 (Delta 2) while the set entry is null,
                // so the set entry becomes 0 + 2 = 2.
                card.Quantity = new int?((card.Quantity.HasValue ? card.Quantity.Value : 0) + e.Delta);
                int? count = card.Quantity;
                // A count that lands on exactly 0 becomes null only when the event marks a
                // removal; otherwise it stays 0.
                if ((count.GetValueOrDefault() == 0) && (count != null))
                {
                    if (e.IsRemoved)
                    {
                        card.Quantity = null;
                    }
                }
                this.owner.OnChanged(EventArgs.Empty);
                this.owner.IsModified = true;
                this.isUpdating = false;
            }

            /// <summary>
            /// Mirror of ApplyToSets for a set entry: the OwnedCards entry for the same Card
            /// receives e.Delta, which keeps the owned count equal to the sum across sets.
            /// </summary>
            public void ApplyToOwned(object sender, DeckCard.QuantityChangedEventArgs e)
            {
                TargetItemMatcher matcher = new TargetItemMatcher();
                matcher.source = this;
                if (this.isUpdating)
                {
                    return;
                }
                this.isUpdating = true;
                matcher.target = (DeckCard) sender;
                DeckCard card = this.owner.OwnedCards.Find(
                    new Predicate<DeckCard>(matcher.SameRef));
                card.Quantity = new int?((card.Quantity.HasValue ? card.Quantity.Value : 0) + e.Delta);
                int? count = card.Quantity;
                if ((count.GetValueOrDefault() == 0) && (count != null))
                {
                    if (e.IsRemoved)
                    {
                        card.Quantity = null;
                    }
                }
                this.owner.OnChanged(EventArgs.Empty);
                this.owner.IsModified = true;
                this.isUpdating = false;
            }
            /// <summary>
            /// Matches an entry when its Card equals target's Card under ==.
            /// </summary>
            private sealed class SourceItemMatcher
            {
                public CountUpdater source;
                public DeckCard target;

                public bool SameRef(DeckCard item)
                {
                    return item.Card == this.target.Card;
                }
            }
            private sealed class TargetItemMatcher
            {
                public CountUpdater source;
                public DeckCard target;

                public bool SameRef(DeckCard item)
                {
                    return item.Card == this.target.Card;
                }
            }
        }
        private sealed class ItemRefFilter
        {
            public CountUpdater owner;
            public DeckCard target;

            public bool SameRef(DeckCard item)
            {
                return item.Card == this.target.Card;
            }
        }
        private sealed class ItemRefPredicate
        {
            public DeckCard target;

            public bool SameRef(DeckCard item)
            {
                return item.Card == this.target.Card;
            }
        }
    }
}
