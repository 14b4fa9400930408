/*
 * CardGroup pairs a key with a list of ILabeled items that starts empty and is filled by callers.
 * NamedItem is an ILabeled that wraps one name, returns it as both Label and Name, and orders
 * itself against other NamedItems by that name.
 */
using System.Collections.Generic;

#region カードセットへの参照

namespace Cards
{
    class CardGroup
    {
        #region プロパティ //

        public string Key
        {
            get;
            private set;
        }

        /// <summary>
        /// カードセット情報
        /// </summary>
        public List<ILabeled> Items
        {
            get;
            private set;
        }

        #endregion

        #region コンストラクタ //

        /// <summary>
        /// カードが収録されている系列を管理するクラス
        /// </summary>
        public CardGroup(string key)
        {
            this.Key = key;

            this.Items = new
                List<ILabeled>();
        }

        #endregion
    }

    class NamedItem : ILabeled
    {
        private string name;

        #region プロパティ //

        public string Label
        {
            get
            {
                return this.name;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        #endregion

        #region コンストラクタ //

        public NamedItem(string name)
        {
            this.name = name;
        }

        #endregion

        #region パブリックメソッド //

        /// <summary>
        /// Comparing against a different ILabeled type gives 0, so mixed lists sort those items as
        /// equal.
        /// </summary>
        public int CompareTo(ILabeled another)
        {
            NamedItem other
                = another as NamedItem;

            if (other == null)
                return 0;

            // string.CompareTo compares by the current culture, while EqualsName uses ordinal ==,
            // so the two can disagree on names that differ only in ways the culture ignores.
            return this.name
                .CompareTo(other.name);
        }

        public bool EqualsName(string name)
        {
            // This is an exact ordinal match, and a null name equals only a null argument.
            return this.name == name;
        }

        #endregion
    }
}
#endregion
