using System.Collections.Generic;

#region ふりがな機能 //

namespace App.Furigana
{
    class FuriganaAnnotator : global::Cards.CardDataFile,
        global::Cards.ICatalog
    {
        #region 変数宣言 //

        /// <summary>
        /// 学年別ふりがな機能データ
        /// </summary>
        protected List<KanaEntry>
            readings;
        /// <summary>
        /// ふりがな機能データ一覧
        /// </summary>
        protected List<KanaEntry>
            userReadings;

        #endregion
        #region コンストラクタ //

        public FuriganaAnnotator()
            : base(global::App.Settings.MasterFileKind.Variant6)
        {
            this.Title = "読み仮名";
        }

        #endregion

        #region メインメソッド //

        /// <summary>
        /// 配列化結果を用い diclist 本体を初期化
        /// </summary>
        protected void LoadUserEntries(string[] lines)
        {
            // The first two lines of the file are skipped as header lines.
            for (int i = 2; i < lines.Length; i++)
            {
                KanaEntry entry = new KanaEntry(lines[i]);

                if (entry.Surface != null)
                    this.userReadings.Add(entry);
            }
        }

        #endregion

        #region 処理 //

        /// <summary>
        /// デフォルトのモードを指定しふりがな機能の処理を行う
        /// </summary>
        public AnnotationRange[] Annotate(string source, bool all)
        {
            int i = 0;
            string masked = source;
            List<AnnotationRange> result = new List<AnnotationRange>();
            List<KanaEntry> entries = new List<KanaEntry>();

            // "all" uses every loaded entry; otherwise only the entries left after the grade
            // filter in SetMinLevel.
            if (all)
                entries = this.userReadings;
            else
                entries = this.readings;

            while (i < entries.Count)
            {
                KanaEntry entry = entries[i];

                int index = masked.IndexOf(entry.Surface);

                // The same entry is tried again after a match and moves on only when no occurrence
                // is left, so every occurrence gets annotated.
                if (index == -1)
                {
                    i++;
                    continue;
                }

                // Overwrites each match with '$' of the same length, so later, shorter entries
                // cannot match inside a word that is already annotated. Indexes stay valid because
                // the length does not change.
                masked = masked.Substring(0, index)
                    + new string('$', entry.Surface.Length)
                    + masked.Substring(index + entry.Surface.Length);

                // KanjiStart is computed as index + Offset - KanjiLength. Example: index 3, Offset
                // 1, KanjiLength 1 gives KanjiEnd 4 and KanjiStart 3.
                result.Add(new AnnotationRange
                {
                    KanjiEnd = index + entry.Offset,
                    Ruby = entry.Remainder,
                    KanjiStart = (index + entry.Offset
                        - entry.KanjiLength)
                });
            }

            // Sorted by KanjiEnd in descending order, so a caller inserting ruby text works from the
            // end and earlier positions do not move.
            result.Sort(
                delegate (AnnotationRange a, AnnotationRange b)
                {
                    return b.KanjiEnd.CompareTo(a.KanjiEnd);
                }
            );

            return result.ToArray();
        }

        #endregion

        #region ICatalog //

        /// <summary>
        /// 学年用ふりがな機能のリフレッシュ
        /// </summary>
        public void SetMinLevel(int minLevel)
        {
            // Keeps the entries whose Level is at least the chosen grade. Grade 0 ("すべて") keeps
            // every entry with a non-negative level. Tribe entries get level 7, so they pass every
            // grade from 0 to 6.
            this.readings = userReadings.FindAll(entry => minLevel <= entry.Level);
        }

        /// <summary>
        /// カードデータごとふりがな機能情報更新
        /// </summary>
        public bool Load()
        {
            string[] lines;

            // LoadIfCurrent returns null when the file is not usable, and then the existing lists
            // are kept unchanged.
            if ((lines = base.LoadIfCurrent()) == null)
                return false;

            // Rebuilt on each Load, so reloading never duplicates entries. This must happen before
            // LoadUserEntries, which adds to the list.
            this.userReadings = new List<KanaEntry>();

            this.LoadUserEntries(lines);               // 手動流し込み情報

            foreach (global::Cards.Tribe tribe in
                global::App.Settings.CardRepository.Tribes.Tribes)
            {
                // Tribes whose keyword already equals its reading need no ruby and are skipped.
                if (tribe.Keyword == tribe.Reading)
                    continue;

                KanaEntry entry = new KanaEntry(tribe.Keyword
                    + "\t" + tribe.Reading + "\t7");

                userReadings.Add(entry);
            }

            // Longest surfaces first, so a compound is annotated before any shorter word inside
            // it. Annotate relies on this order.
            userReadings.Sort(
                delegate (KanaEntry a, KanaEntry b)
                {
                    return b.Surface.Length.CompareTo(a.Surface.Length);
                }
            );

            this.SetMinLevel(global::App.Settings.AppServices.Settings.KanaGakunen);

            return true;
        }

        #endregion

        #region 子クラス

        protected class KanaEntry
        {
            public readonly string Surface,
                Reading;
            public readonly int Level,
                Offset,
                KanjiLength;
            public readonly string Remainder;

            public KanaEntry(string line)
            {
                string[] fields = line.Split(
                    '\t');

                // Lines with fewer than three tab-separated fields leave Surface null, and callers
                // skip such entries by testing Surface for null.
                if (fields.Length < 3)
                    return;

                this.Surface = fields[0];
                this.Reading = fields[1];

                // The third field must be an integer, or int.Parse throws and the whole load
                // stops.
                this.Level = int.Parse(fields[2]);

                Offset = 0;
                string kanjiPart = this.Surface;
                this.Remainder = this.Reading;

                // Strips the characters the surface and the reading share at the front; Offset
                // counts them. Example: surface "読み", reading "よみ" share no first character, so
                // Offset stays 0. Both loops stop when either string runs out, as with a surface
                // equal to its reading.
                while (kanjiPart.Length != 0 && this.Remainder.Length != 0
                    && kanjiPart[0]
                    == this.Remainder[0])
                {
                    this.Offset++;

                    kanjiPart = kanjiPart
                        .Substring(1);

                    this.Remainder = this.Remainder
                        .Substring(1);
                }

                // Strips the characters shared at the back, so only the kanji part and its kana
                // remain. Example: "読み"/"よみ" both end in "み", leaving "読" and Remainder "よ".
                while (kanjiPart.Length != 0 && this.Remainder.Length != 0
                    && kanjiPart
                    [kanjiPart.Length - 1]
                    == this.Remainder
                    [this.Remainder.Length - 1])
                {
                    kanjiPart = kanjiPart
                        .Substring(0,
                        kanjiPart.Length - 1);

                    this.Remainder = this.Remainder
                        .Substring(0,
                        this.Remainder.Length - 1);
                }

                // After this, Offset is the index just past the kanji part, and KanjiLength is
                // that part's length. For "読み" that gives Offset 1 and KanjiLength 1.
                Offset += kanjiPart.Length;

                this.KanjiLength = kanjiPart.Length;
            } // end of method
        }

        public class AnnotationRange
        {
            public int KanjiEnd;
            public string Ruby;
            public int KanjiStart;
        }

        #endregion
    }
}
#endregion
