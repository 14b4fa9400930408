/*
 * Supplies card fields to templates by key. Localize maps each known key to a value read from
 * Card, and an unknown key comes back as a visible <不明なパラメータ:key> marker instead of an exception.
 */
using App.Settings;
using Cards;
using App.Images;

namespace App.Lookup
{
  /// <summary>
  /// カード情報をテンプレートに埋め込むためのパラメータを提供する。
  /// </summary>
  class CardFieldContext : Formatting.TemplateContext
  {
    /// <summary>対象カード。</summary>
    public Card Card;

    public override string Localize(string key)
    {
      switch (key)
      {
        default:
          return "<不明なパラメータ:" + key + ">";

        case "name":
          return this.Card.Title;
        case "code":
          return this.Card.ShortName;
        case "cost":
          // Both numeric fields are rendered with the default ToString formatting.
          return this.Card.Cost.ToString();
        case "reduce":
          return this.Card.ColorCost.ToString();
        case "rarity":
          return this.Card.Rarity.Name;
        case "cardcolorcode":
          return this.GetColorName(this.Card.Colors);
        case "cardcolor":
          return Card.ElementsToText(this.Card.Colors);
        case "cardtype":
          return Card.CardTypeName(this.Card.CardType);
        // The "englishname" key reads EnglishName and "flavor" reads FlavorText; templates depend on these
        // exact pairings.
        case "englishname":
          return this.Card.EnglishName;
        case "flavor":
          return this.Card.FlavorText;
        case "imageurl":
          // Builds a fresh image queue for the card and returns its first URL, or an empty string
          // when the queue has no sources.
          ImageSource.ImageQueue queue = CardRepository.ImageSources.CreateQueue(this.Card);
          return queue.IsExhausted ? string.Empty : queue.GetUrl(0);
      }
    }

    /// <summary>
    /// Always false, so any TemplateText bound to this context renders as empty text.
    /// </summary>
    public override bool IsAtBreak()
    {
      return false;
    }
  }
}
