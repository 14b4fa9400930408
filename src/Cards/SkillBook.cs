/*
 * Keeps one Abilities.Skill per ability name and hands out per-card values for it. GetSkill finds
 * a skill by its Entry.Query or, on first request, creates one with a type chosen from the name
 * and registers it; then, for names with a typed parser, it asks the skill to parse the given
 * CardText. SortSkills orders the collection through CompareSkills. The two switch statements in
 * GetSkill must agree on the type for each name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cards
{
    // アビリティ集
    class SkillBook
    {
        // アビリティを保持したList
        private List<Abilities.Skill> skills;
        /// <summary>
        /// Only this class replaces the list, but callers can still add or remove items through the
        /// returned reference.
        /// </summary>
        public List<Abilities.Skill> Skills
        {
            get { return skills; }
            private set { skills = value; }
        }

        public SkillBook()
        {
            this.Skills = new List<Abilities.Skill>();
        }

        // アビリティをソート
        public void SortSkills()
        {
            // Orders by Element first and then by CreationOrder, so skills of one colour stay together.
            this.Skills.Sort(CompareSkills);
        }

        // アビリティを取得
        public Abilities.Skill GetSkill(string name, CardText text)
        {
            global::Abilities.Skill skill;
            // An empty name or missing text returns null before anything is created, so nothing is
            // registered for them.
            if (name == "")
                return null;
            if (text == null)
                return null;

            // Linear search by exact Entry.Query; a hit skips the creation block below.
            skill = this.Skills.Find(delegate(Abilities.Skill s)
            {
                return s.Entry.Query == name;
            });
            Abilities.Skill result = null;

            // Listに存在しないアビリティならば生成して追加
            if (skill == null)
            {
                #region 生成、追加

                #region 1文字目
                // 1文字目
                string fullName = name;
                // The default mark is the first character of the name, so 装甲 gives 装; the early
                // return keeps an empty name from reaching Substring.
                string mark = fullName.Substring(0, 1);
                #endregion

                switch (name)
                {
                    case "不死":
                        skill = new Abilities.TypedAbilityList<AbilityText.UndeadAbility>();
                        break;
                    case "呪滅撃":
                        // 呪滅撃 takes 滅 as its mark instead of its first character.
                        skill = new Abilities.SelfTarget();
                        mark = "滅";
                        break;
                    case "毒刃":
                        skill = new Abilities.TypedAbilityList<AbilityText.PoisonAbility>();
                        break;
                    case "暴風":
                        skill = new Abilities.TypedAbilityList<AbilityText.StormText>();
                        break;
                    case "分身":
                        skill = new Abilities.TypedAbilityList<AbilityText.CloneText>();
                        break;
                    case "旋風":
                        skill = new Abilities.TypedAbilityList<AbilityText.WhirlwindText>();
                        break;
                    case "装甲":
                        skill = new Abilities.TypedAbilityList<AbilityText.ArmorText>();
                        break;
                    case "氷壁":
                        skill = new Abilities.TypedAbilityList<AbilityText.IceWallText>();
                        break;
                    case "重装甲":
                        skill = new Abilities.TypedAbilityList<AbilityText.HeavyArmorText>();
                        break;
                    case "超装甲":
                        skill = new Abilities.TypedAbilityList<AbilityText.SuperArmorAbility>();
                        break;
                    case "超重装甲":
                        skill = new Abilities.TypedAbilityList<AbilityText.SuperHeavyArmorText>();
                        break;
                    case "チーム":
                        skill = new Abilities.TeamAbilityFilter();
                        break;
                    case "分散":
                        skill = new Abilities.TypedAbilityList<AbilityText.DispersionAbility>();
                        break;
                    case "マイユニット":
                        skill = new Abilities.TypedAbilityList<AbilityText.MyUnitText>();
                        break;
                    case "増食":
                        skill = new Abilities.TypedAbilityList<AbilityText.CostBoostText>();
                        break;
                    case "フレンド":
                        skill = new Abilities.TypedAbilityList<AbilityText.CardFriendParser>();
                        break;
                    case "強襲":
                        skill = new Abilities.TypedAbilityList<AbilityText.AssaultParser>();
                        break;
                    case "招雷":
                        skill = new Abilities.TypedAbilityList<AbilityText.CostAndGenealogyParser>();
                        break;
                    case "転召":
                        skill = new Abilities.TypedAbilityList<AbilityText.TransferSummonText>();
                        break;
                    case "バースト":
                        skill = new Abilities.TypedAbilityList<AbilityText.SBurstText>();
                        break;
                    case "連鎖":
                        skill = new Abilities.TypedAbilityList<AbilityText.ChainConditionText>();
                        break;
                    case "スピリットソウル":
                        skill = new Abilities.TypedAbilityList<AbilityText.SpiritSoulAbility>();
                        break;
                    case "起導":
                        skill = new Abilities.TypedAbilityList<AbilityText.GuidanceAbility>();
                        break;
                    case "アクセル":
                        skill = new Abilities.TypedAbilityList<AbilityText.AccelCostEffect>();
                        break;
                    default:
                        // Unlisted names become a SelfTarget and get no parsed value in the second
                        // switch.
                        skill = new Abilities.SelfTarget();
                        break;
                }
                // The skill is registered before parsing, so it stays in Skills even if the parse
                // below throws.
                skill.SetName(fullName, mark);
                this.Skills.Add(skill);
                #endregion

            }

            #region 値取得

            // Each cast assumes the skill was created by the switch above with the same type for
            // this name; a mismatch throws InvalidCastException, so both switches must change
            // together.
            switch (name)
            {
                case "不死":
                    result = ((Abilities.TypedAbilityList<AbilityText.UndeadAbility>)skill).FromText(text);
                    break;
                case "毒刃":
                    result = ((Abilities.TypedAbilityList<AbilityText.PoisonAbility>)skill).FromText(text);
                    break;
                case "暴風":
                    result = ((Abilities.TypedAbilityList<AbilityText.StormText>)skill).FromText(text);
                    break;
                case "分身":
                    result = ((Abilities.TypedAbilityList<AbilityText.CloneText>)skill).FromText(text);
                    break;
                case "旋風":
                    result = ((Abilities.TypedAbilityList<AbilityText.WhirlwindText>)skill).FromText(text);
                    break;
                case "装甲":
                    result = ((Abilities.TypedAbilityList<AbilityText.ArmorText>)skill).FromText(text);
                    break;
                case "氷壁":
                    result = ((Abilities.TypedAbilityList<AbilityText.IceWallText>)skill).FromText(text);
                    break;
                case "重装甲":
                    result = ((Abilities.TypedAbilityList<AbilityText.HeavyArmorText>)skill).FromText(text);
                    break;
                case "超装甲":
                    result = ((Abilities.TypedAbilityList<AbilityText.SuperArmorAbility>)skill).FromText(text);
                    break;
                case "超重装甲":
                    result = ((Abilities.TypedAbilityList<AbilityText.SuperHeavyArmorText>)skill).FromText(text);
                    break;
                case "チーム":
                    result = ((Abilities.TeamAbilityFilter)skill).FromText(text);
                    break;
                case "分散":
                    result = ((Abilities.TypedAbilityList<AbilityText.DispersionAbility>)skill).FromText(text);
                    break;
                case "マイユニット":
                    result = ((Abilities.TypedAbilityList<AbilityText.MyUnitText>)skill).FromText(text);
                    break;
                case "増食":
                    result = ((Abilities.TypedAbilityList<AbilityText.CostBoostText>)skill).FromText(text);
                    break;
                case "フレンド":
                    result = ((Abilities.TypedAbilityList<AbilityText.CardFriendParser>)skill).FromText(text);
                    break;
                case "強襲":
                    result = ((Abilities.TypedAbilityList<AbilityText.AssaultParser>)skill).FromText(text);
                    // Only the 強襲 result is renamed after parsing, with mark 襲.
                    result.SetName("強襲", "襲");
                    break;
                case "招雷":
                    result = ((Abilities.TypedAbilityList<AbilityText.CostAndGenealogyParser>)skill).FromText(text);
                    break;
                case "転召":
                    result = ((Abilities.TypedAbilityList<AbilityText.TransferSummonText>)skill).FromText(text);
                    break;
                case "バースト":
                    result = ((Abilities.TypedAbilityList<AbilityText.SBurstText>)skill).FromText(text);
                    break;
                case "連鎖":
                    result = ((Abilities.TypedAbilityList<AbilityText.ChainConditionText>)skill).FromText(text);
                    break;
                case "スピリットソウル":
                    result = ((Abilities.TypedAbilityList<AbilityText.SpiritSoulAbility>)skill).FromText(text);
                    break;
                case "起導":
                    result = ((Abilities.TypedAbilityList<AbilityText.GuidanceAbility>)skill).FromText(text);
                    break;
                case "アクセル":
                    result = ((Abilities.TypedAbilityList<AbilityText.AccelCostEffect>)skill).FromText(text);
                    break;
                default:
                    // result stays null here, so for 呪滅撃 and unlisted names the method returns
                    // null whenever the skill reports HasValues.
                    break;
            }

            #endregion

            // A skill that reports values yields the per-text result; otherwise the shared skill
            // itself is returned.
            if (skill.HasValues)
                return result;

            return skill;
        }

        // ソート
        private static int CompareSkills(Abilities.Skill a, Abilities.Skill b)
        {
            // Skills of different colours are ordered by colour alone, and CreationOrder only breaks ties
            // inside one colour.
            if (a.Element != b.Element)
                return a.Element.CompareTo(b.Element);

            // List.Sort is not stable, so skills with equal Element and CreationOrder may come out
            // in any order.
            return a.CreationOrder.CompareTo(b.CreationOrder);
        }
    }

}
