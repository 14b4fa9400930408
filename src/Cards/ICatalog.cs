namespace Cards
{
	/// <summary>
	/// 起動時に読み込むマスターデータ
	/// </summary>
	internal interface ICatalog
	{
		/// <summary>
		/// 表示名
		/// </summary>
		string Title { get; }

		/// <summary>
		/// 読み込む。失敗ならfalse
		/// </summary>
		bool Load();
	}
}
