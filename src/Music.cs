namespace Ralvelia
{
	/** @brief The music tracks, in the order of the audio layer's music_clips.
	 */
	public enum Music
	{
		menu,
		action,
		puzzle,
		combat,
		result_fail,
		result_success,
		/// <summary>
		/// Count of tracks, 6; keep it last.
		/// </summary>
		_NULL
	}
}
