using UnityEngine;

namespace Ralvelia
{
	public static class RUtility
	{
		public static Vector2 RandomUnitVector()
		{
			float a = Random.Range(0f, RGame.DEGREES_360);
			return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
		}

		/// <summary>
		/// Whole number with thousands separators, e.g. 12345 gives "12,345".
		/// </summary>
		public static string ConvertToScore(int score)
		{
			return score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
