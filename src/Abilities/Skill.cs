/*
 * Defines the base for card abilities. Each instance gets a creation number, a lookup entry with
 * its name and query, an element, and an optional parent and sub-abilities. The first read of
 * MatchingCards scans every card in the repository and caches the matches: effect texts are tested
 * through the overridable MentionsName, and brave labels by a plain substring test. ContainsSelf
 * walks the sub-ability tree by reference, and IsUsedBy combines it with the subclass hook
 * MatchesEffects to decide whether a card's ability list uses this ability.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Abilities
{
    // 各アビリティ
    abstract class Skill
    {
        /// <summary>
        /// Shared by every instance of every Skill subclass and never reset, so creation numbers
        /// run 0, 1, 2 and onward for the life of the process.
        /// </summary>
        private static int createdCount;

        #region パターン配列を生成していた変数群

        // テキストから生成されるパターン配列やその数量
        private Cards.Card[] matchingCards;
        private int creationOrder;

        private bool hasValues;
        public bool HasValues
        {
            get { return hasValues; }
            protected set { hasValues = value; }
        }
        private Skill parent;
        public Skill Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        private List<Ability> subAbilities;
        public List<Ability> SubAbilities
        {
            get { return subAbilities; }
            protected set { subAbilities = value; }
        }

        private Cards.Card.Element element;
        public Cards.Card.Element Element
        {
            get { return element; }
            private set { element = value; }
        }


        #endregion


        // 生成順の番号取得
        public int CreationOrder
        {
            get { return creationOrder; }
            private set { creationOrder = value; }
        }

        /// <summary>
        /// Null until SetName is called, and MatchingCards needs it: both matching tests read
        /// Entry.Query, so SetName must come before the first read.
        /// </summary>
        private global::App.Favorites.LookupEntry entry;
        public global::App.Favorites.LookupEntry Entry
        {
            get { return entry; }
            private set { entry = value; }
        }

        private string label = string.Empty;
        public string Label
        {
            get { return label; }
            protected set { label = value; }
        }


        // パターン配列を生成
        public Cards.Card[] MatchingCards
        {
            get
            {
                #region 必要だったら再計算

                // Computed once on first read by scanning every card; cards loaded after that are
                // not seen.
                if (matchingCards == null)
                {
                    BuildMatchingCards();
                }

                #endregion

                return matchingCards;
            }
        }

        #region パターン配列生成

        private void BuildMatchingCards()
        {
            #region パターン配置を作る

            // FindAll keeps repository order, so the cached array lists matches in the same order
            // as the card list.
            var found = global::App.Settings.CardRepository.Cards.Items.FindAll(this.IsMatch);
            matchingCards = found.ToArray();
            #endregion

            
        }


        #endregion

        
        #region パターン検索用コールバック関数



        // コールバック関数
        protected virtual bool MentionsName(string text)
        {
            // A plain substring test, so a query that is part of a longer name also matches, e.g.
            // "装甲" is found inside "重装甲".
            if (text.Contains(this.Entry.Query) == true)
                return true;
            return false;
        }

        // パターン検索用コールバック関数
        private bool IsMatch(Cards.Card card)
        {
            // A card with no effect is rejected before its brave labels are examined, so such a
            // card never matches even if one of its labels contains the query.
            if (card.Effect == null)
                return false;

            foreach (string text in card.Effect.Texts)
            {
                if (this.MentionsName(text) == true)
                    return true;
            }
            // Labels of brave entries are tested as well as effect texts, so a card can match
            // through a brave label alone.
            foreach (var brave in card.Braves)
            {
                foreach (var labeled in brave.Items)
                {
                    // Tested with Contains directly, not through MentionsName, so a subclass
                    // override of MentionsName changes only how effect texts match.
                    if (labeled.Label.Contains(this.Entry.Query) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        // 生成順の番号を振る
        protected Skill()
        {
            // Post-increment: the first Skill built gets 0, and the counter moves on to 1 for the
            // next.
            this.CreationOrder = createdCount++;
        }

        // 名前とマークを設定
        public void SetName(string name, string mark)
        {
            this.Entry = new global::App.Favorites.LookupEntry(name, mark);
        }

        // 属する能力(親が無ければ自身)
        public Skill Base
        {
            // Goes up one level only: for a grandchild this returns its parent, not the topmost
            // ability.
            get { return (this.Parent != null) ? this.Parent : this; }
        }

        // 色を設定
        public virtual void ApplyElement(Cards.Card.Element element)
        {
            this.Element = element;
        }

        // 子の能力
        public virtual Skill[] GetChildren()
        {
            // Returns a new array on each call, so callers can't change SubAbilities through the
            // result.
            if (this.SubAbilities == null)
                return new Skill[0];
            return this.SubAbilities.ToArray();
        }

        // 自身か子孫が含まれるか
        public virtual bool ContainsSelf(Skill[] skills)
        {
            // Compares by reference, so a distinct instance with the same contents doesn't count.
            // Example: if skills holds only a child of this ability, this test fails, the
            // recursive call on that child succeeds, and the result is true.
            if (Array.Exists(skills, skill => skill == this))
                return true;
            return Array.Exists(GetChildren(), child => child.ContainsSelf(skills));
        }

        // 同じ種類で値が合う能力が含まれるか
        public virtual bool MatchesEffects(Skill[] effects)
        {
            // Always false at this level, so IsUsedBy relies on ContainsSelf alone unless a
            // subclass overrides this.
            return false;
        }

        // 値ごとの能力一覧
        public virtual Skill[] GetVariants()
        {
            // Empty unless a subclass overrides it.
            return new Skill[0];
        }

        // カードの能力一覧がこの能力を使っているか
        public bool IsUsedBy(Skill[] skills)
        {
            // ContainsSelf runs first and short-circuits, so MatchesEffects is consulted only when
            // no reference match is found.
            return this.ContainsSelf(skills) || this.MatchesEffects(skills);
        }
    }

    // 包括アビリティ
    abstract class Ability : Skill
    {
        // 明確化する構造
        protected System.Text.RegularExpressions.Regex pattern;

        // アビリティチェック。 アビリティステップ数字記録
        public abstract bool Check(ref RuleSource source);

        // アビリティステップ記録
        public abstract void Apply(string name, RuleSource source);

        // 辿り
        protected abstract Skill Resolve();
    }
}
