namespace Ralvelia
{
	/// <summary>
	/// The sound effects the menus play, as SoundEffect values for UnityAudioLayer.PlayCue.
	/// </summary>
	public static class AudioHandler
	{
		public const int MENU_MOVE = (int)SoundEffect.ui_touch;
		public const int MENU_NEW_SELECT = (int)SoundEffect.ui_hit1;
		public const int MENU_NEW_SELECT_2 = (int)SoundEffect.ui_touch2;
		public const int MENU_SELECT2 = (int)SoundEffect.rank_unlocked1;
		public const int MENU_SKIP = (int)SoundEffect.ui_hit2;
		public const int MENU_SKIP2 = (int)SoundEffect.ui_hit3;
		public const int RISE = (int)SoundEffect.speed_warning1;
		public const int COUNT_FINAL = (int)SoundEffect.ad_warning;
	}
}
