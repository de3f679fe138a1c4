namespace Ralvelia
{
	/** @brief The in-app purchases the game sells.
	 */
	public enum IAPName
	{
		ULTIMATE
	}
}
