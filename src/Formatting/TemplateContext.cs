/*
 * Holds values shared while a template renders: a table of color names per card element and the
 * card counts, each loaded from comma-separated text. It also declares abstract localizing and
 * break checks for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Formatting {
  internal abstract class TemplateContext {
    private Dictionary<Cards.Card.Element, string> colorNames;
    public int CardCount;
    public int CardTypeCount;
    public abstract string Localize(string text);
    public abstract bool IsAtBreak();
    public void LoadColorNames(string text) {
      // Each call replaces the table. A key of 混色 maps to Mixed, and any other key uses its first
      // character; later lines win, and an empty first field throws.
      string[] fields, lines = text.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
      this.colorNames = new Dictionary<Cards.Card.Element, string>();
      foreach (string line in lines) {
        fields = line.Split(new char[] { ',' });
        if (2 <= fields.Length) {
          Cards.Card.Element element = fields[0] == "混色" ? Cards.Card.Element.Mixed : Cards.Card.ElementFromChar(fields[0][0]);
          this.colorNames[element] = fields[1];
        }
      }
    }
    public string GetColorName(Cards.Card.Element[] elements) {
      string name;
      // Exactly one element uses its own name; zero or several use Mixed, and an unset entry
      // yields the fallback text.
      Cards.Card.Element element = elements.Length == 1 ? elements[0] : Cards.Card.Element.Mixed;
      if (colorNames.TryGetValue(element, out name)) {
        return name;
      }
      return "未設定の色:" + Cards.Card.ElementsToText(element);
    }
    public void LoadCardCounts(string text) {
      string[] fields, lines = text.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
      // Creates an empty colorNames only when none is loaded yet, so names loaded earlier are kept.
      this.colorNames = this.colorNames ?? new Dictionary<Cards.Card.Element, string>();
      foreach (string line in lines) {
        fields = line.Split(new char[] { ',' });
        if (2 <= fields.Length) {
          if (fields[0] == "cardcount") {
            // int.Parse throws on a non-numeric value, and keys other than cardcount and
            // cardtypecount are ignored.
            this.CardCount = int.Parse(fields[1]);
          }
          if (fields[0] == "cardtypecount") {
            this.CardTypeCount = int.Parse(fields[1]);
          }
        }
      }
    }
  }
}
