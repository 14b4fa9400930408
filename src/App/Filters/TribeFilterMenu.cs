/*
 * Builds tribe filter menus for a column whose cells are RelatedCardsCell. CreateExtraItems sorts
 * tribes into kana rows by the first character of Reading. Each row yields a top-level item that
 * filters on the cell's own tribes, and an item under 関連カード that filters on whether the row's card
 * is in a tribe's MatchingCards. A 複数系統 item matches cells with two or more tribes. In
 * FilterMenuItem, IsMultiple and Tags choose which test Matches runs and which label GetCaption
 * returns.
 */
using System.Collections.Generic;
using System.Windows.Forms;

#region 関連カード検索フィルタ //

namespace App.Filters
{
    class TribeFilterMenu : ColumnFilterMenuBase
    {
        #region コンストラクタ //

        public TribeFilterMenu(DataGridViewColumn column) : base(column, false)
        {
        }

        public TribeFilterMenu(DataGridViewColumn column, bool rebuild) : base(column, rebuild)
        {
        }

        #endregion
        #region 作成 //

        protected override List<ColumnFilterMenuBase.FilterMenuItem> CreateExtraItems()
        {
            FilterMenuItem relatedRoot;
            string[] kanaRows;
            FilterMenuItem rowItem;

            List<ColumnFilterMenuBase.FilterMenuItem> result = new List<ColumnFilterMenuBase.FilterMenuItem>();

            relatedRoot = new FilterMenuItem { Text = "関連カード" };

            // Each string holds one gojūon row in hiragana and katakana, including voiced and
            // semi-voiced forms. Its first character is the row label. A reading that starts with
            // any other character, such as ん or a small kana, falls in no row.
            kanaRows = new string[]
            {
                "あいうえおアイウエオ",
                "かきくけこがぎぐげごカキクケコガギグゲゴ",
                "さしすせそざじずぜぞサシスセソザジズゼゾ",
                "たちつてとだぢづでどタチツテトダヂヅデド",
                "なにぬねのナニヌネノ",
                "はひふへほばびぶべぼぱぴぷぺぽハヒフヘホバビブベボパピプペポ",
                "まみむめもマミムメモ",
                "やゆよヤユヨ",
                "らりるれろラリルレロ",
                "わワ"
            };

            foreach (string prefix in kanaRows)
            {
                // The label is the row's first character, for example "か" for the か row.
                rowItem = new FilterMenuItem { Text = prefix.Substring(0, 1) };

                // Tribes are placed under a kana row by the first character of Reading. A tribe
                // whose Reading is empty would throw on Substring here.
                foreach (global::Cards.Tribe tribe in global::App.Settings.CardRepository.Tribes.Tribes.FindAll(
                    record => prefix.Contains(record.Reading.Substring(0, 1))))
                {
                    rowItem.DropDownItems.Add(new FilterMenuItem
                    {
                        Text = tribe.Keyword + " ( " + tribe.Reading + " )",
                        Tribe = tribe
                    });
                }
                // Rows with no tribes are left out, so no empty submenus appear.
                if (rowItem.DropDownItems.Count != 0)
                    result.Add(rowItem);

                // A second, separate row item is built for the 関連カード submenu. It lists only tribes
                // that have matching cards, and sets Tags so that Matches tests the row's own
                // card.
                rowItem = new FilterMenuItem { Text = prefix.Substring(0, 1) };

                foreach (global::Cards.Tribe tribe in global::App.Settings.CardRepository.Tribes.Tribes.FindAll(
                    record => prefix.Contains(record.Reading.Substring(0, 1))
                        && record.MatchingCards.Length != 0))
                {
                    rowItem.DropDownItems.Add(new FilterMenuItem
                    {
                        Text = tribe.Keyword + " ( " + tribe.Reading + " )",
                        Tribe = tribe,
                        Tags = tribe.MatchingCards
                    });
                }
                if (rowItem.DropDownItems.Count != 0)
                    relatedRoot.DropDownItems.Add(rowItem);
            }
            // 関連カード is added even when none of its rows has entries.
            result.Add(relatedRoot);

            result.Add(new FilterMenuItem
            {
                Text = "複数系統",
                IsMultiple = true
            });

            return result;
        }

        #endregion
        #region 子クラス //

        protected class FilterMenuItem : ColumnFilterMenuBase.FilterMenuItem
        {
            #region プロパティ //

            /// <summary>
            /// 関連カード一覧 (行のカードが含まれるかで判定)
            /// </summary>
            public global::Cards.Card[] Tags;
            /// <summary>
            /// 複数所属かどうか
            /// </summary>
            public bool IsMultiple;
            /// <summary>
            /// 対象系統
            /// </summary>
            public global::Cards.Tribe Tribe;

            #endregion
            #region オーバーライド メソッド //

            public override string GetCaption()
            {
                // IsMultiple is checked first because that item has no Tribe.
                if (IsMultiple)
                    return "複数";
                if (Tags == null)
                    return Tribe.Keyword;
                return Tribe.Keyword + ":[関連]";
            }

            public override bool Matches(DataGridViewCell cell)
            {
                global::Cells.RelatedCardsCell relatedCell;
                global::Cards.Card rowCard;

                if (Tags == null)
                {
                    // This path assumes the cell is a RelatedCardsCell and tests the tribes it
                    // holds.
                    relatedCell = (global::Cells.RelatedCardsCell)cell;

                    if (IsMultiple && 2 <= relatedCell.Tribes.Length)
                        return true;

                    foreach (var related in relatedCell.Tribes)
                    {
                        // This compares references, so the cell must hold the same Tribe
                        // instances that the repository gives out.
                        if (related == Tribe)
                            return true;
                    }
                    return false;
                }
                // The related path ignores the cell's contents and tests the row's card instead.
                rowCard = ((global::CardBrowser.RecordRow)cell.OwningRow).Card;

                // Matches when the row's card is the same instance as one of the tribe's
                // MatchingCards.
                return System.Array.Exists(Tags, tag => tag == rowCard);
            }

            #endregion
        }

        #endregion
    }
}

#endregion
