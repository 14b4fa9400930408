/*
 * Searches card ability texts with a small query language in which neighbouring words must all
 * appear, ^ negates the next term, | separates alternatives and parentheses group terms. A static
 * table of card/text pairs is built once from the card repository. The constructor normalizes the
 * query, splits it into tokens with a regex and hands them to BuildTree, which folds them into a
 * tree of MatchNode objects. Each node applies to the full table on its own, and results are
 * combined by comparing CardEntry references; the surviving entries are mapped back to repository
 * cards in Matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Abilities2
{
    // 検索
    class AbilityParser
    {
        // 検索結果格納
        private Cards.Card[] matches;
        /// <summary>
        /// Set only by the constructor; an empty array when the query has no usable terms.
        /// </summary>
        public Cards.Card[] Matches
        {
            get { return matches; }
            private set { matches = value; }
        }

        // 全アビリティ文字列のテーブル
        private static List<CardEntry> table;
        /// <summary>
        /// Shared by all instances and filled only in the static constructor, so the searched texts
        /// are those present when the class was first used.
        /// </summary>
        private static List<CardEntry> Table
        {
            get { return table; }
            set { table = value; }
        }

        // 起動時に生成
        static AbilityParser()
        {
            // A card with several non-empty effect texts gets one entry per text, so one card can
            // appear several times in the table.
            Table = new List<CardEntry>();

            // 起動時に、全てのアビリティ文字列をテーブルに放り込み
            foreach (var card in global::App.Settings.CardRepository.Cards.Items)
            {
                if (card.Effect != null)
                {
                    foreach (string text in card.Effect.Texts)
                    {
                        if (text != null && text.Length != 0)
                            Table.Add(new CardEntry() { Card = card, Text = text });
                    }
                }
            }
        }

        // 文字列を指定して生成
        #region public 文字列を指定して生成 AbilityParser(string query)

        public AbilityParser(string query)
        {


            #region 検索条件分解

            // 検索条件を、演算子（スペース、半角括弧、かっこ、^）で４つに分けて列挙する


            // 全角スペースを半角に
            query = query.Replace('\x3000', ' ');
            // 半角かっこに
            query = query.Replace('（', '(');
            // 半角かっこに
            query = query.Replace('）', ')');
            // 全角の ^ を半角に
            query = query.Replace('＾', '^');

            // 演算子を除いて[^ \(\)\^\|]+
            Regex rx = new Regex(@"(?<code>([^ \(\)\^\|]+| *\( *| *\) *| *\^| *\|+ *| +))");

            // Matches come in order as runs of ordinary characters, a parenthesis with surrounding
            // spaces, a ^, a run of |, or a run of spaces; 'a (b|c)' yields 'a', ' (', 'b', '|',
            // 'c', ')'.
            MatchCollection matches = rx.Matches(query);

            Queue<string> tokens = new Queue<string>();
            foreach (Match match in matches)
            {
                // Removing spaces turns pure-space tokens into empty strings that are dropped
                // below, which leaves adjacent words to be joined by AND in BuildTree.
                string token = match.Value.Replace(" ", "");

                if (token.Length == 0)
                    continue;

                tokens.Enqueue(token);
            }

            #endregion

            #region 検索実行

            // An empty or all-space query gives no tokens, and BuildTree then returns null.
            MatchNode root = this.BuildTree(tokens);
            if (root == null)
            {
                this.Matches = new Cards.Card[0];
                return;
            }

            List<CardEntry> found = root.Apply(Table);
            // Maps entries back to cards by reference, keeping repository order and listing each
            // card once however many of its texts matched.
            this.Matches = global::App.Settings.CardRepository.Cards.Items.FindAll(delegate(Cards.Card card)
            {
                return found.Exists(delegate(CardEntry entry)
                {
                    return entry.Card == card;
                });
            }).ToArray();

            #endregion
        }

        #endregion

        #region OPCode and Match

        /// <summary>
        /// Folds tokens in four passes over a flat node list: parenthesised groups become subtrees
        /// by recursion, ^ wraps the following node in NotNode, neighbours not split by | become
        /// AndNode, and each | joins its neighbours in OrNode. Each pass restarts after one change,
        /// so merges go left to right: 'a b | c ^d' becomes Or(And(a,b), And(c, Not(d))).
        /// </summary>
        private MatchNode BuildTree(Queue<string> source)
        {
            // One queue serves every group at this level; the recursive call dequeues all of it,
            // leaving it empty for the next group.
            Queue<string> inner = new Queue<string>();
            List<MatchNode> nodes = new List<MatchNode>();

            #region 半角かっこ分解

            // Counts open parentheses; only the outermost pair is stripped here, and inner pairs
            // are passed on as tokens for the recursive call.
            int depth = 0;
            while (source.Count != 0)
            {
                var token = source.Dequeue();
                if (token == @"(")
                {
                    if (depth != 0)
                        inner.Enqueue(token);
                    depth++;
                    continue;
                }
                if (token == @")")
                {
                    depth--;
                    if (depth != 0)
                    {
                        inner.Enqueue(token);
                        continue;
                    }
                    // An empty group '()' yields null here, and the FindAll below removes it.
                    nodes.Add(BuildTree(inner));
                    continue;
                }

                if (depth != 0)
                {
                    inner.Enqueue(token);
                    continue;
                }

                // At depth 0 every token, including ^ and |, becomes a KeywordNode; the later
                // passes recognise operators by their Keyword text.
                nodes.Add(new KeywordNode(token));
            }

            nodes = nodes.FindAll(
                delegate(MatchNode n)
                {
                    return (n != null);
                }
                );

            #endregion

            #region ^ が付いていたら次のやつの Opcode に結合
            // ^ が付いていたら次のやつの Opcode に結合
            bool changed = true;
            while (changed)
            {
                changed = false;
                // The Count - 1 bound means a ^ in last position has no operand and stays a
                // KeywordNode.
                for (int i = 0; i < nodes.Count - 1; i++)
                {
                    var keyword = nodes[i] as KeywordNode;
                    if (keyword != null && keyword.Keyword == @"^")
                    {
                        var notNode = new NotNode(nodes[i + 1]);

                        nodes[i + 1] = notNode;
                        // The slot is nulled rather than removed so indices stay valid until
                        // FindAll compacts the list.
                        nodes[i] = null;

                        changed = true;

                        // for を抜けて次の changed == true へ
                        break;
                    }
                }

                nodes = nodes.FindAll( 
                    delegate(MatchNode n)
                    {
                        return (n != null);
                    }
                    );
            }
            #endregion

            #region 結合

            changed = true;
            while (changed)
            {
                changed = false;
                for (int i = 1; i < nodes.Count; i++)
                {
                    var keyword = nodes[i] as KeywordNode;

                    // 続きが | なら結合しない
                    if (keyword != null && keyword.Keyword == @"|")
                    {
                        // Skips the | and the node after it, so with the loop's i++ the next pair
                        // checked is nodes[i+1] and nodes[i+2]; this makes AND bind tighter than
                        // OR, so 'a | b c' keeps b and c together.
                        i = i + 1;
                        continue;
                    }
                    var andNode = new AndNode(nodes[i - 1], nodes[i]);

                    nodes[i - 1] = andNode;
                    nodes[i] = null;

                    changed = true;

                    // for を抜けて次の changed == true へ
                    break;
                }

                nodes = nodes.FindAll(
                delegate(MatchNode n)
                {
                    return (n != null);
                }
                );
            }
            #endregion

            #region OR 構造構築
            changed = true;
            while (changed)
            {
                changed = false;
                // Only a | with a node on both sides is folded; folding the leftmost first turns
                // 'a | b | c' into Or(Or(a,b),c).
                for (int i = 1; i < nodes.Count - 1; i++)
                {
                    var keyword = nodes[i] as KeywordNode;
                    if (keyword != null && keyword.Keyword == @"|")
                    {
                        var orNode = new OrNode(nodes[i - 1], nodes[i + 1]);

                        nodes[i - 1] = orNode;
                        nodes[i] = null;
                        nodes[i + 1] = null;


                        changed = true;
                        // for を抜けて次の changed == true へ
                        break;
                    }
                }

                nodes = nodes.FindAll(
                delegate(MatchNode n)
                {
                    return (n != null);
                }
                );
            }
            #endregion

            if (nodes.Count == 0)
            {
                return null;
            }

            // A node left over after folding, as with a trailing |, is not part of the returned
            // tree.
            return nodes[0];

        }


        #endregion

        // テーブルレコード
        class CardEntry
        {
            public Cards.Card Card;
            public string Text;
        }

        // OP 基底クラス
        private abstract class MatchNode
        {
            // テーブルから OP 一致したテーブルレコードリスト取得
            public abstract List<CardEntry> Apply(List<CardEntry> entries);
        }

        #region OP

        // キーワード OP クラス
        private class KeywordNode : MatchNode
        {
            private string keyword;
            public string Keyword
            {
                get { return keyword; }
                private set { keyword = value; }
            }

            public KeywordNode(string keyword)
            {
                Keyword = keyword;
            }

            /// <summary>
            /// Keeps entries whose text contains the keyword as a substring, in table order.
            /// </summary>
            public override List<CardEntry> Apply(List<CardEntry> entries)
            {
                return entries.FindAll(delegate(CardEntry entry)
                {
                    if (entry.Text.IndexOf(Keyword) != -1)
                        return true;

                    return false;
                });
            }
        }

        // NOT OP クラス
        private class NotNode : MatchNode
        {
            private MatchNode inner;
            public MatchNode Inner
            {
                get { return inner; }
                private set { inner = value; }
            }

            public NotNode(MatchNode inner)
            {
                Inner = inner;
            }

            public override List<CardEntry> Apply(List<CardEntry> entries)
            {
                // Returns the complement within the list it was given, keeping its order.
                List<CardEntry> innerMatches = Inner.Apply(entries);
                return entries.FindAll(
                    delegate(CardEntry entry)
                    {
                        return (innerMatches.Exists(
                            delegate(CardEntry other)
                            {
                                return (other == entry);
                            }
                        ) == false);
                    }
                );
            }
        }

        // AND OP クラス
        private class AndNode : MatchNode
        {
            private MatchNode left;
            private MatchNode right;
            public MatchNode Left
            {
                get { return left; }
                private set { left = value; }
            }
            public MatchNode Right
            {
                get { return right; }
                private set { right = value; }
            }

            public AndNode(MatchNode left, MatchNode right)
            {
                Left = left;
                this.Right = right;
            }
            public override List<CardEntry> Apply(List<CardEntry> entries)
            {
                // Both sides see the full list independently; a left result is kept only when the
                // same entry object is also on the right.
                var leftMatches = Left.Apply(entries);
                List<CardEntry> rightMatches = this.Right.Apply(entries);

                return leftMatches.FindAll(
                    delegate(CardEntry entry)
                    {
                        return (rightMatches.Exists(
                        delegate(CardEntry other)
                        {
                            return (other == entry);
                        }
                        ));
                    }
                    );
            }
        }

        // OR OP クラス
        private class OrNode : MatchNode
        {
            private MatchNode left;
            private MatchNode right;
            public MatchNode Left
            {
                get { return left; }
                private set { left = value; }
            }
            public MatchNode Right
            {
                get { return right; }
                private set { right = value; }
            }

            public OrNode(MatchNode left, MatchNode right)
            {
                Left = left;
                this.Right = right;
            }
            public override List<CardEntry> Apply(List<CardEntry> entries)
            {
                List<CardEntry> leftMatches = Left.Apply(entries);
                var rightMatches = this.Right.Apply(entries);

                // Filters the input instead of concatenating, so an entry matched by both sides
                // appears once and table order is kept.
                return entries.FindAll(
                    delegate(CardEntry entry)
                    {
                        return (leftMatches.Exists(
                        delegate(CardEntry other)
                        {
                            return (other == entry);
                        }
                        ) ||
                        rightMatches.Exists(
                        delegate(CardEntry other)
                        {
                            return (other == entry);
                        }
                    )
                    );
                    }
                    );
            }
        }
        #endregion
    }
}
