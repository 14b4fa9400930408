/*
 * Replaces every <%key> placeholder in Template with source.Localize(key). Unlike TemplateText, it
 * renders without consulting any context state.
 */
using System;
using System.Text.RegularExpressions;

namespace Formatting
{
  class SimpleTemplate<T> : ITextProvider where T : TemplateContext
  {
    #region _プロパティ
    public string Template;
    private SectionedTemplate<T> source;
    /// <summary>
    /// A key runs up to the first '&gt;', so "&lt;%name&gt;" yields the key name, and keys cannot
    /// contain '&gt;'.
    /// </summary>
    private static Regex keyPattern = new Regex(@"\<%(?<key>[^\>]+)\>");
    #endregion

    public SimpleTemplate(string template, SectionedTemplate<T> source)
    {
      this.Template = template;
      this.source = source;
    }

    public string Render()
    {
      return keyPattern.Replace(this.Template, new MatchEvaluator(this.ReplaceKey));
    }

    private string ReplaceKey(Match match)
    {
      return source.Localize(match.Groups["key"].Value);
    }
  }
}
