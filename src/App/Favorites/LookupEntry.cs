/*
 * Pairs a query with a tag and lazily derives Value from the repository's reading annotator,
 * storing it in value.
 */
namespace App.Favorites
{
    // アビリティ構造体
    class LookupEntry
    {
        // アビリティ解析結果
        public readonly string Query;

        // アビリティオリジナル文章
        public readonly string Tag;

        // 要約
        private string value;
        public string Value
        {
            get
            {
                #region 必要なら要約系を作る

                if ( value == null )
                {
                    var ranges = global::App.Settings.CardRepository.Readings.Annotate(this.Query, true);

                    // Zero or several annotated ranges give an empty string, which is non-null and
                    // so is kept too.
                    value = ( ranges.Length == 1 ) ? ranges[0].Ruby : string.Empty;
                }

                #endregion

                return value;
            }
        }

        public LookupEntry(string query, string tag)
        {
            this.Query = query;
            this.Tag = tag;
        }
    }
}
