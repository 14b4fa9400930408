/*
 * Ranks every card in the repository against a search string to pick the likely intended cards,
 * and can also read a card count of 1 to 3 from the same string. The constructor normalizes the
 * query. CollectMatches then builds one Candidate per card, and each Candidate scores the card's
 * reading against the query and blanks its Card when the score is too weak. The survivors are
 * sorted by CompareCandidates and cut off relative to the best score. DetectCount runs only after
 * a non-empty result, and it may still empty that result when no count is present and the best
 * match is partial.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Abilities2
{
    ///<summary>カードを集約する</summary>
    class ReadingResolver
    {
        ///<summary>検索ワード</summary>
        public string Query { get; private set; }
        ///<summary>カード配列</summary>
        public MatchResult[] Matches { get; private set; }
        ///<summary>枚数（1～3、判定できないときは0）</summary>
        public int Count { get; private set; }

        ///<summary>コンストラクタ</summary>
        ///<param name="query">検索ワード</param>
        public ReadingResolver(string query, bool skipCardTypeCheck, bool acceptShortMatch)
            : this(query, skipCardTypeCheck, acceptShortMatch, true, 0.5f, false)
        { }
        /// <summary>
        /// Same as the full constructor, with a threshold of 0.5 and the card's ordinary reading.
        /// </summary>
        public ReadingResolver(string query, bool skipCardTypeCheck, bool acceptShortMatch, bool checkCount)
            : this(query, skipCardTypeCheck, acceptShortMatch, checkCount, 0.5f, false)
        { }

        ///<summary>コンストラクタ</summary>
        ///<param name="query">検索ワード</param>
        ///<param name="checkCount">枚数判定を行うか</param>
        ///<param name="codeSortRate">一致率の閾値 [0.1,1.0]</param>
        public ReadingResolver(string query, bool skipCardTypeCheck, bool acceptShortMatch, bool checkCount, float codeSortRate, bool codeSortLabel)
        {
            // The threshold is clamped into [0.1, 1.0], so 0 becomes 0.1 and 1.5 becomes 1.0.
            m_codeSortRate = codeSortRate;
            m_codeSortRate = System.Math.Max(0.1f, m_codeSortRate);
            m_codeSortRate = System.Math.Min(1f, m_codeSortRate);
            m_codeSortLabel = codeSortLabel;
            m_skipCardTypeCheck = skipCardTypeCheck;
            m_acceptShortMatch = acceptShortMatch;
            // query must not be null, since Trim is called on it directly.
            this.Query = query.Trim();
            this.Query = global::App.Furigana.KanaConverter.ConvertKana(this.Query);
            // Matches starts as an empty array, so an empty query or one that matches nothing
            // leaves an empty array rather than null, with Count still 0.
            this.Matches = new MatchResult[0];

            //マッチングの処理を行う
            if (this.Query.Length != 0)
            {
                CollectMatches();
            }

            if (this.Matches.Length == 0)
            {
                return;
            }

            // Count is set only here, so with checkCount false it stays 0 even when cards were
            // found.
            if (checkCount)
            {
                DetectCount();
            }
            
        }


        #region 枚数判定
        ///<summary>検索ワードから枚数を判定する</summary>
        void DetectCount()
        {
            // The padding gives a digit at the very start or end of the query a character on each
            // side for the pattern to consume.
            string padded = " " + this.Query + " ";
            // A 1, 2 or 3, half- or full-width, counts only when neither neighbour is a digit or a
            // slash: "foo 2" gives 2, while "12" or "1/2" give nothing.
            Regex regex = new Regex(@"[^/\d](?<count>[123１２３])[^/\d]");
            Match match = regex.Match(padded);
            if ( match.Success )
            {
                string digit = match.Groups["count"].Value;
                // Full-width digits are mapped to ASCII so that int.Parse only ever sees "1" to
                // "3".
                digit = digit.Replace('１', '1');
                digit = digit.Replace('２', '2');
                digit = digit.Replace('３', '3');
                this.Count = int.Parse(digit);
            }
            else
            {
                // When the query holds no count, a result whose best entry is only partial is
                // discarded entirely, while a full match is kept with Count 0.
                if ( this.Matches[0].IsPartial )
                {
                    this.Matches = new MatchResult[] { };
                }
                else
                {
                    this.Count = 0;
                }
            }
        }
        #endregion  // 枚数判定


        #region ソート・集約処理
        ///<summary>カードを集約して検索結果を作成する</summary>
        void CollectMatches()
        {
            // One Candidate is built per card, and candidates whose scoring rejected the card
            // carry a null Card, so HasCard drops them before sorting.
            System.Collections.Generic.List<Candidate> list
                = global::App.Settings.CardRepository.Cards.Items.ConvertAll<Candidate>(CreateCandidate);
            list = list.FindAll(HasCard);
            list.Sort(CompareCandidates);
            if ( list.Count != 0 )
            {
                List<MatchResult> results = new List<MatchResult>();
                int maxHits = 0;

                // The list is sorted with matches first and higher Hits first, so the loop stops
                // at the first candidate scoring below the rate times the best Hits seen so far;
                // with rate 0.5 and a best of 8, a candidate with 3 ends the loop.
                for (int i =0,count = list.Count; i < count; ++i )
                {
                    Candidate candidate = list[i];
                    maxHits = System.Math.Max(maxHits, candidate.Hits);
                    if (candidate.Hits < maxHits * m_codeSortRate)
                    {
                        break;
                    }

                    //フラグ
                    bool isPartial =false;
                    
                    //一致文字数とカード名の長さが不一致なら、フラグを立てる
                    if ( candidate.Matched != candidate.Card.Title.Length )
                    {
                        isPartial = true;
                    }

                    // A non-matching candidate survives the cut only when it is the single
                    // candidate overall.
                    if (candidate.IsMatch || list.Count == 1)
                    {
                        results.Add(new MatchResult(list[i].Card, isPartial));
                    }
                }
                // If every surviving candidate was a non-match, the top-ranked one is still
                // returned, flagged as partial.
                if (results.Count == 0)
                {   //候補が無かったら、0番目を使う
                    results.Add(new MatchResult(list[0].Card, true));
                }

                this.Matches = results.ToArray();
            }
        }


        /// <summary>カードを集約するための判定データを作成する</summary>
        /// <param name="card">判定対象のカード</param>
        Candidate CreateCandidate(global::Cards.Card card)
        {
            return new Candidate(card, this.Query, m_skipCardTypeCheck, m_acceptShortMatch, m_codeSortLabel);
        }

        static bool HasCard(Candidate candidate)
        {
            return candidate.Card != null;
        }

        /// <summary>ソート用データの比較処理</summary>
        static int CompareCandidates(Candidate x, Candidate y)
        {
            // The ordering puts matches before non-matches, then higher Hits, longer Streak and
            // more Matched characters, and finally shorter titles.
            if (x.IsMatch != y.IsMatch)
            {
                return y.IsMatch.CompareTo(x.IsMatch);
            }
            else if (x.Hits != y.Hits)
            {
                return y.Hits.CompareTo(x.Hits);
            }
            else if (x.Streak != y.Streak)
            {
                return y.Streak.CompareTo(x.Streak);
            }
            else if (x.Matched != y.Matched)
            {
                return y.Matched.CompareTo(x.Matched);
            }
            else
            {
                return x.Card.Title.Length.CompareTo(y.Card.Title.Length);
            }
        }
        #endregion  // ソート・集約処理


        
        //---- inner class ---------------------------------------------------

        /// <summary>ソートに使用する情報</summary>
        class Candidate
        {
            public int Hits  { get; private set; }
            public int Matched  { get; private set; }
            public int Streak  { get; private set; }
            public global::Cards.Card Card  { get; private set; }
            public bool IsMatch  { get; private set; }

            internal Candidate(global::Cards.Card card, string query, bool skipCardTypeCheck, bool acceptShortMatch, bool codeSortLabel)
            {
                this.Card = card;
                int hits = 0;
                int matched = 0;
                int streak = 0;
                string reading = codeSortLabel ? this.Card.AlternateTitleKana : this.Card.TitleKana;
                CountMatches(reading, query, ref hits, ref matched, ref streak);
                // Streak ends up one more than the largest count of adjacent steps seen between
                // misses, which is the length of that run in characters. Hits and Matched take the
                // larger of the last segment and any earlier segment already folded in.
                this.Streak = System.Math.Max(this.Streak, streak) + 1;
                this.Hits = System.Math.Max(this.Hits, hits);
                this.Matched = System.Math.Max(this.Matched, matched);
                // When the query contains a card type name, any score that could come from that
                // word alone is zeroed: either no more characters matched than the word's length,
                // or the longest run equals that length.
                if (!skipCardTypeCheck)
                {
                    foreach (global::Cards.Card.CardKind cardType in global::Cards.Card.CardTypeOrder())
                    {
                        string typeName = global::Cards.Card.CardTypeName(cardType);
                        if (query.Contains(typeName))
                        {
                            if (this.Matched <= typeName.Length)
                            {
                                this.Hits = 0;
                                break;
                            }
                            else if (this.Streak == typeName.Length)
                            {
                                this.Hits = 0;
                                break;
                            }
                        }
                    }
                }
                //重複数が4つ以上場合
                if (4 <= this.Hits)
                {
                    this.IsMatch = true;
                    return;
                }
                if (this.Card.Title.Length == 2 && this.Streak == 2)
                {
                    this.IsMatch = true;
                    return;
                }
                if (acceptShortMatch && this.Matched == 2 && this.Streak == 2)
                {
                    this.IsMatch = true;
                    return;
                }
                if (acceptShortMatch && this.Streak == 1 && this.Matched == 1)
                {
                    this.IsMatch = true;
                    return;
                }
                // Hits of at least 2 with a two-character run keeps the card as a non-match.
                // Everything else falls through and clears Card, so HasCard filters it out.
                if (2 <= this.Hits && this.Streak == 2)
                {
                    this.IsMatch = false;
                    return;
                }
                this.IsMatch = false;
                this.Card = null;
            }

            /// <summary>
            /// Scans the reading from left to right. Each non-space character is looked for in the
            /// query from the previous hit position onward, and the search falls back to the whole
            /// query when that fails.
            /// </summary>
            void CountMatches(string word, string query, ref int hits, ref int matched, ref int streak)
            {
                // previous starts far below zero, so the first search begins at 0 and the first
                // hit can never count as adjacent.
                int previous = -100;
                foreach (char ch in word)
                {
                    if (ch != ' ')
                    {
                        int position = query.IndexOf(ch, previous < 0 ? 0 : previous);
                        if (position == -1)
                        {
                            position = query.IndexOf(ch);
                        }
                        if (position != -1)
                        {
                            // A jump backwards, or more than two positions forward, starts a new
                            // segment: the segment's hits and matched counts are folded into the
                            // properties' maxima and then reset.
                            if (position < previous || 2 < position - previous)
                            {
                                //最大重複数を更新する
                                this.Hits = System.Math.Max(this.Hits, hits);
                                this.Matched = System.Math.Max(this.Matched, matched);
                                hits = 0;
                                matched = 0;
                            }
                            // A jump does not reset streak; only a character missing from the
                            // query does, so adjacency counting carries across segments.
                            if (position == previous + 1)
                            {
                                streak = streak + 1;
                                if (2 <= streak)
                                {
                                    hits = hits + 1;
                                }
                            }
                            // Each found character adds to hits according to streak: nothing
                            // before any adjacency, 2 while streak is 1, and 1 after that.
                            // Together with the increment above, every adjacent step after the
                            // first adds 2.
                            switch (streak)
                            {
                                case 0:
                                    break;
                                case 1:
                                    hits = hits + 2;
                                    break;
                                default:
                                    hits = hits + 1;
                                    break;
                            }
                            matched = matched + 1;
                            previous = position;
                        }
                        else
                        {
                            // A missing character closes the current run: its length is folded
                            // into Streak and counting restarts, while previous is kept for the
                            // next search.
                            this.Streak = System.Math.Max(this.Streak, streak);
                            streak = 0;
                        }
                    }
                }
            }

            public override string ToString()
            {
                return this.Card.Title;
            }
        }  // class  Candidate



        private bool m_acceptShortMatch;
        private bool m_skipCardTypeCheck;
        private float m_codeSortRate;//重複分を追加する閾値
		/// <summary>
		/// Chooses AlternateTitleKana instead of TitleKana as the reading compared with the query.
		/// </summary>
		private bool  m_codeSortLabel;
    }
}
