/*
 * Parses one tab-separated ability record into a title and up to five steps, each a category label
 * plus a percent-escaped text. Each label is matched against CategoryPattern to pick an effect
 * timing from the repository's EffectTimings and to set per-step flags for the brave, seal,
 * utrigger and uhand prefixes; afterwards every ［…］ name in the texts is collected. Static helpers
 * classify category strings by their markers. ClauseGroup and SortKey hold heading text and
 * sortable entries built on LookupEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cards
{
    // パターン保持
    class CardText
    {
        // どれだけの範囲をパースに使うか
        private const int MaxSteps = 5;

        // アビリティネーム
        public readonly string Title;

        // 分岐条件
        public readonly string[] StepLabels;
        // 文章
        public readonly string[] Texts;

        // ステップレコードへの参照
        public readonly EffectEntry[] Steps;

        #region ブレイヴを持っているならtype
        /// <summary>
        /// Each flag array has one slot per step, index i matching StepLabels[i] and Texts[i];
        /// slots stay false for blank steps.
        /// </summary>
        public readonly bool[] BraveFlags;
        public readonly bool[] BraveLevelFlags;
        public readonly bool[] SealFlags;
        public readonly bool[] UTriggerFlags;
        public readonly bool[] UHandFlags;
        #endregion

        // このアビリティ文字列パターンから取得できるマーク文字列のリスト
        private string[] bracketedNames;
        public string[] BracketedNames
        {
            get { return bracketedNames; }
            private set { bracketedNames = value; }
        }

        // タブ区切りの文字列からデータ生成
        public CardText(string line)
        {

            // カンマ区切りで５つ記録
            string stepText = new string(',', MaxSteps - 1);
            // Splitting four commas gives five empty strings, so every step slot starts as an
            // empty string rather than null.
            this.StepLabels = stepText.Split(',');
            string textText = new string(',', MaxSteps - 1);
            this.Texts = textText.Split(',');

            this.Steps = new EffectEntry[MaxSteps];

            this.BraveFlags = new bool[MaxSteps];
            this.BraveLevelFlags = new bool[MaxSteps];
            this.SealFlags = new bool[MaxSteps];
            this.UTriggerFlags = new bool[MaxSteps];
            this.UHandFlags = new bool[MaxSteps];

            string[] fields = line.Split('\t');
            if (fields.Length < 1)
            {
                // ＤＢレコードとして不正な文字列
                return;
            }

            // 文字列格納
            this.Title = fields[0];

            // The first timing with an empty Query is the fallback for level-only labels; it is
            // null if none exists.
            EffectEntry levelStep = global::App.Settings.CardRepository.EffectTimings.SortedItems.Find(
                    
                    delegate(EffectEntry e)
                    {
                        return (e.Info.Query.Length == 0);
                    }
                    
                    );

            // Steps are read as label/text pairs after the title, and the condition requires the
            // text field to exist: six fields (title, three labels, two texts) give two steps and
            // the last label is dropped.
            for (int i = 0; i * 2 + 2 < fields.Length && i < MaxSteps; i++)
            {
                // tab と category を取り出して記録
                this.StepLabels[i] = fields[i*2+1];
                // Texts are percent-decoded, so a stored %20 becomes a space.
                this.Texts[i] = Uri.UnescapeDataString(fields[i * 2 + 2]);

                // A blank text keeps its label but gets no step or flags, which also stops the
                // next step inheriting BraveFlags.
                if (this.Texts[i].Trim().Length == 0)
                {
                    continue;
                }

                // カテゴリから「カードが起こす効果なのかそうじゃないのか」を判定
                Match m = CategoryPattern.Match(this.StepLabels[i]);
                // Every part of the pattern may be empty, so the match starts at position 0 and
                // splits the label into optional prefixes in fixed order brave, seal, utrigger,
                // uhand, level, with the rest in step.
                if (m.Success == true)
                {
                    #region 専用ステップを取り出して格納

                    // SortedItems order decides ties: the first timing whose non-empty Query
                    // occurs anywhere in the remainder wins.
                    EffectEntry step = global::App.Settings.CardRepository.EffectTimings.SortedItems.Find(
                        delegate(EffectEntry e)
                        {
                            return (m.Groups["step"].Value.Contains(e.Info.Query) && (e.Info.Query.Length != 0));
                        }
                        );
                    if (step != null)
                    {
                        this.Steps[i] = step;
                    }
                    else if (m.Groups["level"].Length != 0)
                    {
                        // Used only when no timing matched and the label had an Lv prefix such as
                        // Lv1・Lv2.
                        this.Steps[i] = levelStep;
                    }
                    #endregion

                    // ブレイヴ
                    #region ブレイヴものをBrave のみに記憶する
                    if (m.Groups["brave"].Length != 0 || m.Groups["utrigger"].Length != 0 || m.Groups["uhand"].Length != 0 || m.Groups["seal"].Length != 0)
                    {
                        if (m.Groups["brave"].Length != 0)
                        {
                            // A brave prefix together with an Lv prefix sets BraveLevelFlags
                            // instead of BraveFlags.
                            if (m.Groups["level"].Length == 0)
                            {
                                BraveFlags[i] = true;
                            }
                            else
                            {
                                BraveLevelFlags[i] = true;
                            }
                        }

                        if (m.Groups["utrigger"].Length != 0)
                        {
                            UTriggerFlags[i] = true;
                        }
                        // Uハンド
                        if (m.Groups["uhand"].Length != 0)
                        {
                            UHandFlags[i] = true;
                        }

                        if (m.Groups["seal"].Length != 0)
                        {
                            SealFlags[i] = true;
                        }

                    }
                    // 次のパターンがLevelのステップである場合
                    else if (m.Groups["level"].Length == 0 && i != 0 && BraveFlags[i - 1] == true )
                    {
                        // A step with no prefix and no level right after a BraveFlags step
                        // inherits the flag, so a run of such steps all carry it.
                        BraveFlags[i] = true;
                    }
                    #endregion
                }
            }


            #region このアビリティ文字列パターンから取得できるマーク文字列のリストを作成

            // Names come from all five texts in order with duplicates kept; a text containing ［X］
            // contributes X.
            List<string> names = new List<string>();

            foreach (string effectString in this.Texts)
            {
                MatchCollection nameMatches = NamePattern.Matches(effectString);

                foreach (Match nameMatch in nameMatches)
                {
                    names.Add(nameMatch.Groups["name"].Value);
                }
            }

            this.BracketedNames = names.ToArray();

            #endregion
        }

        // カテゴリ文字列の分解
        private static Regex CategoryPattern = new Regex(
               @"(?<brave>(【([右左]*(合体時|合体中)|/)+】)*)" +
                @"(?<seal>(《(封印時|封印中)》)*)" +
                 @"(?<utrigger>(【(U|WU|TU)トリガー】)*)" +
                @"(?<uhand>(【Uハンド：([赤紫緑白黄青]|全色)】)*)" +
                @"(?<level>(Lv[\d])*(・Lv[\d])*)" +
                @"(?<step>.*)"
                );

        // ［黄覚醒］除去
        private static Regex NamePattern = new Regex(@"［(?<name>[^］]+)］");

        // 文字列が渡された時、Category の文字列からバーストかバースト合致かを判定
        #region カテゴリ判定

        public static bool IsBurst(string a)
        {
            // The burst and U tests look only at the start of the string, while IsAccel and
            // IsFever find their marker anywhere.
            return  (a.StartsWith("【バースト：") || a.StartsWith("【Sバースト："));
        }
        public static bool IsBurstSummon(string a)
        {
            return a.StartsWith(@"【バースト転召：");
        }
        public static bool IsUTrigger(string a)
        {
            return (a.StartsWith("【Uトリガー】")  || a.StartsWith("【WUトリガー】") || a.StartsWith("【TUトリガー】") || a.StartsWith("【合体中】【Uトリガー】") || a.StartsWith("【合体時】【Uトリガー】") || a.StartsWith("【U抜刀】") || a.StartsWith("【Uハンド："));
        }
        public static bool IsAccel(string a)
        {
            return a.Contains("【アクセル");
        }
        public static bool IsFever(string a)
        {
            return (a.Contains(@"《煌臨："));
        }
        #endregion

    }

    /// <summary>
    /// Holds a heading text with its entries; Items starts empty and callers fill it through the
    /// list itself, since the setter is private.
    /// </summary>
    class ClauseGroup
    {
        // アビリティデータの大項目文章
        private string text;

        // アビリティデータの小項目文章
        private List<SortKey> items;
        public string Text
        {
            get { return text; }
            private set { text = value; }
        }
        public List<SortKey> Items
        {
            get { return items; }
            private set { items = value; }
        }


        public ClauseGroup(string text)
        {
            this.text = text;

            #region ClauseGroup の初期化

            this.items = new List<SortKey>();

            #endregion
        }
    }

    /// <summary>
    /// Wraps a LookupEntry built from query and tag, and compares or finds entries by that query.
    /// </summary>
    class SortKey
    {
        // 小項目データ構造体
        private global::App.Favorites.LookupEntry key;

        // 小項目文章
        public global::App.Favorites.LookupEntry Key
        {
            get { return key; }
            private set { key = value; }
        }

        // マーク抽出用の架空文字列演算子配列
        private static char[] ColorMarks = new char[8]
        {
            '赤', '紫', '緑', '白', '黄', '青', '極', '神'
        };
        /// <summary>
        /// ColorDigits[i] replaces ColorMarks[i], so the eight marks sort in the listed order.
        /// </summary>
        private static char[] ColorDigits = new char[8]
        {
            '1', '2', '3', '4', '5', '6', '7', '8'
        };

        public SortKey(string query, string tag)
        {
            this.Key = new global::App.Favorites.LookupEntry(query, tag);
        }

        // アビリティ優先度用の比較関数
        // (架空比較演算子を使っているので、数値ソート(int)でやっても文字列比較(string)でやっても結果は同じ)
        public int CompareTo(SortKey other)
        {
            // Works on copies with marks mapped to digits: '赤A' and '青A' become '1A' and '6A', so
            // the 赤 entry sorts first.
            string mine = this.Key.Query;
            string theirs = other.Key.Query;

            for (int i = 0; i < ColorMarks.Length; i++)
            {
                mine = mine.Replace(ColorMarks[i], ColorDigits[i]);
                theirs = theirs.Replace(ColorMarks[i], ColorDigits[i]);
            }

            return mine.CompareTo(theirs);

        }


        // アビリティ検索用の比較関数
        public bool HasName(string name)
        {
            // Exact string equality on the query, with no normalisation of width or spacing.
            return (this.Key.Query == name);
        }
    }

}
