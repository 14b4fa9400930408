/*
 * Loads rarity definitions from a master data file into RarityEntry objects and answers lookups by
 * name, grouping by Order and listing all entries. Load must succeed before the other methods,
 * since they read Rarities and the unknown and default entries it sets.
 */
namespace Cards
{
    using System;
    using System.Collections.Generic;

    internal class RarityTable : CardDataFile, ICatalog
    {
        /// <summary>
        /// Fallback entry with an empty Name and rank 99, appended by Load after the parsed rows.
        /// </summary>
        private RarityEntry unknownRarity;
        /// <summary>
        /// The entry named C, or null if the file has none. It is given an empty ShortName.
        /// </summary>
        public RarityEntry DefaultRarity;
        private List<RarityEntry> rarities;

        public List<RarityEntry> Rarities
        {
            get
            {
                return this.rarities;
            }
            private set
            {
                this.rarities = value;
            }
        }

        public RarityTable() : base(global::App.Settings.MasterFileKind.Variant5)
        {
            this.Title = "レアリティ";
        }

        public bool Load()
        {
            // A null result from LoadIfCurrent makes Load return false and keeps any earlier
            // Rarities unchanged.
            string[] items = this.LoadIfCurrent();
            if (items == null)
            {
                return (false);
            }
            this.Rarities = new List<RarityEntry>();
            // Parsing starts at the third line; the first two lines are not read as entries.
            for (int i = 2; i < items.Length; i++)
            {
                RarityEntry entry = new RarityEntry(items[i]);
                // Lines that failed to parse leave Name null, and they are dropped like those with
                // an empty name.
                if (!string.IsNullOrEmpty(entry.Name))
                {
                    this.Rarities.Add(entry);
                }
            }
            this.unknownRarity = new RarityEntry("", "不明", 0, "", 99);
            this.Rarities.Add(this.unknownRarity);
            this.DefaultRarity = this.Rarities.Find(delegate(RarityEntry candidate) {
                return candidate.Name == "C";
            });
            this.Rarities.ForEach(delegate(RarityEntry candidate) {
                // Example: C gets an empty ShortName and R keeps R. The unknown entry's ShortName
                // is its own empty Name.
                candidate.ShortName = (candidate != this.DefaultRarity) ? candidate.Name : string.Empty;
            });
            return (true);
        }

        /// <summary>
        /// Returns one list per distinct Order, each kept in Rarities order. The groups come in
        /// Dictionary.Values order, which the type does not define as sorted.
        /// </summary>
        public List<RarityEntry>[] GroupByOrder()
        {
            Dictionary<int, List<RarityEntry>> dictionary = new Dictionary<int, List<RarityEntry>>();
            foreach (RarityEntry entry in this.Rarities)
            {
                List<RarityEntry> list = new List<RarityEntry>();
                if (dictionary.TryGetValue(entry.Order, out list))
                {
                    list.Add(entry);
                }
                else
                {
                    list = new List<RarityEntry>();
                    list.Add(entry);
                    dictionary[entry.Order] = list;
                }
            }
            List<RarityEntry>[] groups = new List<RarityEntry>[dictionary.Count];
            dictionary.Values.CopyTo(groups, 0);
            return (groups);
        }

        public RarityEntry FindByName(string name)
        {
            RarityEntry entry = this.Rarities.Find(delegate(RarityEntry candidate) {
                return candidate.Name == name;
            });
            if (entry == null)
            {
                return (this.unknownRarity);
            }
            // The unknown entry has an empty Name, so an empty name is always found and then maps
            // to DefaultRarity. An unmatched name such as X returns the unknown entry.
            if (name == string.Empty)
            {
                return (this.DefaultRarity);
            }
            return (entry);
        }

        public RarityEntry[] GetAll()
        {
            return (this.Rarities.ToArray());
        }
    }
}
