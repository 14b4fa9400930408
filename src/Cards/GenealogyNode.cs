/*
 * Builds a tree of titled, dated, numbered nodes from tab-separated lines, each node carrying a
 * Depth. A node parses its four fields in order and stops at the first one that fails, leaving the
 * rest at their defaults. AddChild keeps the deeper of the parent's and the child's data in the
 * parent and keeps Children sorted by ascending Depth.
 */
namespace Cards
{
    using System;
    using System.Collections.Generic;

    internal class GenealogyNode
    {
        private string title;
        private DateTime date;
        private int number;
        private int depth;
        private List<GenealogyNode> children;
        private static Comparison<GenealogyNode> depthComparison;

        public string Title
        {
            get
            {
                return this.title;
            }
            private set
            {
                this.title = value;
            }
        }

        public DateTime Date
        {
            get
            {
                return this.date;
            }
            private set
            {
                this.date = value;
            }
        }

        public int Number
        {
            get
            {
                return this.number;
            }
            private set
            {
                this.number = value;
            }
        }

        public int Depth
        {
            get
            {
                return this.depth;
            }
            private set
            {
                this.depth = value;
            }
        }

        public List<GenealogyNode> Children
        {
            get
            {
                return this.children;
            }
            private set
            {
                this.children = value;
            }
        }

        /// <summary>
        /// Expects title, number, depth and date split by tabs. With fewer than four fields only
        /// Children is set. Example: fields A, x, 2 and a date set Title only, since parsing stops
        /// at the bad number.
        /// </summary>
        public GenealogyNode(string line)
        {
            this.Children = new List<GenealogyNode>();
            string[] fields = line.Split(new[] {'\t'});
            if (fields.Length < 4)
            {
                return;
            }
            this.Title = fields[0];
            int parsedNumber = 0;
            if (!int.TryParse(fields[1], out parsedNumber))
            {
                return;
            }
            this.Number = parsedNumber;
            int parsedDepth = 0;
            if (!int.TryParse(fields[2], out parsedDepth))
            {
                return;
            }
            this.Depth = parsedDepth;
            DateTime parsedDate = new DateTime();
            // DateTime.TryParse follows the current culture, so which date text is accepted
            // depends on the machine's settings.
            if (!DateTime.TryParse(fields[3], out parsedDate))
            {
                return;
            }
            this.Date = parsedDate;
        }

        /// <summary>
        /// Used by AddChild to hold a copy of the parent's data; no line is parsed.
        /// </summary>
        private GenealogyNode()
        {
            this.Children = new List<GenealogyNode>();
        }

        public void AddChild(GenealogyNode child)
        {
            GenealogyNode added;
            // When the child is deeper, this node takes the child's data and its own old data
            // moves into a new child. Example: this node at depth 1 and a child at depth 3 leave
            // this node at depth 3 with a depth-1 child. The copy starts with empty Children, and
            // the passed child's own Children are not carried over.
            if (this.Depth < child.Depth)
            {
                GenealogyNode copy = new GenealogyNode();
                copy.Title = this.Title;
                copy.Date = this.Date;
                copy.Number = this.Number;
                copy.Depth = this.Depth;
                added = copy;
                this.Title = child.Title;
                this.Date = child.Date;
                this.Number = child.Number;
                this.Depth = child.Depth;
            }
            else
            {
                added = child;
            }
            this.Children.Add(added);
            // The comparison delegate is created once and kept in a static field.
            if (depthComparison == null)
            {
                depthComparison = new Comparison<GenealogyNode>(CompareByDepth);
            }
            // Children is resorted on every add. List.Sort is not stable, so children of equal
            // Depth may change order.
            this.Children.Sort(depthComparison);
        }

        private static int CompareByDepth(GenealogyNode x, GenealogyNode y)
        {
            return (x.Depth.CompareTo(y.Depth));
        }
    }
}
