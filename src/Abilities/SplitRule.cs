/*
 * Matches a card's split count. Check reads the number from the first step label the pattern
 * matches and stores it in a SplitMatch through the ref source, so later rules reuse it. It
 * succeeds only on an exact count, and Apply records the count as the label.
 */
using Cards;

namespace Abilities
{
    abstract class SplitRule : Ability
    {
        private int count; //0を指定すると「全て」を示す

        public class SplitMatch : RuleSource
        {
            public int Count { get; set; }
            public SplitMatch( CardText source ) : base( source ) { }
        }

        public SplitRule() { }
        private SplitRule( int count )
        {
            this.count = count;
        }

        public override bool Check( ref RuleSource source )
        {
            if ( !( source is SplitMatch ) )
            {
                var match = new SplitMatch( source.Source );
                match.Count = ReadCount( source.Source );
                source = match;
            }
            SplitMatch current = source as SplitMatch;
            return current.Count == this.count;
        }

        public override void Apply( string name , RuleSource source )
        {
            // Uses the count Check already parsed into the source, or reads the text itself.
            SplitMatch match = source as SplitMatch;
            this.count = ( match != null ) ? match.Count : ReadCount( source.Source );
            this.SetName( name , this.Parent.Entry.Tag );
            this.Label = this.count.ToString();
        }
        private int ReadCount( CardText text )
        {
            foreach ( var line in text.StepLabels )
            {
                var match = pattern.Match( line );
                int value;
                // A match whose count group isn't an integer is skipped; if no line yields one,
                // the result is 0, the value the field comment reserves for all.
                if ( match.Success && int.TryParse( match.Groups[ "count" ].Value , out value ) )
                    return value;
            }
            return 0;
        }

        public override bool MatchesEffects( Skill[] effects )
        {
            foreach ( var effect in effects )
            {
                SplitRule rule = effect as SplitRule;

                if ( rule != null && this.Parent == effect.Parent )
                {
                    // A count of 0 on this rule matches any SplitRule sibling under the same
                    // Parent; otherwise the counts must be equal, e.g. 2 matches 2 but not 3.
                    if ( this.count == rule.count || this.count == 0 )
                        return true;
                }
            }
            return false;
        }
    }
}
