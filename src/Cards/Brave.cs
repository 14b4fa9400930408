/*
 * Parses one tab-separated line into a record: name, integer index, slash-separated item names,
 * their group keys and a note. Groups and items are looked up in a list shared across records and
 * created on first sight, so equal keys and names end up as the same objects. Path turns the
 * record back into text, and Groups joins the distinct paths of several records.
 */
using System;
using System.Collections.Generic;

namespace Cards
{
    class Brave
    {
        public readonly int Index;

        private string name;

        public string Name {
            get { return name; }
            private set { name = value; }
        }

        private ILabeled[] items;

        public ILabeled[] Items {
            get { return items; }
            private set { items = value; }
        }

        private CardGroup[] cardGroups;
        public CardGroup[] CardGroups {
            get { return cardGroups; }
            private set { cardGroups = value; }
        }

        private string note;
        public string Note {
            get { return note; }
            private set { note = value; }
        }

        public string Path
        {
            get
            {
                CardGroup previous = null;
                string path = string.Empty;

                // Within a run of consecutive items in the same group, only the first uses Label
                // and the rest use Name: groups X, X, Y with items a, b, c give
                // a.Label/b.Name/c.Label.
                for ( int i = 0; i < CardGroups.Length; i++ )
                {
                    if ( i != 0 ) path += "/";

                    if ( previous == null || previous != CardGroups[ i ] )
                    {
                        path += Items[ i ].Label;
                        previous = CardGroups[ i ];
                    }
                    else
                    {
                        path += Items[ i ].Name;
                    }
                }
                return path;
            }
        }

        public static string Groups ( Brave[] records )
        {
            List<string> paths;

            // No records gives null, one gives its path, and more give their distinct paths in
            // first-seen order, separated by spaces.
            switch ( records.Length )
            {
                case 0: return null;
                case 1: return records[ 0 ].Path;
                default:
                    paths = new List<string>();
                    foreach ( var record in records )
                    {
                        string path = record.Path;
                        if ( paths.Exists( existing => existing == path ) == false )
                            paths.Add( path );
                    }

                    return string.Join( " " , paths.ToArray() );
            }
        }

        public Brave( string line , List<CardGroup> groups )
        {
            var columns = line.Split( '\t' );
            // On a short line or a non-integer index the constructor stops early, leaving Index 0
            // and Name, Note, Items and CardGroups null.
            if ( columns.Length < 5 ) return;
            if ( false == int.TryParse( columns[ 1 ] , out Index ) ) return;

            Name = columns[ 0 ];
            Note = columns[ 4 ];

            string[] firstParts;
            string[] secondParts;

            // A full-width ampersand in the key column keeps both columns whole, giving one item
            // in one group.
            if ( columns[ 3 ].Contains( "＆" ) )
            {
                firstParts = new[] { columns[ 2 ] };
                secondParts = new[] { columns[ 3 ] };
            }
            else
            {
                firstParts = columns[ 2 ].Split( '/' );
                secondParts = columns[ 3 ].Split( '/' );

                // On a count mismatch every item takes the first key, e.g. names A/B/C with keys
                // X/Y become X, X, X; this keeps both arrays the same length for the loop below.
                if ( firstParts.Length != secondParts.Length )
                {
                    var collected = new List<string>();
                    Array.ForEach( firstParts , part => collected.Add( secondParts[ 0 ] ) );
                    secondParts = collected.ToArray();
                }
            }

            Items = new ILabeled[ firstParts.Length ];
            CardGroups = new CardGroup[ secondParts.Length ];

            for ( int i = 0 ; i < secondParts.Length ; ++i )
            {
                CardGroup group = groups.Find( g => g.Key == secondParts[ i ] );

                if ( group == null )
                {
                    group = new CardGroup( secondParts[ i ] );

                    groups.Add( group );
                }

                CardGroups[ i ] = group;
                ILabeled item =
                    group.Items.Find( x => x.EqualsName( firstParts[ i ] ) );

                if ( item == null )
                {
                    // The group key picks the label class for a new item, which is added to the
                    // group so later records reuse it.
                    if ( group.Key == "系統" )
                        item = new TribeLabel( firstParts[ i ] );
                    else if ( group.Key == "コスト" )
                        item = new CostLabel( firstParts[ i ] );
                    else
                        item = new NamedItem( firstParts[ i ] );

                    group.Items.Add( item );
                }
                Items[ i ] = item;
            }
        }
    }
}
