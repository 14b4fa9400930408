using System;
using System.Collections.Generic;
using System.IO;

using App.Settings;
using App.Images;

namespace App.Favorites
{
  /// <summary>
  /// Bs内の独自フォーマットファイルを処理する
  /// </summary>
  class DeckFile
  {
    public Deck[] Decks { get; set; }

    public string Author { get; set; }

    public string Comment { get; set; }

    public int[] Counts { get; set; }

    private string filePath;

    public DeckFile(string path)
    {
      this.filePath = path;
      // Author and Comment start empty, not null, so they can be written out without null checks.
      this.Author = string.Empty;
      this.Comment = string.Empty;
    }

    /// <summary>
    /// 空行までのヘッダ部分を解釈してキーと値の辞書を返し、残りの行を配列に戻す。
    /// </summary>
    /// <param name="lines">ファイルの各行。</param>
    /// <returns>ヘッダのキーと値。</returns>
    private Dictionary<string, string> ParseHeader(ref string[] lines)
    {
      List<string> list = new List<string>();
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      bool flag = false;

      foreach (string text in lines)
      {
        if (!flag)
        {
          if (text.Length != 0)
          {
            // Only the first tab separates key from value, so values may hold tabs; lines without
            // a tab are ignored.
            Int32 num = text.IndexOf('\t');
            if (num != -1)
            {
              string text2 = text.Substring(0, num);
              string text3 = text.Substring(num + 1);

              // Keys are lower-cased and a repeated key overwrites the earlier one.
              dictionary[text2.ToLower()] = text3;
            }
          }
          else
          {
            flag = true;
          }
        }
        else
        {
          list.Add(text);
        }
      }
      // The caller's array is replaced with the body lines only; if there is no empty line the
      // body is empty.
      lines = list.ToArray();

      return dictionary;
    }

    /// <summary>
    /// カードコードファイルを書き出す
    /// </summary>
    public void Save()
    {
      string contents = this.BuildContents();
      // Written in Shift_JIS, so text must be read back with the same encoding.
      File.WriteAllText(this.filePath, contents, AppResources.ShiftJis);
    }

    /// <summary>
    /// Turns CR, LF and backslash into two-character escapes so a value stays on one line; "a\nb"
    /// becomes "a\\nb".
    /// </summary>
    private string Escape(string value)
    {
      string text = string.Empty;

      foreach(char c in value.ToCharArray())
      {
        switch (c)
        {
          default:
            text += c;
            break;
          case '\r':
            text += "\\r";
            break;
          case '\n':
            text += "\\n";
            break;
          case '\\':
            text += "\\\\";
            break;
        }
      }
      return text;
    }

    /// <summary>
    /// Reverses Escape; null gives an empty string.
    /// </summary>
    private string Unescape(string value)
    {
      if (value == null)
      {
        return string.Empty;
      }
      string text = string.Empty;
      Int32 num = 0;

      while (num < value.Length)
      {
        if (value[num] != '\\') 
        {
          text += value[num];
        }
        else
        {
          // A lone trailing backslash is dropped.
          if (num + 1 < value.Length)
          {
            char c = value[num + 1];
            switch (c)
            {
              // Any other escaped character is kept literally, so "\\\\" turns back into one
              // backslash.
              default:
                text += value[num + 1];
                break;
              case 'n':
                text += "\n";
                break;
              case 'r':
                text += "\r";
                break;
            }
            // Skips the escaped character, so the loop's own increment moves past both characters.
            num++;
          }
        }
        num++;
      }
      return text;
    }

    /// <summary>
    /// Text that is not a number becomes 0, so bad counts read as zero instead of failing.
    /// </summary>
    private static Int32 ParseInt(string value)
    {
      Int32 result = 0;
      if (Int32.TryParse(value, out result))
      {
        return result;
      }
      return 0;
    }

    private static string IntToString(Int32 value)
    {
      return value.ToString();
    }
  }
}
