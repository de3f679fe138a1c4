namespace Ralvelia
{
	/// <summary>
	/// Progress toward each AchieveType. An achievement is complete once its value reaches its
	/// goal; that happens once, and is reported to the game services at that moment.
	/// </summary>
	public class Achievements
	{
		public long[] achieve_value = new long[(int)AchieveType.NUM_ACHIEVEMENTS];
		public bool[] achieve_complete = new bool[(int)AchieveType.NUM_ACHIEVEMENTS];

		/// <summary>
		/// Goals in AchieveType order: rows, one-colour rows, total score, best score, games,
		/// biggest combo, then the four firsts (speed unlocked, track, colour and rank bought).
		/// </summary>
		public long[] achieve_goal = { 1000, 25, 100000, 10000, 1, 4, 1, 1, 1, 1 };

		RGame game;

		public Achievements(RGame g)
		{
			game = g;
		}

		public void AchieveAdd(int id)
		{
			AchieveAddValue(id, 1);
		}

		public void AchieveAddValue(int id, long amount)
		{
			achieve_value[id] += amount;
			CheckComplete(id);
		}

		public void AchieveMax(int id, long value)
		{
			if (value > achieve_value[id]) achieve_value[id] = value;
			CheckComplete(id);
		}

		void CheckComplete(int id)
		{
			if (!achieve_complete[id] && achieve_value[id] >= achieve_goal[id]) {
				achieve_complete[id] = true;
				game.SendGSAchievement(id);
			}
		}
	}
}
