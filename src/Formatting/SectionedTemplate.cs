/*
 * Splits template text into plain runs and named blocks marked by <!--name_area--> and
 * <!--/name_area--> comments, and turns each into a child text provider. Rendering joins the
 * children's output in order. Plain runs become SimpleTemplate children with this template as
 * parent, while named blocks go to Resolve, which a subclass overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Formatting {
  internal abstract class SectionedTemplate<T> : ITextProvider where T : TemplateContext {
    protected T context;
    protected List<ITextProvider> children;

    public virtual string Localize(string text) {
      return this.context.Localize(text);
    }
    public virtual string Render() {
      string text = string.Empty;
      foreach (ITextProvider child in this.children) {
        text = text + child.Render();
      }
      return text;
    }

    /// <summary>
    /// Returning null drops the block, so in the base class named sections produce no output.
    /// </summary>
    protected virtual ITextProvider Resolve(Section section) {
      return null;
    }

    /// <summary>
    /// 無名セクションは置換テキストに、名前付きセクションは Resolve の結果にする
    /// </summary>
    protected void AddSections(string text) {
      foreach (Section section in this.SplitSections(text)) {
        ITextProvider child = section.Name == null ? new SimpleTemplate<T>(section.Text, this) : this.Resolve(section);
        if (child != null) {
          this.children.Add(child);
        }
      }
    }

    protected Section[] SplitSections(string text) {
      string rest = text;
      List<Section> sections = new List<Section>();

      while (true) {
        // A name is one or more characters other than / and _, and a line break right after a tag
        // is consumed with the tag.
        Regex openPattern = new Regex(@"\<!\-\-(?<name>[^/_]+)_area\-\-\>(\r\n)?", RegexOptions.Multiline);
        Match match = openPattern.Match(rest);
        if (!match.Success) break;

        sections.Add(new Section { Text = rest.Substring(0, match.Index) });
        rest = rest.Substring(match.Index);

        string tag = match.Value;
        string name = match.Groups["name"].Value;
        rest = rest.Substring(match.Length);

        // The first matching closer after the opener ends the block. Example:
        // "a<!--x_area-->b<!--/x_area-->c" gives the sections a, x:b and c.
        Regex closePattern = new Regex(@"\<!\-\-/" + name + @"_area\-\-\>(\r\n)?");
        match = closePattern.Match(rest);
        if (match.Success) {
          sections.Add(new Section { Name = name, Text = rest.Substring(0, match.Index) });
          rest = rest.Substring(match.Index);
          rest = rest.Substring(match.Length);
        }
        else {
          // With no closing tag, the opening tag becomes plain text with a marker. The rest stays
          // in rest and is scanned again for further openers.
          sections.Add(new Section { Text = tag + "<!--終端タグ無し-->" });
        }
      }

      sections.Add(new Section { Text = rest });

      // Empty sections are removed, including named blocks with an empty body, so Resolve never
      // sees them.
      return sections.FindAll((Section section) => section.Text.Length != 0).ToArray();
    }

    public class Section {
      public string Name;
      public string Text;
    }

    protected SectionedTemplate() {
      this.children = new List<ITextProvider>();
    }
  }
}
