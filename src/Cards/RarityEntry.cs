/*
 * Describes one rarity, built either from explicit values or from a tab-separated line. A static
 * counter shared by all instances numbers the entries in creation order.
 */
namespace Cards
{
    using System;

    internal class RarityEntry
    {
        /// <summary>
        /// Shared across all instances and never reset, so Index keeps rising across repeated table
        /// loads.
        /// </summary>
        private static int nextIndex;
        private int index;
        private string name;
        private string shortName;
        private string label;
        private int order;
        private string note;
        private int rank;

        public int Index
        {
            get
            {
                return this.index;
            }
            private set
            {
                this.index = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            private set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The only property that can be set from outside. RarityTable.Load fills it, leaving it
        /// empty for the default rarity.
        /// </summary>
        public string ShortName
        {
            get
            {
                return this.shortName;
            }
            set
            {
                this.shortName = value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }
            private set
            {
                this.label = value;
            }
        }

        public int Order
        {
            get
            {
                return this.order;
            }
            private set
            {
                this.order = value;
            }
        }

        public string Note
        {
            get
            {
                return this.note;
            }
            private set
            {
                this.note = value;
            }
        }

        public int Rank
        {
            get
            {
                return this.rank;
            }
            private set
            {
                this.rank = value;
            }
        }

        public RarityEntry(string name, string label, int order, string note, int rank)
        {
            this.Name = name;
            this.Label = label;
            this.Order = order;
            this.Note = note;
            this.Rank = rank;
            this.Index = nextIndex;
            nextIndex++;
        }

        /// <summary>
        /// Fields are name, label, order, note and rank. Name and Index are assigned only after
        /// every field parses, so a short or bad line leaves Name null and takes no Index. Example:
        /// a non-numeric order leaves Label set but Name null.
        /// </summary>
        public RarityEntry(string line)
        {
            string[] fields = line.Split(new[] {'\t'});
            if (fields.Length < 5)
            {
                return;
            }
            this.Label = fields[1];
            int parsedOrder = 0;
            if (!int.TryParse(fields[2], out parsedOrder))
            {
                return;
            }
            this.Order = parsedOrder;
            this.Note = fields[3];
            int parsedRank = 0;
            if (!int.TryParse(fields[4], out parsedRank))
            {
                return;
            }
            this.Rank = parsedRank;
            this.Name = fields[0];
            this.Index = nextIndex;
            nextIndex++;
        }

        /// <summary>
        /// ShortName stays null until something assigns it, so the short form can be null for
        /// entries that have not been through RarityTable.Load.
        /// </summary>
        public string GetDisplayName(bool useShortName)
        {
            if (useShortName)
            {
                return this.ShortName;
            }
            return this.Name;
        }
    }
}
