/*
 * Wraps a cost category string. The constructor strips the cost word so Name holds only the
 * remainder, Label puts the word back in front, and both ordering and matching use the stripped
 * form.
 */
using System;

namespace Cards {
    /// <summary>
    /// コストカテゴリ
    /// </summary>
    class CostLabel : ILabeled {
        private string _name;

        public CostLabel(string value) {
            _name = value.Replace("コスト", string.Empty);
        }

        #region I検索項目 メンバ

        /// <summary>
        /// 項目の名称を取得します
        /// </summary>
        public string Label {
            get { return "コスト" + this._name; }
        }

        /// <summary>
        /// 項目に対応する値(検索用)を取得します。
        /// </summary>
        public string Name {
            get { return this._name; }
        }

        /// <summary>
        /// 指定された検索項目との比較
        /// </summary>
        public int CompareTo(ILabeled other) {
            CostLabel label = other as CostLabel;
            if (label == null) {
                return 0;
            }

            // Ordering is a plain string comparison, not numeric, so "10" sorts before "2".
            return this._name.CompareTo(label._name);
        }

        public bool EqualsName(string name) {
            // The argument is stripped too, so both "コスト3" and "3" match a label built from
            // "コスト3".
            return (this._name == name.Replace("コスト", string.Empty));
        }
        #endregion
    }
}
