/*
 * Placeholder substitution with the same pattern as SimpleTemplate, except that Render first asks
 * the context whether it is at a break.
 */
using System;
using System.Text.RegularExpressions;

namespace Formatting
{
  class TemplateText<T> : ITextProvider where T : TemplateContext
  {
    #region _プロパティ
    public string Template;
    private SectionedTemplate<T> source;
    /// <summary>
    /// Used only for the IsAtBreak check; key values still come from source.Localize.
    /// </summary>
    private T context;
    private static Regex keyPattern = new Regex(@"\<%(?<key>[^\>]+)\>");
    #endregion

    public TemplateText(string template, SectionedTemplate<T> source, T context)
    {
      this.Template = template;
      this.source = source;
      this.context = context;
    }

    public string Render()
    {
      string text;
      // When the context reports no break point, the whole template renders as empty text instead of
      // leaving placeholders.
      if (this.context.IsAtBreak())
      {
        // For example, "<%name>" becomes whatever source returns for name, so a CardFieldContext
        // source yields the card title.
        text = keyPattern.Replace(this.Template, new MatchEvaluator(this.ReplaceKey));
      }
      else
      {
        text = string.Empty;
      }

      return text;
    }

    private string ReplaceKey(Match match)
    {
      return this.source.Localize(match.Groups["key"].Value);
    }
  }
}
