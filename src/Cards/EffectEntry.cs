/*
 * Holds one effect timing row, split from tab-separated text into a tag and a query. It also finds
 * the cards whose effect text contains that query. RelatedCards runs the search on first read and
 * caches the array; an empty query yields an empty array without scanning.
 */
using System.Collections.Generic;

namespace Cards {
	/// <summary>
	/// 効果の発動タイミング
	/// </summary>
	class EffectEntry {
		/// <summary>
		/// "表記\tサーチ名" を保持
		/// </summary>
		public readonly global::App.Favorites.LookupEntry Info;

		private Card[] relatedCards;

		/// <summary>
		/// 検索したカードを格納
		/// </summary>
		public Card[] RelatedCards {
			get {
				if (relatedCards == null)
					FindRelatedCards();

				return relatedCards;
			}
		}

		/// <summary>
		/// The line needs at least two tab-separated fields, or words[1] throws.
		/// </summary>
		public EffectEntry(string line) {
			string[] words = line.Split('\t');
			Info = new global::App.Favorites.LookupEntry(words[0], words[1]);
		}

		private void FindRelatedCards() {
			if (Info.Query.Length == 0) {
				relatedCards = new Card[0];
				return;
			}

			// Matching is a plain substring test on every effect text of every card. The result is
			// stored once, and later reads return that same array.
			List<Card> matches = global::App.Settings.CardRepository.Cards.Items.FindAll(ContainsQuery);
			relatedCards = matches.ToArray();
		}
		private bool ContainsQuery(Card card) {
			if (card.Effect == null)
				return false;

			foreach (string text in card.Effect.Texts) {
				if (text.Contains(Info.Query))
					return true;
			}
			return false;
		}
	}
}
