/*
 * Represents one tribe parsed from a tab-separated line and finds the repository cards that belong
 * to it. MatchingCards is computed on first read by testing every repository card with Matches and
 * is then cached, so later repository changes are not reflected. Matches accepts a card on the
 * first hit among a tribe label for this instance in its Braves items, a transfer-summon or undead
 * skill naming this tribe, or an effect text containing both Keyword and "系統".
 */
using AbilityText;
using App.Settings;
using System;
using System.Linq;

namespace Cards
{
    /// <summary>
    /// 種類を表すクラスです。
    /// </summary>
    class Tribe
    {
        /// <summary>
        /// 表記
        /// </summary>
        public readonly string Keyword;
        /// <summary>
        /// 発音
        /// </summary>
        public readonly string Reading;
        private Card[] matchingCards;
        /// <summary>
        /// 該当するカードの一覧を取得します。
        /// </summary>
        public Card[] MatchingCards
        {
            get
            {
                // Built once; an empty result is still a non-null array, so it is not rebuilt.
                if (matchingCards == null)
                    BuildMatchingCards();
                return matchingCards;
            }
        }
        /// <summary>
        /// 工程を表すオブジェクトを生成するコンストラクタです。
        /// </summary>
        /// <param name="line"></param>
        public Tribe(string line)
        {
            var fields = line.Split('\t');
            // A line with fewer than two tab fields leaves Keyword and Reading null.
            if (fields.Length < 2)
                return;

            Keyword = fields[0];
            Reading = fields[1];
        }

        /// <summary>
        /// 該当するカードの一覧を生成し<see cref="MatchingCards"/>に差し代えます
        /// </summary>
        private void BuildMatchingCards()
        {
            var cards = CardRepository.Cards.Items.FindAll(Matches);
            matchingCards = cards.ToArray();
        }
        /// <summary>
        /// 指定のカードが該当するかを示す値を返します。
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        private bool Matches(Card card)
        {
            //特技、特殊能力、使
            foreach (var brave in card.Braves)
                foreach (var entry in brave.Items)
                    if (entry is TribeLabel && ((TribeLabel)entry).Tribe == this)
                        return true;

            // The Braves check runs before this, so a card without Effect can still match through
            // its Braves; the skill and text checks need Effect.
            if (card.Effect == null)
                return false;

            //④種類
            var transfers = from skill in card.Skills
                            let rule = skill as TransferSummonText
                            where rule != null
                            where rule.ContainsTribe(this)
                            select rule;
            // Any skill of either kind that names this tribe is enough; the remaining checks are
            // then skipped.
            if (transfers.Any())
                return true;

            //⑤詳細
            var undeads = from skill in card.Skills
                          let rule = skill as UndeadAbility
                          where rule != null
                          where rule.ContainsTribe(this)
                          select rule;
            if (undeads.Any())
                return true;

            //最後に系統
            foreach (var text in card.Effect.Texts)
                if (text.Contains(Keyword) && text.Contains("系統"))
                    return true;

            return false;
        }
    }
}
