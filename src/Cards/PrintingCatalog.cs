using System;
using System.Collections.Generic;
using System.Linq;

using App.Settings;

namespace Cards
{
    class PrintingCatalog : CardDataFile, ICatalog
    {
        private List<CardProduct> _List;
        private int[] _SetOrder;

        public List<CardProduct> Products
        {
            get { return _List; }
            private set { _List = value; }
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
            string[] result = LoadIfCurrent();
            if (result == null)
            {
                return false;
            }

            this.Products = new List<CardProduct>();

            var Index = new Dictionary<string, int>();

            // Rows 0 and 1 are headers. Rows with fewer than 7 fields are skipped; a row without
            // field 7 has an empty block icon.
            for (int m = 2; m < result.Length; m++)
            {
                string[] dataParts = result[m].Split('\t');
                if (dataParts.Length < 7) { continue; }

                string       pid                                = dataParts[0];
                string       packName, rei, table;
                packName = dataParts[1];
                rei = dataParts[2];
                // Field 3 marks either random inclusion or distribution; any other value means
                // neither.
                bool random                     = dataParts[3] == "ランダム";
                bool promos                     = dataParts[3] == "配布";
                table = dataParts[5];
                int hoge;
                int? load;
                // A non-numeric count becomes null.
                load=int.TryParse(dataParts[4],out hoge) ? (int?)hoge :null;

                DateTime? date = null;
                if (6 < dataParts.Length)
                {
                    DateTime buf;
                    date            = DateTime.TryParse(dataParts[6], out buf) ? (DateTime?)buf : null;
                }

                NameEntry source         = CardRepository.BlockIconInfos.GetOrAdd(7 < dataParts.Length ? dataParts[7] : "");

                // パックを検索し、収録リストを更新する。
                CardProduct pack = this.Products.Find(x => x.ProductName == packName && x.Variant == rei && x.SeriesPath == table);
                if (pack == null)
                {
                    int packKind;
                    string[] pack_tab= table.Split('/');
                    if (!Index.TryGetValue(pack_tab[0], out packKind))
                    {
                        {
                            // Series numbers are handed out from 1 in order of first appearance.
                            // For example, "X/a", "Y", "X/b" give X=1 and Y=2.
                            packKind = Index.Count + 1;
                        }
                        Index[pack_tab[0]] = packKind;
                    }

                    // パック情報を追加
                    pack = new CardProduct(packName, rei, random, promos, table, Index[pack_tab[0]], date);
                    Products.Add(pack);
                }
                pack.AddPrinting(pid,load,source);
            }

            foreach (Card card in CardRepository.Cards.Items)
            {
                card.Copies.Sort(delegate(CardProduct.CardPrinting a, CardProduct.CardPrinting b)
                {
                    DateTime A = a.Product.ReleaseDate == null ? DateTime.MaxValue : a.Product.ReleaseDate.Value;
                    DateTime B = b.Product.ReleaseDate == null ? DateTime.MaxValue : b.Product.ReleaseDate.Value;
                    // This sorts a card's printings newest first, with undated ones placed ahead
                    // of all dated ones because they are treated as MaxValue.
                    return B.CompareTo(A);
                });
                // Owned flags are refreshed only after every row has added its copies.
                card.UpdateOwnedFlags();
            }

            // Products are ordered by series number, then date with undated first, then name, then
            // variant.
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

            // SetOrder holds the series numbers in ascending order, which is the same as their
            // order of first appearance.
            this.SetOrder = new int[Index.Count];
            Index.Values.CopyTo(SetOrder, 0);
            Array.Sort<int>(this.SetOrder, delegate(int a, int b) { return a.CompareTo(b); });

            return true;
        }

    }
}
