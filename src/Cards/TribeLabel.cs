using System;
using App.Settings;

namespace Cards {
    class TribeLabel : ILabeled {
        public TribeLabel(string value) {
            // An exact keyword match is tried first; the substring match below runs only when
            // there is none, so a short keyword cannot take the place of an exact one.
            this.Tribe = CardRepository.Tribes.Tribes.Find(record => record.Keyword == value);
            if (this.Tribe == null) {
                // The first record whose keyword appears anywhere in the value wins. Tribe stays
                // null when nothing matches.
                this.Tribe = CardRepository.Tribes.Tribes.Find(record => value.Contains(record.Keyword));
            }

            this.Label = value;
        }

        /// <summary>
        /// 対応する固有項目を取得します
        /// </summary>
        public Tribe Tribe { get; private set; }

        #region I検索項目 メンバ

        public string Label { get; private set; }

        public string Name {
            get {
                return this.Label;
            }
        }

        public int CompareTo(ILabeled other) {
            TribeLabel lookup = other as TribeLabel;
            if (lookup == null) {
                return 0;
            }

            // Only another TribeLabel is ordered. Against any other label type this returns 0.
            return this.Label.CompareTo(lookup.Label);
        }

        public bool EqualsName(string name) {
            return this.Label == name;
        }
        #endregion
    }
}
