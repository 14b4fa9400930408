/*
 * Gives rules whose effect is a set of ordered items a common flow. Check parses a card's text
 * into a private RuleResult once and stores it back through the ref source. Apply copies those
 * values into Items and builds the label, and GetVariants makes one single-item skill per
 * candidate item. OrderedItem supplies the ordering and equality used throughout: items of
 * different classes sort by Rank and never compare equal.
 */
using System;
using System.Collections.Generic;
using Cards;

namespace Abilities
{
    abstract partial class OrderedItem : IComparable< OrderedItem >
    {
        public int Rank { get; private set; }
        public OrderedItem( int rank ) { this.Rank = rank; }
        public abstract int CompareKind( OrderedItem other );
        public abstract string Format { get; }
        /// <summary>
        /// Different runtime types order by Rank alone; the same type defers to CompareKind, which
        /// can then cast other to its own class.
        /// </summary>
        public int CompareTo( OrderedItem other )
        {
            if ( GetType() != other.GetType() )
                return this.Rank.CompareTo( other.Rank );
            return CompareKind( other );
        }
        public override bool Equals( object obj )
        {
            if ( GetType() != obj.GetType() )
                return false;
            return this.CompareKind( obj as OrderedItem ) == 0;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    abstract class RuleBase<T> : Ability where T : OrderedItem
    {
        private T[] items;
        protected abstract T[] ToEffect( CardText cardData );
        /// <summary>
        /// Makes a skill of the same class and category that holds only the given value.
        /// </summary>
        protected Skill ToEffect( T value )
        {
            // Resolve gives a fresh instance of the concrete class; Apply receives a RuleResult
            // with a null CardText, so it takes the Values branch and never parses text.
            RuleBase<T> skill = (RuleBase<T>)this.Resolve();
            skill.Parent = this.Parent;
            skill.Apply( this.Entry.Query , new RuleResult( null ) { Values = new T[] { value } } );
            return skill;
        }
        public T[] Items { get { return items; } protected set { items = value; } }

        public RuleBase()
        {
        }

        public override bool Check( ref RuleSource source )
        {
            // A source already converted by any RuleBase with the same T is reused as is, so later
            // rules see the values the first one parsed.
            if ( !( source is RuleResult ) )
            {
                var result = new RuleResult( source.Source );
                result.Values = this.ToEffect( source.Source );
                source = result;
            }
            RuleResult current = (RuleResult)source;

            // The two tests together demand set equality: with Items {A, B} and values {A}, B is
            // missing and Check fails; values {A, B, C} fail the second test.
            if ( Array.Exists< T >( Items , item => !Array.Exists< T >( current.Values , value => item.Equals( value ) ) ) ) return false;
            if ( Array.Exists< T >( current.Values , IsNotInItems ) ) return false;

            return true;
        }

        public override void Apply( string name , RuleSource source )
        {
            // Uses the values Check already parsed into the source, or parses the text itself.
            RuleResult result = source as RuleResult;
            this.Items = ( result != null ) ? result.Values : this.ToEffect( source.Source );
            this.SetName( name , this.Parent.Entry.Tag );
            // Formats join in Items order, e.g. "A" and "B" give "A/B".
            this.Label = string.Join( "/" , Array.ConvertAll< T , string >( this.Items , item => item.Format ) );
        }

        public override bool MatchesEffects( Skill[] effects )
        {
            foreach ( Skill effect in effects )
            {
                RuleBase<T> other = effect as RuleBase<T>;
                if ( other != null && other.Parent == this.Parent )
                {
                    // Any single item shared with a sibling under the same Parent counts as a
                    // match; the sets need not be equal.
                    if ( Array.Exists< T >( Items , item => Array.Exists< T >( other.Items , value => item.Equals( value ) ) ) == true )
                        return true;
                }
            }
            return false;
        }

        protected virtual T[] CollectItems()
        {
            List<T> collected = new List<T>();
            // The foreach casts each sub-ability, so every entry of Parent.SubAbilities must be a
            // RuleBase<T>.
            foreach ( RuleBase<T> rule in this.Parent.SubAbilities )
            {
                foreach ( T item in rule.Items )
                    if ( !collected.Exists( existing => existing.Equals( item ) ) )
                        collected.Add( item );
            }
            collected.Sort( ( a , b ) => a.CompareTo( b ) );

            return collected.ToArray();
        }
        public override Skill[] GetVariants()
        {
            return Array.ConvertAll< T , Skill >( this.CollectItems() , this.ToEffect );
        }
        private bool IsNotInItems( T value )
        {
            return !Array.Exists< T >( Items , ( item ) => value.Equals( item ) );
        }
        private class RuleResult : RuleSource
        {
            public T[] Values { get; set; }
            public RuleResult( CardText source ) : base( source ) { }
        }
    }
}
