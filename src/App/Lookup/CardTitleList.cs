#region カードタイトル一覧 //

namespace App.Lookup
{
    partial class CardTitleList : global::Formatting.SectionedTemplate<CardFieldContext>
    {
    }
}
#endregion
