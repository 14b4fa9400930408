/*
 * Wraps the CardText a rule is checked against; rules subclass it to carry values parsed from that
 * text.
 */
using Cards;

namespace Abilities
{
    class RuleSource
    {
        private CardText source;

        public CardText Source
        {
            get { return source; }
            private set { source = value; }
        }

        public RuleSource( CardText source )
        {
            this.Source = source;
        }
    }
}
