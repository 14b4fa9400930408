/*
 * Reads a card's color requirements from its text into ColorItem values so the shared RuleBase
 * flow can compare, label and vary them. ToEffect matches the regex held in pattern against the
 * step labels and, when ColorPattern is set, that regex against the body texts. It merges the
 * color names without duplicates and turns each name into an element from its first character.
 * Variants cover every element, not only those seen on sibling rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cards;

namespace Abilities
{
    //色設定判定クラス
    abstract class ColorRule : RuleBase<ColorRule.ColorItem>
    {
        /// <summary>
        /// Built once from Card.AllElements and returned by CollectItems, so every ColorRule offers
        /// one variant per element.
        /// </summary>
        private static ColorItem[] allColors = Card.AllElements().Select<Card.Element , ColorItem>( value => new ColorItem( value ) ).ToArray<ColorItem>();
        protected Regex ColorPattern;

        protected ColorRule()
        {
        }

        protected override ColorItem[] ToEffect( CardText cardData )
        {
            var colors = this.MatchColors( pattern , cardData.StepLabels );
            if ( ColorPattern != null )
                foreach ( var value in this.MatchColors( ColorPattern , cardData.Texts ) )
                    if ( colors.Exists( ( existing ) => existing == value ) == false )
                        colors.Add( value );

            // Only the first character of each name selects the element: a captured "赤/青" yields
            // the names 赤 and 青, then two ColorItem values.
            return 
                colors
                .ConvertAll<ColorItem>( ( name ) => new ColorItem( Card.ElementFromChar( name[ 0 ] ) ) )
                .ToArray();
        }
        private List<string> MatchColors( Regex regex , string[] texts )
        {
            var colors = new List<string>();
            foreach ( var text in texts )
            {
                var match = regex.Match( text );
                if ( match.Success )
                {
                    var colorText = match.Groups["color"].Value;
                    // Each of the three wildcard spellings expands to the full eight-name list
                    // before splitting, so such a text yields all eight names.
                    colorText = colorText.Replace( "∞" , "赤/紫/緑/白/黄/青/極/神" );
                    colorText = colorText.Replace( "可変" , "赤/紫/緑/白/黄/青/極/神" );
                    colorText = colorText.Replace( "全色" , "赤/紫/緑/白/黄/青/極/神" );
                    foreach ( var value in colorText.Split( '/' ) )
                    {
                        if ( colors.Exists( ( existing ) => existing == value ) == false )
                            colors.Add( value );
                    }
                }
            }
            return colors;
        }
        protected override ColorItem[] CollectItems()
        {
            return ColorRule.allColors;
        }

        public class ColorItem : OrderedItem
        {
            public readonly Card.Element Kind;
            /// <summary>
            /// Rank 1 only orders ColorItem against other OrderedItem classes; between two
            /// ColorItem values, CompareKind decides.
            /// </summary>
            public ColorItem( Card.Element value ) : base( 1 ) { Kind = value; }
            public override string Format //コンストラクタで指定したデッキレシピ文字列表現
            {
                get {
                    return Card.ElementsToText( Kind );
                }
            }
            public override int CompareKind( OrderedItem other )
            {
                return this.Kind.CompareTo( ( (ColorItem)other ).Kind );
            }
        }
    }
}
