using System;
using System.Text.RegularExpressions;
using Abilities;
using f;

namespace Cards
{
    /// <summary>
    /// 【チーム】の実装クラスです。
    /// </summary>
    class TeamAbilityParser : ParserBase<TeamAbilityParser.TeamTag>
    {
        /// <summary>
        /// 【チーム】を判定する正規表現です。
        /// </summary>
        private static Regex reg = new Regex("【チーム：(?<string>[^】]+)】");

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TeamAbilityParser()
        {
        }

        /// <summary>
        /// 指定した <see cref="CardText"/> クラス内の
        /// エフェクトパターン一覧から該当する <see cref="AbilityItem"/> クラス配列を取得します。
        /// </summary>
        /// <param name="ef_base">カード情報です。</param>
        /// <returns>
        /// <see cref="AbilityItem"/> クラス配列です。
        /// 該当がなかった場合は空配列を返却します。
        /// </returns>
        protected override TeamTag[] ahk(CardText ef_base)
        {
            // team returns null when no text matches, so this step turns that into an empty array,
            // which is the contract of the override.
            TeamTag[] rtn = team(ef_base);
            if (rtn == null || rtn.Length == 0) return new TeamTag[] { };
            return rtn;
        }

        /// <summary>
        /// 指定した <see cref="CardText"/> クラス内の
        /// エフェクトパターン一覧から該当する <see cref="AbilityItem"/> クラス配列を取得します。
        /// </summary>
        /// <param name="ef_base">カード情報です。</param>
        /// <returns>
        /// <see cref="AbilityItem"/> クラス配列です。
        /// 該当がなかった場合は null を返却します。
        /// </returns>
        private TeamTag[] team(CardText ef_base)
        {
            Match m;
            string maker;

            // Only the first text that carries the team tag is used; later team tags on the same
            // card are ignored.
            foreach (string ef in ef_base.afn)
            {
                m = reg.Match(ef);
                if (m.Success)
                {
                    maker = m.Groups["string"].Value;
                    // Names are split on '/', so "A/B" yields two tags; an empty segment such as
                    // in "A//B" still becomes a tag with an empty Value.
                    return Array.ConvertAll(maker.Split('/'), delegate(string s)
                    {
                        TeamTag tag = new TeamTag();
                        tag.Value = s;
                        return tag;
                    });
                }
            }
            return null;
        }

        /// <summary>
        /// <see cref="Ability"/> クラスのインスタンスを返却します。
        /// </summary>
        /// <returns>
        /// <see cref="Ability"/> クラスのインスタンスです。
        /// </returns>
        protected override Ability ahk()
        {
            // Hands back a fresh parser of the same type, so each call gives an instance with no
            // shared state.
            return new TeamAbilityParser();
        }

        /// <summary>
        /// <see cref="AbilityItem"/> クラスです。
        /// </summary>
        public class TeamTag : AbilityItem
        {
            /// <summary>
            /// チーム名です。
            /// </summary>
            public string Value;

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public TeamTag()
                : base(1)
            {
            }
        }
    }
}
