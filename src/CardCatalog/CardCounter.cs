/*
 * Renders one entry per deck card of the chosen kind whose quantity is non-zero. It keeps static
 * counters that CountingContext.IsAtBreak reads: CardTypeCounter resets renderedInTypeCount for
 * each kind, and DelegateResolver resets renderedCount for each deck.
 */
namespace CardCatalog
{
	using App.Favorites;
	using Cards;
	using System.Collections.Generic;

	internal class CardCounter : Formatting.TemplateProvider<DeckCard, CountingContext>
	{
		/// <summary>
		/// Static, so it is shared by every instance rather than kept per counter.
		/// </summary>
		public static int renderedInTypeCount;

		public static int renderedCount;

		public Card.CardKind cardType;

		public CardCounter(string name, CountingContext context) : base(name, context)
		{
		}

		protected override DeckCard[] GetItems()
		{
			return this.context.deck.DeckCards.FindAll(this.IsCardOfType).ToArray();
		}

		protected override Formatting.ITextProvider Resolve(Formatting.SectionedTemplate<CountingContext>.Section section)
		{
			switch (section.Name)
			{
				case "ability":
					AbilityListTemplate abilityList = new AbilityListTemplate(section.Text, this.context);
					// Each time an item is processed, this action points the nested ability list
					// at that deck card's Card.
					this.pendingActions.Add(delegate (DeckCard deckCard) { abilityList.Card = deckCard.Card; });
					return abilityList;
				case "break":
					return new Formatting.TemplateText<CountingContext>(section.Text, this, this.context);
			}
			return base.Resolve(section);
		}

		public override string Localize(string key)
		{
			if (key == "count")
			{
				return this.currentValue.Quantity.ToString();
			}
			// Keys other than "count" are looked up through a fresh CardFieldContext for the
			// current card.
			return new App.Lookup.CardFieldContext { Card = this.currentValue.Card }.Localize(key);
		}

		protected override void RenderItem()
		{
			// The counters go up before the base render, so the third card is already counted as 3
			// while it renders.
			renderedInTypeCount++;
			renderedCount++;
			base.RenderItem();
		}

		private bool IsCardOfType(DeckCard deckCard)
		{
			// A null quantity is treated as 0, which leaves the card out.
			return deckCard.Card.CardType == this.cardType && deckCard.Quantity.GetValueOrDefault() != 0;
		}
	}
}
