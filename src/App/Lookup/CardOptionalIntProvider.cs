/*
 * Renders its template once, with the entry's modifier as bp, when CostInfo has a modifier, and
 * not at all when the modifier is null.
 */
using System;

using Cards;
using App.Images;

namespace App.Lookup
{
  class CardOptionalIntProvider : Formatting.TemplateProvider<Int32, CardFieldContext>
  {
    #region _プロパティ
    /// <summary>
    /// Must be assigned before Render; CardFieldProvider does this through its pending action.
    /// </summary>
    public Card.CostEntry CostInfo;
    #endregion

    public CardOptionalIntProvider(string template, CardFieldContext context) : base(template, context)
    {
    }

    protected override int[] GetItems()
    {
      if (this.CostInfo.Modifier == null)
      {
        return new int[0];
      }

      return new int[] { this.CostInfo.Modifier.Value };
    }

    public override string Localize(string key)
    {
      return key == "bp" ? this.currentValue.ToString() : base.Localize(key);
    }
  }
}
