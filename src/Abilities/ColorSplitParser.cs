/*
 * Turns colour tags in card text into colour ability items. The static constructor builds one item
 * per colour from CardData.GetColors, and GetCachedItems hands out that shared array. CreateNew
 * runs the subclass's pattern over the main lines and, when a secondary pattern is set, over the
 * extra lines as well, merging the names without repeats. It then builds each item from the colour
 * parsed from the name's first character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using f;

namespace Abilities
{
  abstract partial class ColorSplitParser : ParserBase<ColorSplitParser.ColorAbilityItem>
  {
    static ColorSplitParser()
    {
      var values = CardData.GetColors();
      // The converter is stored in a static field and is built only if that field is still null,
      // then applied to every colour.
      if (ColorSplitParser.itemConverter == null)
        ColorSplitParser.itemConverter = new Converter<CardData.CardColor, ColorAbilityItem>(ColorSplitParser.CreateItem);
      ColorSplitParser.cachedItems = Array.ConvertAll(values, ColorSplitParser.itemConverter);
    }

    protected ColorSplitParser()
    {
    }

    protected override ColorAbilityItem[] CreateNew(CardText text)
    {
      List<string> source = new List<string>();
      // Names from the main lines come first and keep their order. Names from the secondary
      // pattern are appended only when they are new.
      source = this.ExtractColors(this.pattern, text.Lines);
      if (this.secondaryPattern != null)
      {
        foreach (string str in this.ExtractColors(this.secondaryPattern, text.ExtraLines))
        {
          string candidate = str;
          if (!source.Exists(existing => existing == candidate))
            source.Add(candidate);
        }
      }
      return source.ConvertAll<ColorAbilityItem>(new Converter<string, ColorAbilityItem>(ColorSplitParser.CreateItemFromName)).ToArray();
    }

    private List<string> ExtractColors(Regex regex, string[] lines)
    {
      List<string> colors = new List<string>();
      foreach (string input in lines)
      {
        Match match = regex.Match(input);
        if (match.Success)
        {
          string value = match.Groups["color"].Value;
          // Each wildcard token becomes the full list of seven colour names, so a tag holding only
          // "∞" yields seven items after the split below.
          string expanded = value.Replace("∞", "赤/紫/緑/白/黄/青/極").Replace("可変", "赤/紫/緑/白/黄/青/極").Replace("全色", "赤/紫/緑/白/黄/青/極");
          char[] chArray = new char[1]{ '/' };
          foreach (string part in expanded.Split(chArray))
          {
            string splitColor = part;
            // Duplicates are dropped across all lines, so two lines naming the same colour give
            // one entry.
            if (!colors.Exists(existing => existing == splitColor))
              colors.Add(splitColor);
          }
        }
      }
      return colors;
    }

    protected override ColorAbilityItem[] GetCachedItems()
    {
      return ColorSplitParser.cachedItems;
    }

    private static ColorAbilityItem CreateItem(CardData.CardColor color)
    {
      return new ColorAbilityItem(color);
    }

    private static ColorAbilityItem CreateItemFromName(string name)
    {
      // Only the first character is parsed. An empty part, as from a doubled slash, would throw
      // here.
      return new ColorAbilityItem(CardData.ParseColor(name[0]));
    }

    public partial class ColorAbilityItem : AbilityItem
    {
      /// <summary>
      /// Every colour item gets order 1 and keeps the colour it was given.
      /// </summary>
      public ColorAbilityItem(CardData.CardColor color)
        : base(1)
      {
        this.color = color;
      }
    }
  }
}
