namespace Ralvelia
{
	/// <summary>
	/// Sort values for the menu pages, on the same scale as UIManager's SORT_ constants.
	/// </summary>
	public static class UIDepth
	{
		public const int MAIN_MENU = UIManager.SORT_MEDIUM2;
		public const int MAIN_MENU_FRONT = UIManager.SORT_MEDIUM3;
	}
}
