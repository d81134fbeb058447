namespace Diet
{
	/// <summary>
	/// カロリーチェッカーの定義
	/// </summary>
	public static class Diet_Define
	{
		//ヘルプ画像
		public static readonly string[] URL_HELP_LIST = { Common.StaticManager.dlServerURL + "image/tutorial/tutorial13.png" };

		//検索結果あり
		public const uint SEARCH_RESOLVE_SUCCESS = 1;

		//検索結果なしのセリフ
		public static readonly string[] TEXT_RESOLVE_FAILD = {
			"ごめんね、\nその食べ物は見つからなかったよ",
			"うーん、\nわからないなあ",
			"ほかの名前で\n調べてみてね",
			"その食べ物は\nまだ知らないんだ",
			"もう一度\n入力してみてね",
		};
	}

	/// <summary>
	/// メモの表示先: 検索結果 / メモ一覧 / ノート
	/// </summary>
	public enum DispMode
	{
		Search,
		Memo,
		Note,
	}
}
