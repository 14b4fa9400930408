/*
 * Reads and writes a Shift_JIS deck file. The header is made of key-tab-value lines up to the
 * first blank line, followed by one tab-separated row per card holding its quantity in each deck.
 * Load parses the header keys author, comment, counts and decks, creates that many empty decks,
 * and matches rows to CardRepository.Cards.Items by FullName. Save writes the same layout back.
 * Deck slots are addressed by a card's index in that shared list, so the list must be in the same
 * order when loading and when saving.
 */
using System;
using System.Collections.Generic;
using System.IO;

using App.Settings;
using App.Images;
using Cards;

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
      // Empty defaults let Save run before any Load, because Escape iterates over its argument.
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
      List<string> bodyLines = new List<string>();
      Dictionary<string, string> header = new Dictionary<string, string>();
      bool inBody = false;

      foreach (string line in lines)
      {
        if (!inBody)
        {
          if (line.Length != 0)
          {
            Int32 tab = line.IndexOf('\t');
            // Header lines without a tab are ignored. Only the first tab splits the line, so a
            // value may contain further tabs.
            if (tab != -1)
            {
              string key = line.Substring(0, tab);
              string value = line.Substring(tab + 1);

              // Keys are lowercased so Load's lowercase lookups match any case. A repeated key
              // keeps its last value.
              header[key.ToLower()] = value;
            }
          }
          else
          {
            // The first empty line ends the header and is itself dropped. If the file has no empty
            // line, the body is empty.
            inBody = true;
          }
        }
        else
        {
          bodyLines.Add(line);
        }
      }
      lines = bodyLines.ToArray();

      return header;
    }

    /// <summary>
    /// ファイルがあれば読み込む。無ければデッキ無しのまま
    /// </summary>
    public void LoadIfExists()
    {
      // Decks is reset before the existence check, so a missing file leaves zero decks instead of
      // earlier contents.
      this.Decks = new Deck[0];
      if (File.Exists(this.filePath))
      {
        this.Load();
      }
    }

    /// <summary>
    /// カードコードファイルを読み込む（ヘッダ：author, comment, counts。本体：カードコードと各デッキの枚数）
    /// </summary>
    public void Load()
    {
      string[] lines = File.ReadAllLines(this.filePath, AppResources.ShiftJis);
      Dictionary<string, string> header = this.ParseHeader(ref lines);
      string value;
      this.Author = this.Unescape(header.TryGetValue("author", out value) ? value : null);
      this.Comment = this.Unescape(header.TryGetValue("comment", out value) ? value : null);
      // A missing or empty counts value gives an empty array. Any piece that fails to parse
      // becomes 0, so "3,x,5" gives [3,0,5].
      this.Counts = header.TryGetValue("counts", out value) && value.Length != 0
        ? Array.ConvertAll(value.Split(','), ParseInt) : new int[0];
      // A missing or non-numeric decks value gives zero decks, and then every body row is skipped.
      this.Decks = new Deck[header.TryGetValue("decks", out value) ? ParseInt(value) : 0];
      for (int i = 0; i < this.Decks.Length; i++)
      {
        this.Decks[i] = new Deck();
      }
      foreach (string line in lines)
      {
        string[] columns = line.Split('\t');
        // Column 0 is the card's full name. Its position in the shared card list is also its slot
        // index in every Deck; unknown names give -1.
        int index = CardRepository.Cards.Items.FindIndex(c => c.FullName == columns[0]);
        // 知らないカードは読み飛ばす
        for (int i = 1; index != -1 && i < columns.Length && i <= this.Decks.Length; i++)
        {
          // Column i maps to deck i-1. Empty cells leave the slot as it was, and columns past the
          // declared deck count are ignored.
          if (columns[i].Length != 0)
          {
            // A non-numeric cell stores 0 rather than leaving the slot empty.
            this.Decks[i - 1][index].Quantity = ParseInt(columns[i]);
          }
        }
      }
    }

    /// <summary>
    /// 書き出す内容を作る
    /// </summary>
    private string BuildContents()
    {
      // The header is written in the same shape ParseHeader reads, ending with the blank separator
      // line. Decks must be non-null here, so Load or LoadIfExists has to run first.
      string text = "author\t" + this.Escape(this.Author) + "\r\n"
        + "comment\t" + this.Escape(this.Comment) + "\r\n"
        + "counts\t" + string.Join(",", Array.ConvertAll(this.Counts ?? new int[0], IntToString)) + "\r\n"
        + "decks\t" + IntToString(this.Decks.Length) + "\r\n"
        + "\r\n";
      List<Card> cards = CardRepository.Cards.Items;
      for (int index = 0; index < cards.Count; index++)
      {
        string line = cards[index].FullName;
        bool used = false;
        foreach (Deck deck in this.Decks)
        {
          int? quantity = deck[index].Quantity;
          // A slot without a quantity is written as an empty cell, which Load skips.
          line += "\t" + (quantity.HasValue ? IntToString(quantity.Value) : string.Empty);
          used |= quantity.HasValue;
        }
        // Rows are written only for cards that have a quantity in at least one deck, so cards
        // unused by every deck are left out of the file.
        if (used)
        {
          text += line + "\r\n";
        }
      }
      return text;
    }

    /// <summary>
    /// カードコードファイルを書き出す
    /// </summary>
    public void Save()
    {
      string contents = this.BuildContents();
      File.WriteAllText(this.filePath, contents, AppResources.ShiftJis);
    }

    /// <summary>
    /// Backslash, CR and LF are escaped so that a multi-line comment stays on one header line; for
    /// example a line break inside a comment is written as \n.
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

    private string Unescape(string value)
    {
      if (value == null)
      {
        return string.Empty;
      }
      string text = string.Empty;
      Int32 index = 0;

      while (index < value.Length)
      {
        if (value[index] != '\\') 
        {
          text += value[index];
        }
        else
        {
          // A lone trailing backslash is dropped. An unknown escape yields the character itself,
          // so \t reads back as t.
          if (index + 1 < value.Length)
          {
            char c = value[index + 1];
            switch (c)
            {
              default:
                text += value[index + 1];
                break;
              case 'n':
                text += "\n";
                break;
              case 'r':
                text += "\r";
                break;
            }
            // Steps past the escaped character; the shared increment below then moves to the next
            // one.
            index++;
          }
        }
        index++;
      }
      return text;
    }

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
