using Cards;
using App.Images;

namespace App.Lookup
{
  /// <summary>
  /// Template provider whose current item is a Card.Element, filled from a CardFieldContext.
  /// </summary>
  class CardListProvider : Formatting.TemplateProvider<Card.Element, CardFieldContext>
  {
    #region _プロパティ

    #endregion

    public CardListProvider(string template, CardFieldContext context) : base(template, context)
    {
    }
  }
}
