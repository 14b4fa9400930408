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
        private static ColorItem[] allColors = Card.AllElements().Select<Card.Element , ColorItem>( value => new ColorItem( value ) ).ToArray<ColorItem>();
        protected Regex ColorPattern;

        protected ColorRule()
        {
        }

        protected override ColorItem[] ToEffect( CardText cardData )
        {
            var ml = new List<string>();
            // Colours come from step labels through pattern, and also from Texts when ColorPattern
            // is set, with duplicates dropped.
            ml = this.MatchColors( pattern , cardData.StepLabels );
            if ( ColorPattern != null )
                foreach ( var value in this.MatchColors( ColorPattern , cardData.Texts ) )
                    if ( ml.Exists( ( Ch ) => Ch == value ) == false )
                        ml.Add( value );

            return 
                ml
                .ConvertAll<ColorItem>( ( name ) => new ColorItem( Card.ElementFromChar( name[ 0 ] ) ) )
                .ToArray();
        }
        private List<string> MatchColors( Regex rx , string[] rt )
        {
            var ml = new List<string>();
            foreach ( var element in rt )
            {
                var sf = rx.Match( element );
                if ( sf.Success )
                {
                    var mk = sf.Groups["color"].Value;
                    // The wildcard words "∞", "可変" and "全色" each expand to the full list of eight
                    // colours before splitting.
                    mk = mk.Replace( "∞" , "赤/紫/緑/白/黄/青/極/神" );
                    mk = mk.Replace( "可変" , "赤/紫/緑/白/黄/青/極/神" );
                    mk = mk.Replace( "全色" , "赤/紫/緑/白/黄/青/極/神" );
                    foreach ( var value in mk.Split( '/' ) )
                    {
                        if ( ml.Exists( ( Ch ) => Ch == value ) == false )
                            ml.Add( value );
                    }
                }
            }
            return ml;
        }
        /// <summary>
        /// Always offers every element, whatever the category's rules hold.
        /// </summary>
        protected override ColorItem[] CollectItems()
        {
            return ColorRule.allColors;
        }

        public class ColorItem : OrderedItem
        {
            public readonly Card.Element Kind;
            /// <summary>
            /// Every colour has rank 1, so two colours are ordered by Kind.
            /// </summary>
            public ColorItem( Card.Element value ) : base( 1 ) { Kind = value; }
            public override string Format //コンストラクタで指定したデッキレシピ文字列表現
            {
                get {
                    var getColorArr = new Card.Element[ 1 ] {
                            Kind };
                    return Card.ElementsToText( getColorArr );
                }
            }
            public override int CompareKind( OrderedItem other )
            {
                return this.Kind.CompareTo( ( (ColorItem)other ).Kind );
            }
        }
    }
}
