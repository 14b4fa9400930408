namespace CardCatalog
{
	using App.Favorites;
	using Cards;
	using System.Collections.Generic;

	internal class CardCounter : Formatting.TemplateProvider<DeckCard, CountingContext>
	{
		public static int totalCount;

		public static int periodCount;

		public Card.CardType2 cardType;

		public CardCounter(string name, CountingContext context) : base(name, context)
		{
		}

		protected override void Render()
		{
			totalCount++;
			periodCount++;
			base.Render();
		}

		private bool IsCardOfType(DeckCard deckCard)
		{
			return deckCard.Card.CardType == this.cardType && deckCard.CostChanged.GetValueOrDefault() != 0;
		}
	}
}
