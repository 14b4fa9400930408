/*
 * Repeats its template once for each cost entry of the context's card. The keys level and core
 * read the current entry's Slot and Amount, and any other key falls through to the base Localize.
 */
using Cards;
using App.Images;

namespace App.Lookup
{
  class CardFieldProvider : Formatting.TemplateProvider<Card.CostEntry, CardFieldContext>
  {
    #region _プロパティ
    #endregion

    public CardFieldProvider(string template, CardFieldContext context) : base(template, context)
    {
    }

    protected override Card.CostEntry[] GetItems()
    {
      return this.context.Card.Costs;
    }

    protected override Formatting.ITextProvider Resolve(Formatting.SectionedTemplate<CardFieldContext>.Section section)
    {
      // A bp section becomes a nested provider. TemplateProvider.Render runs the queued action
      // before each item, which points the nested provider at the current cost entry.
      if (section.Name == "bp")
      {
        CardOptionalIntProvider provider = new CardOptionalIntProvider(section.Text, this.context);
        this.pendingActions.Add(delegate (Card.CostEntry entry) { provider.CostInfo = entry; });
        return provider;
      }
      return base.Resolve(section);
    }

    public override string Localize(string key)
    {
      switch (key)
      {
        case "level":
          return this.currentValue.Slot.ToString();
        case "core":
          return this.currentValue.Amount.ToString();
      }
      return base.Localize(key);
    }
  }
}
