/*
 * Builds the drop-down filter menus and sort comparers for several card-grid columns. Each column
 * class derives from ColumnFilterMenuBase and overrides CreateExtraItems to return FilterMenuItem
 * subclasses. Each item decides per cell, through Matches, whether a row passes, and gives its
 * short label through GetCaption. Menu contents come from a fixed color list, from cells picked by
 * a value comparer, or from CardRepository tables. Every Compare casts both arguments to
 * RecordRow, treats a row without a Card as equal to anything, and negates its result when the
 * base SortDirection is not Ascending. Repository-backed items match by reference equality, so
 * items and cards must share the same repository instances.
 */
namespace App.Filters
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Abilities;
    using App.Settings;
    using CardBrowser;
    using Cards;
    using Cells;

    /// <summary>
    /// Offers six single-color items plus one mixed-color item, and sorts rows by a single-color
    /// key.
    /// </summary>
    internal class ColorFilterColumn : ColumnFilterMenuBase, IComparer
    {
        public ColorFilterColumn(DataGridViewColumn column) : base(column, false)
        {
        }

        public ColorFilterColumn(DataGridViewColumn column, bool option) : base(column, option)
        {
        }

        protected override List<FilterMenuItem> CreateExtraItems()
        {
            // The order of this list is the menu order; it is not sorted by enum value.
            List<Card.Element> colors = new List<Card.Element> { Card.Element.Red, Card.Element.Purple, Card.Element.Green, Card.Element.White, Card.Element.Yellow, Card.Element.Blue };
            List<FilterMenuItem> items = new List<FilterMenuItem>();
            foreach (Card.Element color in colors)
            {
                ColorFilterItem item = new ColorFilterItem
                {
                    Text = Card.ElementsToText(new Card.Element[] { color }),
                    color = color
                };
                items.Add(item);
            }
            // The mixed item carries color None. For a card with fewer than two colors, Matches
            // still falls through to the color loop and compares against None.
            ColorFilterItem mixedItem = new ColorFilterItem
            {
                Text = "混色",
                color = Card.Element.None,
                isMixed = true
            };
            items.Add(mixedItem);
            return items;
        }

        public int Compare(object x, object y)
        {
            RecordRow rowX = (RecordRow)x;
            RecordRow rowY = (RecordRow)y;
            if (rowX.Card == null || rowY.Card == null)
            {
                return 0;
            }
            // A card with exactly one color uses that element's integer value as its key; a card
            // with zero or two or more colors gets 100. Ascending, a two-color card therefore
            // sorts after every single-color card whose element value is below 100. Cards with the
            // same key compare equal.
            Card.Element colorX = (Card.Element)((rowX.Card.Colors.Length == 1) ? ((int) rowX.Card.Colors[0]) : 100);
            Card.Element colorY = (Card.Element)((rowY.Card.Colors.Length == 1) ? ((int) rowY.Card.Colors[0]) : 100);
            int result = colorX.CompareTo(colorY);
            // SortDirection comes from the base class and is read on every comparison, so one
            // comparer serves both directions.
            if (base.SortDirection == ListSortDirection.Ascending)
            {
                return result;
            }
            return -result;
        }

        protected class ColorFilterItem : FilterMenuItem
        {
            public bool isMixed;

            public Card.Element color;

            public override string GetCaption()
            {
                if (this.isMixed)
                {
                    return "混色";
                }
                return Card.ElementsToText(new Card.Element[] { this.color });
            }

            public override bool Matches(DataGridViewCell c)
            {
                // Assumes the owning row is a RecordRow with a non-null Card and a non-null Colors
                // array.
                Card card = ((RecordRow)c.OwningRow).Card;
                // A card that is both Red and Green matches the mixed item, the Red item and the
                // Green item.
                if (this.isMixed && 2 <= card.Colors.Length)
                {
                    return true;
                }
                foreach (Card.Element color in card.Colors)
                {
                    if (color == this.color)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }

    internal class TextFilterColumn : ColumnFilterMenuBase
    {
        /// <summary>
        /// Created lazily on first use and then shared by all TextFilterColumn instances.
        /// </summary>
        private static CellComparer sameValueComparer;

        public TextFilterColumn(DataGridViewColumn column) : base(column, false)
        {
        }

        public TextFilterColumn(DataGridViewColumn column, bool option) : base(column, option)
        {
        }

        protected override List<FilterMenuItem> CreateExtraItems()
        {
            if (sameValueComparer == null)
            {
                sameValueComparer = new CellComparer(TextFilterColumn.HasSameValue);
            }
            // The cells handed back by the base GetCellsMatching, using HasSameValue as the
            // comparer, each become one menu item captioned with the cell's value.
            List<DataGridViewCell> cells = this.GetCellsMatching(sameValueComparer);
            List<FilterMenuItem> items = new List<FilterMenuItem>();
            foreach (DataGridViewCell cell in cells)
            {
                TextFilterItem item = new TextFilterItem();
                // The casts require each cell value to be a string or null; any other type throws
                // InvalidCastException.
                item.Text = (string)cell.Value;
                item.text = (string)cell.Value;
                // A null or whitespace-only value gets the blank caption, and a non-blank item is
                // placed before it at the top. Each blank cell inserts its own pair at positions 0
                // and 1, so the pair added last comes first.
                if (item.Text == null || item.Text.Trim().Length == 0)
                {
                    item.Text = "<<空白>>";
                    TextFilterItem nonBlankItem = new TextFilterItem();
                    nonBlankItem.Text = "<<空白以外>>";
                    nonBlankItem.isNonBlank = true;
                    items.Insert(0, nonBlankItem);
                    items.Insert(1, item);
                }
                else
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// Null equals only null; otherwise object Equals decides. "a" and "a" are the same, while
        /// null and "" are not.
        /// </summary>
        private static bool HasSameValue(DataGridViewCell left, DataGridViewCell right)
        {
            if (left.Value != null)
            {
                return left.Value.Equals(right.Value);
            }
            return right.Value == null;
        }

        protected class TextFilterItem : FilterMenuItem
        {
            public bool isNonBlank;

            /// <summary>
            /// Keeps the raw cell value, which may be null or whitespace, while Text holds the
            /// display caption.
            /// </summary>
            public string text;

            public override string GetCaption()
            {
                if (this.isNonBlank)
                {
                    return "空白以外";
                }
                // Only null or "" fall back to the blank caption; a whitespace-only value is
                // returned unchanged.
                if (!string.IsNullOrEmpty(this.text))
                {
                    return this.text;
                }
                return "空白";
            }

            public override bool Matches(DataGridViewCell c)
            {
                // Passes any cell whose value is a string that is non-empty after trimming; a
                // non-string value throws on the cast.
                if (this.isNonBlank)
                {
                    return c.Value != null && ((string)c.Value).Trim() != string.Empty;
                }
                // An item built from a null value matches only null cells. Other items use string
                // Equals, so a whitespace value matches only the exact same string.
                if (this.text == null)
                {
                    return c.Value == null;
                }
                return this.text.Equals(c.Value);
            }
        }
    }

    /// <summary>
    /// Offers one item per rarity group plus a complement item, and sorts rows by rarity label.
    /// </summary>
    internal class SetFilterColumn : ColumnFilterMenuBase, IComparer
    {
        public SetFilterColumn(DataGridViewColumn column) : base(column, false)
        {
        }

        public SetFilterColumn(DataGridViewColumn column, bool option) : base(column, option)
        {
        }

        protected override List<FilterMenuItem> CreateExtraItems()
        {
            // Each list returned by GroupByOrder becomes exactly one menu item.
            List<RarityEntry>[] groups = CardRepository.Rarities.GroupByOrder();
            List<FilterMenuItem> items = new List<FilterMenuItem>();
            RarityEntry standard = CardRepository.Rarities.DefaultRarity;
            // The complement item is added first, captioned with the default rarity's name and
            // label.
            SetFilterItem complementItem = new SetFilterItem();
            complementItem.Text = string.Format("{0} ({1})以外", standard.Name, standard.Label);
            complementItem.isComplement = true;
            items.Add(complementItem);
            foreach (List<RarityEntry> group in groups)
            {
                SetFilterItem item = new SetFilterItem();
                // A one-entry group shows "Name (Label)"; a larger group uses its first entry's
                // Note as the caption.
                if (group.Count == 1)
                {
                    item.Text = group[0].Name + " (" + group[0].Label + ")";
                    item.rarities = group;
                }
                else
                {
                    item.Text = group[0].Note;
                    item.rarities = group;
                }
                items.Add(item);
            }
            return items;
        }

        public int Compare(object x, object y)
        {
            RecordRow rowX = (RecordRow)x;
            RecordRow rowY = (RecordRow)y;
            if (rowX.Card == null || rowY.Card == null)
            {
                return 0;
            }
            // String.CompareTo compares the labels under the current culture; both cards must have
            // a non-null Rarity with a non-null Label.
            int result = rowX.Card.Rarity.Label.CompareTo(rowY.Card.Rarity.Label);
            if (base.SortDirection == ListSortDirection.Ascending)
            {
                return result;
            }
            return -result;
        }

        protected class SetFilterItem : FilterMenuItem
        {
            public bool isComplement;

            public List<RarityEntry> rarities;

            public override string GetCaption()
            {
                return this.Text;
            }

            public override bool Matches(DataGridViewCell c)
            {
                if (this.isComplement)
                {
                    // The complement item only checks that the cell text is a non-blank string; it
                    // does not look at the card's rarity.
                    return c.Value != null && ((string)c.Value).Trim() != string.Empty;
                }
                Card card = ((RecordRow)c.OwningRow).Card;
                // Matching is by reference equality of RarityEntry, so the groups and card.Rarity
                // must come from the same repository objects.
                return this.rarities.Exists(delegate(RarityEntry entry)
                {
                    return entry == card.Rarity;
                });
            }
        }
    }

    /// <summary>
    /// Builds one submenu per card group from CardRepository.Braves, and sorts rows by the first
    /// Brave record of each card.
    /// </summary>
    internal class SourceFilterColumn : ColumnFilterMenuBase, IComparer
    {
        public SourceFilterColumn(DataGridViewColumn column) : base(column, false)
        {
        }

        public SourceFilterColumn(DataGridViewColumn column, bool option) : base(column, option)
        {
        }

        protected override List<FilterMenuItem> CreateExtraItems()
        {
            List<FilterMenuItem> items = new List<FilterMenuItem>();
            foreach (CardGroup group in CardRepository.Braves.Groups)
            {
                // Each group yields a top-level header captioned with its Key. Its submenu opens
                // with an item bound to the whole group, followed by a separator.
                SourceFilterItem groupItem = new SourceFilterItem();
                groupItem.Text = group.Key;
                items.Add(groupItem);
                SourceFilterItem allItem = new SourceFilterItem();
                allItem.Text = "すべて";
                allItem.setFilter = group;
                groupItem.DropDownItems.Add(allItem);
                groupItem.DropDownItems.Add(new ToolStripSeparator());
                foreach (ILabeled entry in group.Items)
                {
                    // TribeLabel entries become tribe items, and any other ILabeled entry becomes
                    // an ability item bound to that exact entry.
                    if (entry is TribeLabel)
                    {
                        Tribe source = ((TribeLabel)entry).Tribe;
                        bool exists = false;
                        // Lookups that share a keyword are merged into one menu item, which keeps
                        // the first lookup's Tribe. Cards tied only to a later lookup with
                        // the same keyword will not match it.
                        foreach (object dropDownItem in groupItem.DropDownItems)
                        {
                            if (dropDownItem is SourceFilterItem && ((SourceFilterItem)dropDownItem).Text == source.Keyword)
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            SourceFilterItem sourceItem = new SourceFilterItem();
                            sourceItem.Text = source.Keyword;
                            sourceItem.sourceFilter = source;
                            groupItem.DropDownItems.Add(sourceItem);
                        }
                    }
                    else
                    {
                        // Ability entries are added without any duplicate check, unlike tribe
                        // entries.
                        SourceFilterItem abilityItem = new SourceFilterItem();
                        abilityItem.Text = entry.Label;
                        abilityItem.abilityFilter = entry;
                        groupItem.DropDownItems.Add(abilityItem);
                    }
                }
            }
            return items;
        }

        public int Compare(object x, object y)
        {
            RecordRow rowX = (RecordRow)x;
            RecordRow rowY = (RecordRow)y;
            if (rowX.Card == null || rowY.Card == null)
            {
                return 0;
            }
            Brave[] bravesX = rowX.Card.Braves;
            Brave[] bravesY = rowY.Card.Braves;
            int result;
            // Cards with no records sort first; two such cards compare equal.
            if (bravesX.Length == 0)
            {
                result = bravesY.Length == 0 ? 0 : -1;
            }
            else if (bravesY.Length == 0)
            {
                result = 1;
            }
            else if (bravesX[0].Items.Length != bravesY[0].Items.Length)
            {
                // Only the first record of each card is compared. Ascending, a record with 1 item
                // sorts before one with 3 items, and equal counts fall through to comparing the
                // first items.
                result = bravesX[0].Items.Length.CompareTo(bravesY[0].Items.Length);
            }
            else
            {
                result = bravesX[0].Items[0].CompareTo(bravesY[0].Items[0]);
            }
            if (base.SortDirection == ListSortDirection.Ascending)
            {
                return result;
            }
            return -result;
        }

        protected class SourceFilterItem : FilterMenuItem
        {
            /// <summary>
            /// At most one of these three fields is set on any item. A group header sets none, so
            /// its Matches returns false.
            /// </summary>
            public CardGroup setFilter;

            public ILabeled abilityFilter;

            public Tribe sourceFilter;

            public override string GetCaption()
            {
                if (this.setFilter != null)
                {
                    return this.setFilter.Key + ":すべて";
                }
                if (this.abilityFilter != null)
                {
                    return this.abilityFilter.Label;
                }
                if (this.sourceFilter != null)
                {
                    return "系統：" + this.sourceFilter.Keyword;
                }
                return string.Empty;
            }

            public override bool Matches(DataGridViewCell c)
            {
                // The cast requires the column to use CardListCell; Braves come from the row's
                // card.
                CardListCell cell = (CardListCell)c;
                if (cell.Braves == null)
                {
                    return false;
                }
                // Whenever a filter field is set, the loop returns while handling the first
                // record, so only cell.Braves[0] is examined. With no field set, the loop runs
                // through and the method returns false.
                foreach (Brave record in cell.Braves)
                {
                    if (this.setFilter != null)
                    {
                        // The group item matches when any entry of the group is, by reference, one
                        // of the record's items.
                        return this.setFilter.Items.Exists(delegate(ILabeled item)
                        {
                            return Array.Exists(record.Items, delegate(ILabeled entry)
                            {
                                return item == entry;
                            });
                        });
                    }
                    if (this.abilityFilter != null)
                    {
                        return Array.Exists(record.Items, delegate(ILabeled entry)
                        {
                            return entry == this.abilityFilter;
                        });
                    }
                    if (this.sourceFilter != null)
                    {
                        foreach (ILabeled entry in record.Items)
                        {
                            // Tribe items compare Tribe references, not keywords.
                            if (entry is TribeLabel && ((TribeLabel)entry).Tribe == this.sourceFilter)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Builds one submenu per clause group from CardRepository.SummonConditions, and sorts rows by
    /// each card's SummonCondition keys.
    /// </summary>
    internal class SystemFilterColumn : ColumnFilterMenuBase, IComparer
    {
        public SystemFilterColumn(DataGridViewColumn column) : base(column, false)
        {
        }

        public SystemFilterColumn(DataGridViewColumn column, bool option) : base(column, option)
        {
        }

        protected override List<FilterMenuItem> CreateExtraItems()
        {
            List<FilterMenuItem> items = new List<FilterMenuItem>();
            foreach (ClauseGroup group in CardRepository.SummonConditions.ClauseGroups)
            {
                SystemFilterItem groupItem = new SystemFilterItem();
                groupItem.Text = group.Text;
                items.Add(groupItem);
                SystemFilterItem allItem = new SystemFilterItem();
                allItem.Text = "すべて";
                allItem.expansion = group;
                groupItem.DropDownItems.Add(allItem);
                groupItem.DropDownItems.Add(new ToolStripSeparator());
                foreach (SortKey key in group.Items)
                {
                    SystemFilterItem keyItem = new SystemFilterItem();
                    // Each key item is captioned with its key's Query and bound to that SortKey
                    // instance.
                    keyItem.Text = key.Key.Query;
                    keyItem.sortKey = key;
                    groupItem.DropDownItems.Add(keyItem);
                }
            }
            return items;
        }

        public int Compare(object x, object y)
        {
            RecordRow rowX = (RecordRow)x;
            RecordRow rowY = (RecordRow)y;
            if (rowX.Card == null || rowY.Card == null)
            {
                return 0;
            }
            SummonCondition noteX = rowX.Card.SummonCondition;
            SummonCondition noteY = rowY.Card.SummonCondition;
            int result;
            // Same ordering scheme as the source column, but on SummonCondition keys: cards
            // without a note sort first, and two such cards compare equal.
            if (noteX == null)
            {
                result = noteY == null ? 0 : -1;
            }
            else if (noteY == null)
            {
                result = 1;
            }
            else if (noteX.Keys.Length != noteY.Keys.Length)
            {
                // Ascending, a note with 1 key sorts before a note with 2 keys; equal counts fall
                // through to comparing the first keys.
                result = noteX.Keys.Length.CompareTo(noteY.Keys.Length);
            }
            else
            {
                result = noteX.Keys[0].CompareTo(noteY.Keys[0]);
            }
            if (base.SortDirection == ListSortDirection.Ascending)
            {
                return result;
            }
            return -result;
        }

        protected class SystemFilterItem : FilterMenuItem
        {
            /// <summary>
            /// expansion is set on a group's item that covers the whole group, and sortKey on
            /// single-key items. Headers set neither, so they never match.
            /// </summary>
            public ClauseGroup expansion;

            public SortKey sortKey;

            public override string GetCaption()
            {
                if (this.expansion != null)
                {
                    return this.expansion.Text + ":すべて";
                }
                if (this.sortKey != null)
                {
                    return this.sortKey.Key.Query;
                }
                return string.Empty;
            }

            public override bool Matches(DataGridViewCell c)
            {
                // The cast requires the column to use NoteCell, whose Note comes from the row's
                // card.
                NoteCell cell = (NoteCell)c;
                if (cell.Note == null)
                {
                    return false;
                }
                if (this.expansion != null)
                {
                    // The group item matches when any key in the group is, by reference, among the
                    // note's keys.
                    return this.expansion.Items.Exists(delegate(SortKey key)
                    {
                        return Array.Exists(cell.Note.Keys, delegate(SortKey other)
                        {
                            return key == other;
                        });
                    });
                }
                if (this.sortKey != null)
                {
                    return Array.Exists(cell.Note.Keys, delegate(SortKey key)
                    {
                        return key == this.sortKey;
                    });
                }
                return false;
            }
        }
    }

    /// <summary>
    /// Builds a menu of skills grouped by element, a parallel menu of related cards, and two items
    /// for cards with or without abilities. Matches reads AbilityCell.Skills, except for related
    /// items, which test the row's Card.
    /// </summary>
    internal class RelatedFilterColumn : ColumnFilterMenuBase
    {
        public RelatedFilterColumn(DataGridViewColumn column) : base(column, false)
        {
        }

        public RelatedFilterColumn(DataGridViewColumn column, bool option) : base(column, option)
        {
        }

        protected override List<FilterMenuItem> CreateExtraItems()
        {
            List<FilterMenuItem> items = new List<FilterMenuItem>();
            RelatedFilterItem relatedRoot = new RelatedFilterItem();
            relatedRoot.Text = "関連カード";
            // Every value of the enum is visited. Mixed gets its own fixed caption, and the others
            // use ElementsToText.
            Card.Element[] elements = (Card.Element[])Enum.GetValues(typeof(Card.Element));
            foreach (Card.Element element in elements)
            {
                string label = (element == Card.Element.Mixed) ? "共通" : Card.ElementsToText(new Card.Element[]
                {
                    element
                });
                RelatedFilterItem elementItem = new RelatedFilterItem();
                elementItem.Text = label;
                RelatedFilterItem relatedElementItem = new RelatedFilterItem();
                relatedElementItem.Text = label;
                // Each skill of this element yields two items: a skill item under the element menu
                // and a related item under the related menu.
                List<Skill> skills = CardRepository.GeneralAbilityInfos.Skills;
                foreach (Skill skill in skills.FindAll(delegate(Skill s) { return s.Element == element; }))
                {
                    RelatedFilterItem skillItem = new RelatedFilterItem();
                    // The caption is the Query, with the Value in parentheses when Value is
                    // non-empty; Query "X" with Value "3" gives "X ( 3 )". Value must not be null.
                    skillItem.Text = skill.Entry.Query + ((skill.Entry.Value.Length == 0) ? string.Empty : (" ( " + skill.Entry.Value + " )"));
                    skillItem.skill = skill;
                    elementItem.DropDownItems.Add(skillItem);
                    // Variants of a valued skill are nested under the skill item and match on the
                    // variant Skill.
                    if (skill.HasValues)
                    {
                        foreach (Skill variant in skill.GetVariants())
                        {
                            RelatedFilterItem variantItem = new RelatedFilterItem();
                            variantItem.Text = variant.Label;
                            variantItem.skill = variant;
                            skillItem.DropDownItems.Add(variantItem);
                        }
                    }
                    RelatedFilterItem relatedItem = new RelatedFilterItem();
                    relatedItem.Text = skill.Entry.Query + ((skill.Entry.Value.Length == 0) ? string.Empty : (" ( " + skill.Entry.Value + " )"));
                    relatedItem.skill = skill;
                    // The related item stores the skill's MatchingCards, and Matches tests the
                    // row's card against that array.
                    relatedItem.relatedCards = skill.MatchingCards;
                    relatedElementItem.DropDownItems.Add(relatedItem);
                }
                // Element menus with no skills are left out of both trees.
                if (elementItem.DropDownItems.Count != 0)
                {
                    items.Add(elementItem);
                }
                if (relatedElementItem.DropDownItems.Count != 0)
                {
                    relatedRoot.DropDownItems.Add(relatedElementItem);
                }
            }
            // The related root is appended whether or not it has children.
            items.Add(relatedRoot);
            RelatedFilterItem withAbilities = new RelatedFilterItem();
            withAbilities.Text = "<<能力有>>";
            withAbilities.hasAbilities = true;
            // The final order is the with-abilities item, the without-abilities item, the element
            // menus, and then the related root.
            items.Insert(0, withAbilities);
            RelatedFilterItem withoutAbilities = new RelatedFilterItem();
            withoutAbilities.Text = "<<能力無>>";
            // With hasAbilities false and both skill and relatedCards null, this item reaches the
            // final check in Matches and passes cards with no skills.
            withoutAbilities.hasAbilities = false;
            items.Insert(1, withoutAbilities);
            return items;
        }

        protected class RelatedFilterItem : FilterMenuItem
        {
            public Card[] relatedCards;

            public bool hasAbilities;

            public Skill skill;

            public override string GetCaption()
            {
                if (this.hasAbilities)
                {
                    return "能力有";
                }
                // Related items are checked before plain skill items because they also set
                // skill.
                if (this.relatedCards != null)
                {
                    return this.skill.Entry.Query + ":[関連]";
                }
                if (this.skill != null)
                {
                    return this.skill.Entry.Query;
                }
                return "能力無";
            }

            public override bool Matches(DataGridViewCell c)
            {
                // Assumes a AbilityCell column; Skills must be non-null because Length is read
                // without a check.
                AbilityCell cell = (AbilityCell)c;
                if (this.hasAbilities)
                {
                    return cell.Skills.Length != 0;
                }
                if (this.relatedCards != null)
                {
                    Card card = ((RecordRow)c.OwningRow).Card;
                    // The row's card is matched by reference against the stored related cards.
                    return Array.Exists(this.relatedCards, delegate(Card related)
                    {
                        return related == card;
                    });
                }
                if (this.skill != null)
                {
                    // Skill.IsUsedBy decides whether the cell's skills satisfy this skill or
                    // variant.
                    return this.skill.IsUsedBy(cell.Skills);
                }
                // Element headers and the related root also leave skill and relatedCards null, so
                // they reach this branch too and match only cards with no skills.
                return cell.Skills.Length == 0;
            }
        }
    }
}
