namespace Views
{
	/// <summary>
	/// 初回処理の状態を持つタブページ
	/// </summary>
	class FlaggedTabPage : System.Windows.Forms.TabPage
	{
		/// <summary>
		/// 初回処理を行ったか
		/// </summary>
		public bool IsFlagged
		{
			get;
			set;
		}
	}
}
