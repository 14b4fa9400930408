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
      string str = string.Empty;
      foreach (ITextProvider ret in this.children) {
        str = str + ret.Render();
      }
      return str;
    }

    /// <summary>
    /// Returns null by default, so sections without an override produce no text.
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

    /// <summary>
    /// Splits text into unnamed plain sections and named sections enclosed in
    /// &lt;!--name_area--&gt; ... &lt;!--/name_area--&gt;. A trailing CRLF after each tag is
    /// consumed as well. Empty sections are dropped.
    /// </summary>
    protected Section[] SplitSections(string text) {
      string str = text;
      List<Section> list = new List<Section>();

      while (true) {
        Regex rx1 = new Regex(@"\<!\-\-(?<name>[^/_]+)_area\-\-\>(\r\n)?", RegexOptions.Multiline);
        Match mat = rx1.Match(str);
        if (!mat.Success) break;

        list.Add(new Section { Text = str.Substring(0, mat.Index) });
        str = str.Substring(mat.Index);

        string tag = mat.Value;
        string name = mat.Groups["name"].Value;
        str = str.Substring(mat.Length);

        // The name goes into the pattern unescaped, so regex metacharacters in a name change the
        // match.
        Regex rx2 = new Regex(@"\<!\-\-/" + name + @"_area\-\-\>(\r\n)?");
        mat = rx2.Match(str);
        if (mat.Success) {
          list.Add(new Section { Name = name, Text = str.Substring(0, mat.Index) });
          str = str.Substring(mat.Index);
          str = str.Substring(mat.Length);
        }
        else {
          // With no closing tag, the opening tag becomes plain text with a marker. The rest stays
          // in str and is scanned again for further openers.
          list.Add(new Section { Text = tag + "<!--終端タグ無し-->" });
        }
      }

      list.Add(new Section { Text = str });

      return list.FindAll((Section section) => section.Text.Length != 0).ToArray();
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
