/*
 * Assigns numbers to names. GetOrAdd returns the existing entry for a name or appends a new one.
 * The empty name always gets 0, and other names get 1, 2, 3 in order of first registration,
 * counting only entries whose number is nonzero.
 */
using System;
using System.Collections.Generic;

using AbilityText;

namespace Cards
{
  /// <summary>
  /// 名前に番号を付けて管理する。
  /// </summary>
  class NameRegistry
  {
    /// <summary>登録済みの名前。</summary>
    public List<NameEntry> Entries { get; private set; }

    /// <summary>
    /// 初期化。
    /// </summary>
    public NameRegistry()
    {
      this.Entries = new List<NameEntry>();
    }

    /// <summary>
    /// 指定された名前が未登録なら番号を付けて登録し、その項目を返す。すでに登録されている場合は登録済みの項目を返す。
    /// </summary>
    /// <param name="name">登録する名前</param>
    /// <returns>名前の項目</returns>
    public NameEntry GetOrAdd(string name)
    {
      // Exact string comparison over a linear scan. An unregistered null name reaches name.Length,
      // so name must not be null.
      NameEntry entry = this.Entries.Find((NameEntry item) => item.Name == name);

      if (entry == null)
      {
        if (name.Length == 0)
        {
          entry = new NameEntry(0, name);
        }
        else
        {
          // For example, after registering "", "A" and "B" (numbered 0, 1 and 2), the next new
          // name gets 3, because the empty entry is not counted.
          entry = new NameEntry(this.Entries.FindAll((NameEntry item) => item.Index != 0).Count + 1, name);
        }
        this.Entries.Add(entry);
      }

      return entry;
    }
  }

  /// <summary>
  /// 文字列を保持する。
  /// </summary>
  class NameEntry
  {
    /// <summary>番号。</summary>
    public readonly Int32 Index;

    /// <summary>文字列。</summary>
    public readonly string Name;

    /// <summary>
    /// 初期化。
    /// </summary>
    /// <param name="index">番号。</param>
    /// <param name="name">文字列。</param>
    public NameEntry(Int32 index, string name)
    {
      this.Index = index;
      this.Name = name;
    }
  }
}
