/*
 * Pairs a code with a category label and derives a Number from the first run of digits in the
 * code.
 */
namespace Cards
{
    using System.Text.RegularExpressions;

    internal class NumberedName
    {
        private string code;
        private string category;
        private int number;

        public string Code
        {
            get
            {
                return this.code;
            }
            private set
            {
                this.code = value;
            }
        }

        public string Category
        {
            get
            {
                return this.category;
            }
            private set
            {
                this.category = value;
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

        public NumberedName(string code, string category)
        {
            this.Code = code;
            this.Category = category;
            // Example: BS12 gives 12, SD03A gives 3, and a code with no digits gives 0. A digit
            // run too long for int makes int.Parse throw.
            Regex regex = new Regex("[\\d]+");
            Match match = regex.Match(this.Code);
            if (match.Success)
            {
                this.Number = int.Parse(match.Value);
                return;
            }
            this.Number = 0;
        }
    }
}
