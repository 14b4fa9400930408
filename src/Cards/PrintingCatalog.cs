/*
 * Reads the tab-separated printing file and builds the product list, linking each row's card to
 * its product through CardProduct.AddPrinting. Rows that share a pack name, variant and series
 * path fold into one product. Each distinct first series segment gets a set number in order of
 * first appearance. After all rows are read, each card's Copies are sorted newest first, the
 * products are sorted for display, and SetOrder lists the set numbers for views to walk. Rows
 * attach only to cards already present in CardRepository.Cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using App.Settings;

namespace Cards
{
    class PrintingCatalog : CardDataFile, ICatalog
    {
        private List<CardProduct> _Products;
        private int[] _SetOrder;

        public List<CardProduct> Products
        {
            get { return _Products; }
            private set { _Products = value; }
        }

        public int[] SetOrder
        {
            get { return _SetOrder; }
            private set { _SetOrder = value; }
        }

 
        /// <summary>
        /// Title is the display name of this master file.
        /// </summary>
        public PrintingCatalog() : base(MasterFileKind.Variant10)
        {
            base.Title = "収録情報";
        }

        /// <summary>
        /// パック収録情報をロードする。
        /// </summary>
        /// <returns>読み込み失敗ならfalse</returns>
        public bool Load()
        {
            string[] lines = LoadIfCurrent();
            if (lines == null)
            {
                // When LoadIfCurrent gives null, Products and SetOrder keep whatever they held
                // before.
                return false;
            }

            this.Products = new List<CardProduct>();

            var seriesNumbers = new Dictionary<string, int>();

            // Rows 0 and 1 are headers. Rows with fewer than 7 fields are skipped; a row without
            // field 7 has an empty block icon.
            for (int row = 2; row < lines.Length; row++)
            {
                string[] fields = lines[row].Split('\t');
                if (fields.Length < 7) { continue; }

                string       code                                = fields[0];
                string       packName, variant, seriesPath;
                packName = fields[1];
                variant = fields[2];
                // Field 3 sets the random and distribution flags, and any other value leaves both
                // false.
                bool random                     = fields[3] == "ランダム";
                bool distribution                     = fields[3] == "配布";
                seriesPath = fields[5];
                int parsedCount;
                int? count;
                // A non-numeric count, such as an empty field, becomes null rather than 0.
                count=int.TryParse(fields[4],out parsedCount) ? (int?)parsedCount :null;

                DateTime? date = null;
                if (6 < fields.Length)
                {
                    DateTime parsedDate;
                    date            = DateTime.TryParse(fields[6], out parsedDate) ? (DateTime?)parsedDate : null;
                }

                // Rarity entries are looked up or created in CardRepository.BlockIconInfos, so
                // rows with the same text share one NameEntry.
                NameEntry rarity         = CardRepository.BlockIconInfos.GetOrAdd(7 < fields.Length ? fields[7] : "");

                // パックを検索し、収録リストを更新する。
                CardProduct pack = this.Products.Find(x => x.ProductName == packName && x.Variant == variant && x.SeriesPath == seriesPath);
                // Only the first row of a pack creates it, so that row's random flag, distribution
                // flag and date apply to every later row of the same pack.
                if (pack == null)
                {
                    int setNumber;
                    string[] seriesParts= seriesPath.Split('/');
                    if (!seriesNumbers.TryGetValue(seriesParts[0], out setNumber))
                    {
                        {
                            // Numbers run 1, 2, 3 in order of first appearance. Paths "X/a", "Y/a"
                            // and "X/b" give X=1 and Y=2, and the third row reuses 1.
                            setNumber = seriesNumbers.Count + 1;
                        }
                        seriesNumbers[seriesParts[0]] = setNumber;
                    }

                    // パック情報を追加
                    pack = new CardProduct(packName, variant, random, distribution, seriesPath, seriesNumbers[seriesParts[0]], date);
                    Products.Add(pack);
                }
                pack.AddPrinting(code,count,rarity);
            }

            foreach (Card card in CardRepository.Cards.Items)
            {
                // Sorts newest release first. An undated product counts as DateTime.MaxValue, so
                // it sorts ahead of all dated ones.
                card.Copies.Sort(delegate(CardProduct.CardPrinting a, CardProduct.CardPrinting b)
                {
                    DateTime A = a.Product.ReleaseDate == null ? DateTime.MaxValue : a.Product.ReleaseDate.Value;
                    DateTime B = b.Product.ReleaseDate == null ? DateTime.MaxValue : b.Product.ReleaseDate.Value;
                    return B.CompareTo(A);
                });
                // Runs after the sort, once the card's Copies list is complete.
                card.UpdateOwnedFlags();
            }

            // Products are ordered by set number, then release date with undated first, then
            // product name, then variant.
            this.Products.Sort(delegate(CardProduct a, CardProduct b)
            {
                if (a.SetNumber != b.SetNumber)
                { return a.SetNumber.CompareTo(b.SetNumber); }
                DateTime A = a.ReleaseDate == null ? DateTime.MinValue : a.ReleaseDate.Value;
                DateTime B = b.ReleaseDate == null ? DateTime.MinValue : b.ReleaseDate.Value;
                if (A != B) { return A.CompareTo(B); }
                if (a.ProductName != b.ProductName) return a.ProductName.CompareTo(b.ProductName);
                return a.Variant.CompareTo(b.Variant);
            });

            this.SetOrder = new int[seriesNumbers.Count];
            seriesNumbers.Values.CopyTo(SetOrder, 0);
            // Because set numbers are handed out as 1 to N, the sorted array is simply 1..N, and
            // CardExtraStatus walks it to group printings by set.
            Array.Sort<int>(this.SetOrder, delegate(int a, int b) { return a.CompareTo(b); });

            return true;
        }

    }
}
