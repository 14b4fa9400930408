/*
 * Builds Card objects from tab-separated records and resolves each one against effect, tribe,
 * brave, summon-condition and restriction tables, which must already be loaded, and against the
 * shared card repository in App.Settings. The static members map elements to shared brushes,
 * colors, letters, names and Japanese symbols, and CardCost collects per-element cost entries
 * parsed from text. RelatedCards, BaseCard and the kana properties query or convert on first read
 * and then cache. SameNameCards and the owned-rarity flags are filled only when
 * UpdateSameNameCards and UpdateOwnedFlags are called, after every card exists. Each of the five
 * table classes reads its file through LoadIfCurrent and builds its lists from every line after
 * the first two.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Cards;
namespace Cards
{
    internal partial class Card
    {
        /// <summary>
        /// Mixed sits apart at 100, outside the 0–8 range of single colors. ElementsToText returns
        /// a fixed text as soon as it meets Mixed, and none of the per-element lookups has a case
        /// for it, so they fall through to their default.
        /// </summary>
        public enum Element : int
        {
            None = 0,
            Red = 1,
            Purple = 2,
            Green = 3,
            White = 4,
            Yellow = 5,
            Blue = 6,
            Extreme = 7,
            Divine = 8,
            Mixed = 100
        }
        public enum CardKind : int
        {
            Unknown = 0,
            Spirit = 1,
            Brave = 2,
            Nexus = 3,
            Magic = 4,
            Ultimate = 5
        }
        /// <summary>
        /// One level column of a record. Slot is the level number counted from 1, Amount comes from
        /// the level column, and Modifier comes from the column LevelCount places to the right, or
        /// is null when that column is empty.
        /// </summary>
        public struct CostEntry
        {
            public int Slot;
            public int Amount;
            public int? Modifier;
        }
        /// <summary>
        /// A record holds two blocks of this many columns, level amounts followed by modifiers.
        /// That is why the constructor advances index by twice this value after reading them.
        /// </summary>
        private const int LevelCount = 6;
        /// <summary>
        /// These colors and brushes are created once by the static constructor and shared by every
        /// card. BrushFor and ColorFor return these same instances, so disposing one would break
        /// every later caller.
        /// </summary>
        static private Color redColor;
        static private Color purpleColor;
        static private Color greenColor;
        static private Color whiteColor;
        static private Color yellowColor;
        static private Color blueColor;
        static private Color extremeColor;
        static private Color divineColor;
        static private Color defaultColor;
        static private SolidBrush redBrush;
        static private SolidBrush purpleBrush;
        static private SolidBrush greenBrush;
        static private SolidBrush whiteBrush;
        static private SolidBrush yellowBrush;
        static private SolidBrush blueBrush;
        static private SolidBrush extremeBrush;
        static private SolidBrush divineBrush;
        static private SolidBrush defaultBrush;
        private Card[] relatedCards;
        public readonly string FullName;
        public readonly string ShortName;
        public readonly string Title;
        /// <summary>
        /// Not readonly, unlike Title. AlternateTitleKana falls back to Title while this is null.
        /// </summary>
        public string AlternateTitle;
        public readonly NumberedName Category;
        public readonly Element[] Colors;
        public readonly Element[] SecondaryColors;
        public readonly CardKind CardType;
        public readonly RarityEntry Rarity;
        public readonly Tribe[] Tribes;
        public readonly CostEntry[] Costs;
        public readonly global::Abilities.Skill[] Skills;
        public readonly int Cost;
        public readonly CardCost ColorCost;
        public readonly GenealogyNode Restriction;
        public readonly CardText Effect;
        public readonly Brave[] Braves;
        public readonly SummonCondition SummonCondition;
        /// <summary>
        /// Starts empty in the constructor. UpdateOwnedFlags derives the rarity flags from the
        /// printings held here.
        /// </summary>
        public List<CardProduct.CardPrinting> Copies;
        public string FlavorText;
        public string EnglishName;
        /// <summary>
        /// Holds the parsed date only when it is later than the clock at construction time;
        /// otherwise it stays null.
        /// </summary>
        public DateTime? ScheduledDate;
        public bool HasDateRange;
        private string baseCardName;
        private Card baseCard;
        private string titleKana;
        private string alternateTitleKana;
        /// <summary>
        /// sameNameCards and ownedRarities stay null until their Update methods run. highestRarity
        /// reads 0 before UpdateOwnedFlags runs and -1 afterwards when no printing is held.
        /// </summary>
        private Card[] sameNameCards;
        private bool[] ownedRarities;
        private int highestRarity;
        /// <summary>
        /// Each brush wraps the color of the same element. The static constructor calls this
        /// method, so all fields are set before any static lookup runs.
        /// </summary>
        static private void InitializeColors()
        {
            redColor = Color.FromArgb(255, 192, 192);
            purpleColor = Color.Plum;
            greenColor = Color.FromArgb(192, 255, 192);
            whiteColor = Color.FromArgb(255, 255, 255);
            yellowColor = Color.FromArgb(255, 255, 192);
            blueColor = Color.FromArgb(192, 255, 255);
            extremeColor = Color.FromArgb(255, 255, 230);
            divineColor = Color.FromArgb(255, 255, 0);
            defaultColor = Color.FromArgb(92, 92, 92);
            redBrush = new SolidBrush(redColor);
            purpleBrush = new SolidBrush(purpleColor);
            greenBrush = new SolidBrush(greenColor);
            whiteBrush = new SolidBrush(whiteColor);
            yellowBrush = new SolidBrush(yellowColor);
            blueBrush = new SolidBrush(blueColor);
            extremeBrush = new SolidBrush(extremeColor);
            divineBrush = new SolidBrush(divineColor);
            defaultBrush = new SolidBrush(defaultColor);
        }
        /// <summary>
        /// Any element without its own case gets the shared default brush built from (92, 92, 92).
        /// That includes None, Mixed and undefined values.
        /// </summary>
        static public SolidBrush BrushFor(Element element)
        {
            switch (element)
            {
                case Element.Red:
                    return redBrush;
                case Element.Purple:
                    return purpleBrush;
                case Element.Green:
                    return greenBrush;
                case Element.White:
                    return whiteBrush;
                case Element.Yellow:
                    return yellowBrush;
                case Element.Blue:
                    return blueBrush;
                case Element.Extreme:
                    return extremeBrush;
                case Element.Divine:
                    return divineBrush;
                default:
                    return defaultBrush;
            }
        }
        /// <summary>
        /// Uses the same cases as BrushFor, so a brush and the color returned for the same element
        /// always match.
        /// </summary>
        static public Color ColorFor(Element element)
        {
            switch (element)
            {
                case Element.Red:
                    return redColor;
                case Element.Purple:
                    return purpleColor;
                case Element.Green:
                    return greenColor;
                case Element.White:
                    return whiteColor;
                case Element.Yellow:
                    return yellowColor;
                case Element.Blue:
                    return blueColor;
                case Element.Extreme:
                    return extremeColor;
                case Element.Divine:
                    return divineColor;
                default:
                    return defaultColor;
            }
        }
        /// <summary>
        /// The inverse of ElementsToText for the eight single colors; for example, the characters
        /// of "赤青" map to Red then Blue. Any other character gives None. The constructor keeps None
        /// in Colors but drops it from SecondaryColors.
        /// </summary>
        static public Element ElementFromChar(char symbol)
        {
            switch (symbol)
            {
                case '赤':
                    return Element.Red;
                case '紫':
                    return Element.Purple;
                case '緑':
                    return Element.Green;
                case '白':
                    return Element.White;
                case '黄':
                    return Element.Yellow;
                case '青':
                    return Element.Blue;
                case '極':
                    return Element.Extreme;
                case '神':
                    return Element.Divine;
                default:
                    return Element.None;
            }
        }
        /// <summary>
        /// Every result is one character long, and None, Mixed and any other value give a single
        /// space, so the output can fill a fixed-width column.
        /// </summary>
        static public string ElementLetter(Element element)
        {
            switch (element)
            {
                case Element.Red:
                    return "R";
                case Element.Purple:
                    return "A";
                case Element.Green:
                    return "E";
                case Element.White:
                    return "D";
                case Element.Yellow:
                    return "T";
                case Element.Blue:
                    return "S";
                case Element.Extreme:
                    return "U";
                case Element.Divine:
                    return "G";
                default:
                    return " ";
            }
        }
        /// <summary>
        /// Extreme and Divine both map to "Gold", so this name cannot be turned back into a single
        /// element.
        /// </summary>
        static public string ElementColorName(Element element)
        {
            switch (element)
            {
                case Element.Red:
                    return "red";
                case Element.Purple:
                    return "purple";
                case Element.Green:
                    return "green";
                case Element.White:
                    return "white";
                case Element.Yellow:
                    return "yellow";
                case Element.Blue:
                    return "blue";
                case Element.Extreme:
                    return "Gold";
                case Element.Divine:
                    return "Gold";
                default:
                    return " ";
            }
        }
        /// <summary>
        /// Appends one symbol per element in argument order and silently skips None. For example,
        /// (Red, Blue) gives "赤青". Meeting Mixed returns "混色" at once and discards the symbols
        /// built so far, so (Red, Mixed) gives "混色".
        /// </summary>
        static public string ElementsToText(params Element[] elements)
        {
            string text = string.Empty;
            foreach (Element element in elements)
            {
                switch (element)
                {
                    case Element.Red:
                        text += "赤";
                        break;
                    case Element.Purple:
                        text += "紫";
                        break;
                    case Element.Green:
                        text += "緑";
                        break;
                    case Element.White:
                        text += "白";
                        break;
                    case Element.Yellow:
                        text += "黄";
                        break;
                    case Element.Blue:
                        text += "青";
                        break;
                    case Element.Extreme:
                        text += "極";
                        break;
                    case Element.Divine:
                        text += "神";
                        break;
                    case Element.Mixed:
                        return "混色";
                }
            }
            return text;
        }
        /// <summary>
        /// Stays null until UpdateSameNameCards runs. The array never contains this card itself.
        /// </summary>
        public Card[] SameNameCards
        {
            get
            {
                return this.sameNameCards;
            }
            private set
            {
                this.sameNameCards = value;
            }
        }
        /// <summary>
        /// The first read scans the whole repository for other cards whose effect names this card's
        /// Title in brackets. The result is cached for the card's lifetime, so cards added to the
        /// repository later are not picked up.
        /// </summary>
        public Card[] RelatedCards
        {
            get
            {
                if (this.relatedCards == null)
                    this.relatedCards = global::App.Settings.CardRepository.Cards.Items.FindAll(this.IsRelatedCard).ToArray();
                return this.relatedCards;
            }
        }
        /// <summary>
        /// Matches the repository card whose FullName equals the base-name column. When no card
        /// matches, the field stays null and every later read searches the repository again.
        /// </summary>
        public Card BaseCard
        {
            get
            {
                if (this.baseCard == null && this.baseCardName != null)
                    this.baseCard = global::App.Settings.CardRepository.Cards.Items.Find(this.IsBaseCard);
                return this.baseCard;
            }
        }
        /// <summary>
        /// Indexed by a printing's rarity Index. The array's length is the number of BlockIconInfos
        /// entries when UpdateOwnedFlags last ran.
        /// </summary>
        public bool[] OwnedRarities
        {
            get
            {
                return this.ownedRarities;
            }
            private set
            {
                this.ownedRarities = value;
            }
        }
        /// <summary>
        /// The highest index whose flag is true, or -1 when no printing is held.
        /// </summary>
        public int HighestRarity
        {
            get
            {
                return this.highestRarity;
            }
            private set
            {
                this.highestRarity = value;
            }
        }
        public string TitleKana
        {
            get
            {
                if (this.titleKana == null)
                    this.titleKana = global::App.Furigana.KanaConverter.ConvertKana(this.Title);
                return this.titleKana;
            }
        }
        /// <summary>
        /// Caches the first conversion. Setting AlternateTitle after this property has been read
        /// does not refresh the cached kana.
        /// </summary>
        public string AlternateTitleKana
        {
            get
            {
                if (this.alternateTitleKana == null)
                    this.alternateTitleKana = global::App.Furigana.KanaConverter.ConvertKana(this.AlternateTitle ?? this.Title);
                return this.alternateTitleKana;
            }
        }
        static Card()
        {
            InitializeColors();
        }
        /// <summary>
        /// Parses one tab-separated record. Besides the tables passed in, it reads the repository's
        /// BoosterInfos, Rarities and GeneralAbilityInfos, so those must be ready before any card
        /// is built.
        /// </summary>
        public Card(string line, CardEffectTable effectTable, TribeTable tribeTable, BraveTable braveTable, SummonConditionTable summonTable, RestrictionTable restrictionTable)
        {
            this.FlavorText = string.Empty;
            this.Copies = new List<CardProduct.CardPrinting>();
            string[] fields = line.Split(new[] { '\t' });
            // Records with fewer than 27 fields return early with every readonly field unset:
            // Colors, Costs and Tribes stay null and CardType stays Unknown. Callers have to allow
            // for such a half-built card.
            if (fields.Length < 27)
                return;
            // Column layout traced through index: 0 full name, 1 title, 2–3 unused, 4 category, 5
            // colors, 6 secondary colors, 7 type, 8 rarity, 9 tribes, 10–15 level amounts, 16–21
            // modifiers, 22 skills, 23 cost, 24 color cost, 25 base name, 26 date. That is 27
            // columns, matching the length check above.
            int index = 0;
            this.FullName = fields[index++];
            // Cuts the name just after its first '?' and keeps the '?'. For example, "AB?CD" gives
            // "AB?", and a name without '?' is used whole.
            this.ShortName = this.FullName.Contains("?") ? this.FullName.Substring(0, this.FullName.IndexOf('?') + 1) : this.FullName;
            this.Title = fields[index++];
            index++;
            index++;
            // The category text is trimmed before lookup, and GetOrAdd creates a new entry when
            // the text is new.
            this.Category = global::App.Settings.CardRepository.BoosterInfos.GetOrAdd(fields[index++].Trim());
            string colorText = fields[index++];
            // One element per character, with None kept for unknown characters. The color-cost
            // step below reads Colors[0], so a record needs at least one character in this column.
            this.Colors = new Element[colorText.Length];
            for (int i = 0; i < colorText.Length; i++)
                this.Colors[i] = Card.ElementFromChar(colorText[i]);
            List<Element> secondaryColors = new List<Element>();
            string secondaryText = fields[index++];
            for (int i = 0; i < secondaryText.Length; i++)
            {
                Element element = Card.ElementFromChar(secondaryText[i]);
                if (element != Element.None)
                    secondaryColors.Add(element);
            }
            this.SecondaryColors = secondaryColors.ToArray();
            this.CardType = Card.CardTypeFromName(fields[index++]);
            // The rarity-order check below dereferences this result, so the rarity name must be
            // one the repository knows.
            this.Rarity = global::App.Settings.CardRepository.Rarities.FindByName(fields[index++]);
            List<Tribe> tribes = new List<Tribe>();
            // Tribe names are split on commas with empty pieces dropped. Each name takes the first
            // tribe whose Keyword matches exactly, and names the table doesn't hold are skipped.
            foreach (string tribeName in fields[index++].Split(new[] {
                ','
            }, StringSplitOptions.RemoveEmptyEntries))
            {
                Tribe tribe = tribeTable.Tribes.Find(delegate (Tribe candidate)
                {
                    return candidate.Keyword == tribeName;
                });
                if (tribe != null)
                    tribes.Add(tribe);
            }
            this.Tribes = tribes.ToArray();
            List<CostEntry> costs = new List<CostEntry>();
            // Example with index = 10: column 10 becomes Slot 1, with its Modifier read from
            // column 16. An empty amount column skips that level, so Costs can have gaps, which is
            // why FormatCostLabel searches by Slot rather than by position.
            for (int column = index; column < index + LevelCount; ++column)
            {
                if (fields[column].Length != 0)
                    costs.Add(new CostEntry
                    {
                        Slot = column + 1 - index,
                        Amount = int.Parse(fields[column]),
                        Modifier = Card.ParseOptionalInt(fields[column + LevelCount])
                    });
            }
            this.Costs = costs.ToArray();
            index += 12;
            // The effect is looked up before Skills is built because ToSkill passes
            // this.Effect to GetSkill. Moving this line below that call would hand GetSkill a
            // null effect.
            this.Effect = effectTable.Effects.Find(this.IsOwnEffect);
            // Skill names are split on '/' with empty pieces dropped. Any null returned for a name
            // is filtered out by IsNotNull, so Skills may be shorter than skillNames.
            string[] skillNames = fields[index++].Split(new[] {
                '/'
            }, StringSplitOptions.RemoveEmptyEntries);
            this.Skills = System.Array.FindAll(System.Array.ConvertAll(skillNames, this.ToSkill), Card.IsNotNull);
            // Only when the rarity's order is 1 and the card has exactly one color does every
            // component skill take that color. In every other case the skills are left as GetSkill
            // returned them.
            if (this.Rarity.Order == 1 && this.Colors.Length == 1)
                System.Array.ForEach(this.Skills, this.ApplyElement);
            // Calling .Value on the parsed result means this column must hold a number; an empty
            // column throws InvalidOperationException.
            this.Cost = Card.ParseOptionalInt(fields[index++]).Value;
            this.ColorCost = new CardCost();
            // Cost text with no element symbol is charged to the card's first color.
            this.ColorCost.AddCostFromText(fields[index++], this.Colors[0]);
            // Only the name is stored here; BaseCard resolves it against the repository when first
            // read.
            this.baseCardName = fields[index++];
            this.ScheduledDate = new DateTime?();
            string dateText = fields[index++];
            DateTime date;
            // HasDateRange is set whenever the text parses, whether the date is past or future,
            // while ScheduledDate is kept only for future dates.
            if (DateTime.TryParse(dateText, out date))
            {
                if (DateTime.Now < date)
                    this.ScheduledDate = new DateTime?(date);
                this.HasDateRange = dateText.Contains("-");
            }
            // Braves collects every entry whose Name equals FullName, whereas the summon condition
            // and the restriction take only the first match. The restriction search sees only
            // top-level nodes, because RestrictionTable nests nodes that repeat a title.
            this.Braves = braveTable.Braves.FindAll(this.IsOwnBrave).ToArray();
            this.SummonCondition = summonTable.SummonConditions.Find(this.IsOwnSummonCondition);
            this.Restriction = restrictionTable.Restrictions.Find(this.IsOwnRestriction);
        }
        /// <summary>
        /// Must run after every card is in the repository. Each call rebuilds the array, so it can
        /// be called again after cards are added.
        /// </summary>
        public void UpdateSameNameCards()
        {
            this.SameNameCards = global::App.Settings.CardRepository.Cards.Items.FindAll(this.IsSameName).ToArray();
        }
        /// <summary>
        /// A fresh array is built on each call, so flags from printings no longer in Copies do not
        /// linger. Example: with 5 entries and printings at indices 1 and 3, the flags are [f, t,
        /// f, t, f] and HighestRarity is 3.
        /// </summary>
        public void UpdateOwnedFlags()
        {
            this.OwnedRarities = new bool[global::App.Settings.CardRepository.BlockIconInfos.Entries.Count];
            foreach (CardProduct.CardPrinting printing in this.Copies)
                this.OwnedRarities[printing.Rarity.Index] = true;
            this.HighestRarity = System.Array.FindLastIndex(this.OwnedRarities, delegate (bool owned)
            {
                return owned;
            });
        }
        /// <summary>
        /// Empty text gives null, and any other text goes to int.Parse, which throws on text that
        /// is not a number.
        /// </summary>
        static private int? ParseOptionalInt(string text)
        {
            if (text.Length == 0)
                return new int?();
            return int.Parse(text);
        }
        /// <summary>
        /// The eight single colors in enum order, leaving out None and Mixed.
        /// </summary>
        static public Element[] AllElements()
        {
            return new Element[] {
                                                Element.Red,
                                                Element.Purple,
                                                Element.Green,
                                                Element.White,
                                                Element.Yellow,
                                                Element.Blue,
                                                Element.Extreme,
                                                Element.Divine
                                 };
        }
        /// <summary>
        /// Needs an exact match with one of the five names. Null or any other text gives Unknown.
        /// </summary>
        static public CardKind CardTypeFromName(string name)
        {
            if (name != null)
            {
                switch (name)
                {
                    case ("スピリット"):
                        return CardKind.Spirit;
                    case ("ネクサス"):
                        return CardKind.Nexus;
                    case ("マジック"):
                        return CardKind.Magic;
                    case ("ブレイヴ"):
                        return CardKind.Brave;
                    case ("アルティメット"):
                        return CardKind.Ultimate;
                }
            }
            return CardKind.Unknown;
        }
        /// <summary>
        /// Unknown and undefined values give an empty string.
        /// </summary>
        static public string CardTypeName(CardKind type)
        {
            switch (type)
            {
                case CardKind.Spirit:
                    return "スピリット";
                case CardKind.Nexus:
                    return "ネクサス";
                case CardKind.Magic:
                    return "マジック";
                case CardKind.Brave:
                    return "ブレイヴ";
                case CardKind.Ultimate:
                    return "アルティメット";
            }
            return string.Empty;
        }
        /// <summary>
        /// The same empty-string fallback as CardTypeName, with lower-case keys instead of display
        /// names.
        /// </summary>
        static public string CardTypeKey(CardKind type)
        {
            switch (type)
            {
                case CardKind.Spirit:
                    return "spirit";
                case CardKind.Nexus:
                    return "nexus";
                case CardKind.Magic:
                    return "magic";
                case CardKind.Brave:
                    return "brave";
                case CardKind.Ultimate:
                    return "ultimate";
            }
            return string.Empty;
        }
        /// <summary>
        /// The display order differs from the enum order: Ultimate comes right after Spirit, and
        /// Unknown is left out.
        /// </summary>
        static public CardKind[] CardTypeOrder()
        {
            return new CardKind[] {
                                                CardKind.Spirit,
                                                CardKind.Ultimate,
                                                CardKind.Brave,
                                                CardKind.Nexus,
                                                CardKind.Magic
                                 };
        }
        /// <summary>
        /// Returns null when the card has no entry for the slot, or when a slot above 1 has an
        /// amount of 0. Spirit, Brave and Ultimate append the modifier padded to five characters;
        /// for example, Amount 3 with Modifier 5000 gives "(3) 5000". A null modifier pads to five
        /// spaces, so Nexus labels have the same width. Magic and Unknown give null.
        /// </summary>
        static public string FormatCostLabel(Card card, int slot)
        {
            int position = System.Array.FindIndex(card.Costs, delegate (CostEntry entry)
            {
                return entry.Slot == slot;
            });
            if (position == -1)
                return null;
            CostEntry cost = card.Costs[position];
            if (1 < slot && cost.Amount == 0)
                return null;
            switch (card.CardType)
            {
                case CardKind.Spirit:
                case CardKind.Brave:
                case CardKind.Ultimate:
                    return string.Format("({0}){1}", cost.Amount, cost.Modifier.ToString().PadLeft(5));
                case CardKind.Nexus:
                    return string.Format("({0}){1}", cost.Amount, "     ");
                case CardKind.Magic:
                    return null;
            }
            return null;
        }
        /// <summary>
        /// Skips this card and any card without an effect. The bracketed names must equal Title
        /// exactly.
        /// </summary>
        private bool IsRelatedCard(Card card)
        {
            return card != this && card.Effect != null && System.Array.Exists(card.Effect.BracketedNames, this.EqualsTitle);
        }
        private bool EqualsTitle(string name)
        {
            return name == this.Title;
        }
        /// <summary>
        /// The base card, effect, brave, summon condition and restriction are all matched on
        /// FullName, while related and same-name cards are matched on Title.
        /// </summary>
        private bool IsBaseCard(Card card)
        {
            return card.FullName == this.baseCardName;
        }
        private bool IsOwnEffect(CardText effect)
        {
            return effect.Title == this.FullName;
        }
        private global::Abilities.Skill ToSkill(string name)
        {
            return global::App.Settings.CardRepository.GeneralAbilityInfos.GetSkill(name, this.Effect);
        }
        static private bool IsNotNull(global::Abilities.Skill skill)
        {
            return skill != null;
        }
        /// <summary>
        /// Only called when the card has exactly one color, so Colors[0] is that color.
        /// </summary>
        private void ApplyElement(global::Abilities.Skill skill)
        {
            skill.Base.ApplyElement(this.Colors[0]);
        }
        private bool IsOwnBrave(Brave brave)
        {
            return brave.Name == this.FullName;
        }
        private bool IsOwnSummonCondition(SummonCondition condition)
        {
            return condition.Name == this.FullName;
        }
        private bool IsOwnRestriction(GenealogyNode node)
        {
            return node.Title == this.FullName;
        }
        /// <summary>
        /// Matching on Title groups cards whose FullName differs but whose Title is shared, while
        /// excluding this card itself.
        /// </summary>
        private bool IsSameName(Card card)
        {
            return card != this && card.Title == this.Title;
        }
        static private bool IsTrue(bool value)
        {
            return value;
        }
        public partial class CardCost
        {
            /// <summary>
            /// text and plainText are both set only in AddCost and always hold the same value. Both
            /// are null before the first AddCost, so ToString returns null for an empty cost.
            /// </summary>
            private string text;
            private string plainText;
            private Element[] elements;
            private int[] amounts;
            private int total;
            /// <summary>
            /// Elements and Amounts are parallel arrays, so the same index describes one entry.
            /// Both are null until the first AddCost.
            /// </summary>
            public Element[] Elements
            {
                get
                {
                    return this.elements;
                }
                private set
                {
                    this.elements = value;
                }
            }
            public int[] Amounts
            {
                get
                {
                    return this.amounts;
                }
                private set
                {
                    this.amounts = value;
                }
            }
            public int Total
            {
                get
                {
                    return this.total;
                }
                private set
                {
                    this.total = value;
                }
            }
            /// <summary>
            /// Each element symbol followed by digits becomes one entry; for example, "赤2青1" adds
            /// Red 2 and Blue 1, giving a Total of 3. Text between matches is ignored. With no
            /// match, the whole text is read as a number under defaultElement, so "3" with Red adds
            /// Red 3. Empty text throws at .Value. Repeated calls add to the existing entries.
            /// </summary>
            public void AddCostFromText(string costText, Element defaultElement)
            {
                System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("(?<symbol>[赤紫緑白黄青極神])(?<count>[\\d]+)");
                System.Text.RegularExpressions.MatchCollection matches = pattern.Matches(costText);
                if (matches.Count == 0)
                {
                    this.AddCost(defaultElement, Card.ParseOptionalInt(costText).Value);
                    return;
                }
                foreach (System.Text.RegularExpressions.Match match in matches)
                    this.AddCost(Card.ElementFromChar(match.Groups["symbol"].Value[0]), Card.ParseOptionalInt(match.Groups["count"].Value).Value);
            }
            public override string ToString()
            {
                return this.text;
            }
            public string GetPlainText()
            {
                return this.plainText;
            }
            private void AddToTotal(int amount)
            {
                this.Total += amount;
            }
            /// <summary>
            /// 色と数を1つ加える（例: 赤2）
            /// </summary>
            private void AddCost(Element element, int amount)
            {
                // Builds new arrays on each call instead of growing the old ones, so an array a
                // caller got earlier keeps its old contents.
                List<Element> elements = new List<Element>(this.Elements ?? new Element[0]);
                List<int> amounts = new List<int>(this.Amounts ?? new int[0]);
                elements.Add(element);
                amounts.Add(amount);
                this.Elements = elements.ToArray();
                this.Amounts = amounts.ToArray();
                // A None element adds no symbol, so the text shows only the number for that entry.
                this.text += Card.ElementsToText(element) + amount.ToString();
                this.plainText = this.text;
                this.AddToTotal(amount);
            }
        }
    }
    /// <summary>
    /// Card constructors search Effects, so Load must succeed before any card is built.
    /// </summary>
    internal class CardEffectTable : CardDataFile, ICatalog
    {
        private List<CardText> effects;
        public List<CardText> Effects
        {
            get
            {
                return this.effects;
            }
            private set
            {
                this.effects = value;
            }
        }
        public CardEffectTable()
            : base(global::App.Settings.MasterFileKind.Variant1)
        {
            base.Title = "カード効果";
        }
        /// <summary>
        /// When LoadIfCurrent gives null, this returns false and leaves Effects as it was.
        /// Otherwise a new list replaces it, and every line after the first two becomes a CardText.
        /// </summary>
        public bool Load()
        {
            string[] lines = this.LoadIfCurrent();
            if (lines == null)
                return false;
            this.Effects = new List<CardText>();
            for (int i = 2; i < lines.Length; ++i)
            {
                CardText effect = new CardText(lines[i]);
                this.Effects.Add(effect);
            }
            return true;
        }
    }
    internal class TribeTable : CardDataFile, ICatalog
    {
        private List<Tribe> tribes;
        public List<Tribe> Tribes
        {
            get
            {
                return this.tribes;
            }
            private set
            {
                this.tribes = value;
            }
        }
        public TribeTable()
            : base(global::App.Settings.MasterFileKind.Variant2)
        {
            base.Title = "系統一覧";
        }
        /// <summary>
        /// Tribes whose Keyword is null are skipped, so every Keyword that Card compares against is
        /// set.
        /// </summary>
        public bool Load()
        {
            string[] lines = this.LoadIfCurrent();
            if (lines == null)
                return false;
            this.Tribes = new List<Tribe>();
            for (int i = 2; i < lines.Length; ++i)
            {
                Tribe tribe = new Tribe(lines[i]);
                if (tribe.Keyword != null)
                    this.Tribes.Add(tribe);
            }
            return true;
        }
    }
    internal class BraveTable : CardDataFile, ICatalog
    {
        private List<Brave> braves;
        private List<CardGroup> groups;
        public List<Brave> Braves
        {
            get
            {
                return this.braves;
            }
            private set
            {
                this.braves = value;
            }
        }
        public List<CardGroup> Groups
        {
            get
            {
                return this.groups;
            }
            private set
            {
                this.groups = value;
            }
        }
        /// <summary>
        /// Among these tables, only the brave and summon-condition tables set ExpectedVersion.
        /// </summary>
        public BraveTable()
            : base(global::App.Settings.MasterFileKind.Variant8)
        {
            base.Title = "ブレイヴ情報";
            base.ExpectedVersion = 2011042001;
        }
        /// <summary>
        /// Groups is created before the braves and passed to each Brave constructor. Each
        /// successful load replaces both lists.
        /// </summary>
        public bool Load()
        {
            string[] lines = this.LoadIfCurrent();
            if (lines == null)
                return false;
            this.Groups = new List<CardGroup>();
            this.Braves = new List<Brave>();
            for (int i = 2; i < lines.Length; ++i)
            {
                Brave brave = new Brave(lines[i], this.Groups);
                this.Braves.Add(brave);
            }
            // Items are sorted only after every row has been loaded, because Brave adds
            // entries into the shared Groups list while it is being built.
            foreach (CardGroup group in this.Groups)
                group.Items.Sort(delegate (ILabeled x, ILabeled y)
                {
                    return x.CompareTo(y);
                });
            return true;
        }
    }
    internal class SummonConditionTable : CardDataFile, ICatalog
    {
        private List<SummonCondition> summonConditions;
        private List<ClauseGroup> clauseGroups;
        public List<SummonCondition> SummonConditions
        {
            get
            {
                return this.summonConditions;
            }
            private set
            {
                this.summonConditions = value;
            }
        }
        public List<ClauseGroup> ClauseGroups
        {
            get
            {
                return this.clauseGroups;
            }
            private set
            {
                this.clauseGroups = value;
            }
        }
        public SummonConditionTable()
            : base(global::App.Settings.MasterFileKind.Variant9)
        {
            base.Title = "召喚条件情報";
            base.ExpectedVersion = 2013110102;
        }
        /// <summary>
        /// Follows the same pattern as BraveTable: each SummonCondition receives the shared
        /// ClauseGroups, and each group's items are sorted only after every row is in.
        /// </summary>
        public bool Load()
        {
            string[] lines = this.LoadIfCurrent();
            if (lines == null)
                return false;
            this.ClauseGroups = new List<ClauseGroup>();
            this.SummonConditions = new List<SummonCondition>();
            for (int i = 2; i < lines.Length; ++i)
            {
                SummonCondition condition = new SummonCondition(lines[i], this.ClauseGroups);
                this.SummonConditions.Add(condition);
            }
            foreach (ClauseGroup group in this.ClauseGroups)
                group.Items.Sort(delegate (SortKey x, SortKey y)
                {
                    return x.CompareTo(y);
                });
            return true;
        }
    }
    internal class RestrictionTable : CardDataFile, ICatalog
    {
        private List<GenealogyNode> restrictions;
        public List<GenealogyNode> Restrictions
        {
            get
            {
                return this.restrictions;
            }
            private set
            {
                this.restrictions = value;
            }
        }
        public RestrictionTable()
            : base(global::App.Settings.MasterFileKind.Variant14)
        {
            base.Title = "制限カード情報";
        }
        /// <summary>
        /// Nodes are sorted by Depth ascending before grouping, so the first node kept for a title
        /// has the lowest depth, and later nodes with that title become its children. Example:
        /// three nodes titled A at depths 0, 1 and 1 give one top-level A with two children.
        /// List.Sort is not stable, so the order of nodes with equal depth is not kept.
        /// </summary>
        public bool Load()
        {
            string[] lines = this.LoadIfCurrent();
            if (lines == null)
                return false;
            List<GenealogyNode> nodes = new List<GenealogyNode>();
            for (int i = 2; i < lines.Length; ++i)
            {
                GenealogyNode node = new GenealogyNode(lines[i]);
                nodes.Add(node);
            }
            nodes.Sort(delegate (GenealogyNode x, GenealogyNode y)
            {
                return x.Depth.CompareTo(y.Depth);
            });
            this.Restrictions = new List<GenealogyNode>();
            foreach (GenealogyNode node in nodes)
            {
                // Only top-level nodes are searched, and only Title is compared, so a title never
                // appears twice at the top level.
                GenealogyNode existing = this.Restrictions.Find(new RestrictionFilter
                {
                    target = node
                }.Matches);
                if (existing != null)
                {
                    existing.AddChild(node);
                    continue;
                }
                this.Restrictions.Add(node);
            }
            return true;
        }
        /// <summary>
        /// Holds the node being placed so that Matches can serve as a Predicate for List.Find.
        /// </summary>
        private sealed class RestrictionFilter
        {
            public GenealogyNode target;
            public bool Matches(GenealogyNode node)
            {
                return node.Title == this.target.Title;
            }
        }
    }
}
