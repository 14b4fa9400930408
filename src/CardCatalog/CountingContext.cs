/*
 * Holds the deck for the deck templates, answers per-kind count keys, and decides where breaks
 * fall from CardCounter's static counters.
 */
namespace CardCatalog
{
	using Cards;

	internal class CountingContext : Formatting.TemplateContext
	{
		public App.Favorites.Deck deck;

		public override string Localize(string key)
		{
			foreach (Card.CardKind cardType in Card.CardTypeOrder())
			{
				// Only keys of the form "<type key>_count" match; anything else gets a placeholder
				// string holding the key.
				if (Card.CardTypeKey(cardType) + "_count" == key)
				{
					return this.deck.CountByType(cardType).ToString();
				}
			}
			return "<不明なパラメータ:" + key + ">";
		}

		public override bool IsAtBreak()
		{
			// With CardCount 5, this is true after the 5th, 10th and later cards; a setting of 0
			// turns that check off.
			if (this.CardCount != 0 && CardCounter.renderedCount % this.CardCount == 0)
			{
				return true;
			}
			return this.CardTypeCount != 0 && CardCounter.renderedInTypeCount % this.CardTypeCount == 0;
		}
	}
}
