using System;

namespace Cards {
    /// <summary>
    /// コスト修飾カテゴリ
    /// </summary>
    class PrefixedCostLabel : ILabeled {
        private string _name;
        private string _label;

        public PrefixedCostLabel(string value) {
            // Name has "コスト" removed for matching, while the untouched input stays in _label for
            // display.
            this._name = value.Replace("コスト", string.Empty);
            this._label = value;
        }

        #region I検索項目 メンバ

        /// <summary>
        /// 項目の名称を取得します
        /// </summary>
        public string Label {
            get { return this._label; }
        }

        public string Name {
            get {
                return this._name;
            }
        }

        public int CompareTo(ILabeled other) {
            PrefixedCostLabel label = other as PrefixedCostLabel;
            if (label == null) {
                return 0;
            }

            // Sorting and matching use the stripped name, so two labels that differ only by "コスト"
            // compare as equal.
            return this._name.CompareTo(label._name);
        }

        public bool EqualsName(string name) {
            return this._name == name.Replace("コスト", string.Empty);
        }
        #endregion
    }
}
