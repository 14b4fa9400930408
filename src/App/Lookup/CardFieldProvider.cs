using Cards;
using App.Images;

namespace App.Lookup
{
  /// <summary>
  /// Template provider whose current item is a Card.CostEntry, filled from a CardFieldContext.
  /// </summary>
  class CardFieldProvider : Formatting.TemplateProvider<Card.CostEntry, CardFieldContext>
  {
    #region _プロパティ
    #endregion

    public CardFieldProvider(string template, CardFieldContext context) : base(template, context)
    {
    }
  }
}
