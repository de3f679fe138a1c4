using System;
using UnityEngine;

namespace Ralvelia
{
	public partial class RGame
	{
		/// <summary>
		/// Hues of each colour scheme, one row per cp_active: blue blocks (C_ui), red blocks
		/// (C_alt), highlights (C_hi) and the background.
		/// </summary>
		public float[,] color_scheme_hues = {
			{ 0.55f, 0.97f, 0.13f, 0.62f },
			{ 0.08f, 0.88f, 0.16f, 0.02f },
			{ 0.33f, 0.12f, 0.45f, 0.38f },
			{ 0.60f, 0.50f, 0.85f, 0.66f },
			{ 0.85f, 0.45f, 0.95f, 0.80f },
		};
		public string[] color_names = { "NEON", "EMBER", "FOREST", "OCEAN", "CANDY" };
		/// <summary>
		/// Names of the gameplay tracks mt_active 0..4, which play Music.action onwards.
		/// </summary>
		public string[] track_names = { "ACTION", "PUZZLE", "COMBAT", "FAIL", "SUCCESS" };

		public const float TUT_POPUP_Y = -100f;

		#region START

		/// <summary>
		/// Starts on GS_INIT; the first Update hands over to the main menu.
		/// </summary>
		public void Initialize()
		{
			game_state = GameState.GS_INIT;
			next_game_state = GameState.GS_MAIN_MENU;
			menu_state = 0;
			menu_timer = 0f;
			gameplay_state = GameplayState.INIT;
			Application.targetFrameRate = low_power_mode ? 30 : 60;
			ResetSound();
		}

		/// <summary>
		/// Defaults first, then the save on the device replaces whatever it holds.
		/// </summary>
		public void InitializeGlobals()
		{
			achievements = new Achievements(this);
			InitGridSaveData();
			InitInput();
			ResetInput();
			option_volume_sfx = 4;
			option_volume_music = 4;
			LoadFromDevice();
			UpdateColors();
		}

		/// <summary>
		/// UI space is the camera's view with y down, centred on the screen.
		/// </summary>
		public void InitUISizes()
		{
			UI_TOP = -UnityCamera.HEIGHT;
			UI_BOTTOM = UnityCamera.HEIGHT;
			UI_LEFT = -UnityCamera.WIDTH;
			UI_RIGHT = UnityCamera.WIDTH;
		}

		public void InitAtlasUVs()
		{
			atlas = new GameAtlas[NUM_ATLASES];
			atlas[0] = new GameAtlas();
			InitAtlas0(atlas[0]);
			cur_atlas = atlas[0];

			font = new FontInfo[NUM_FONTS];
			font[0] = new FontInfo();
			InitCharInfo0(font[0]);
			font[0].InitTextUVs(atlas[0], (int)AtlasIndex0.GAMEFONT0_0);
			cur_font = font[0];
		}

		#endregion

		#region FRAME

		public void Update()
		{
			// Frame time is capped at FRAMETIME_MINIMUM, so a long stall doesn't jump the game.
			FRAMETIME_ACTUAL = Mathf.Min(Time.deltaTime, FRAMETIME_MINIMUM);
			FRAMETIME_RATIO = FRAMETIME_ACTUAL / FRAMETIME_IDEAL;
			running_slow = Time.deltaTime > FRAMETIME_TOO_SLOW;

			UpdateInput();

			// Slow motion eases in while its timer runs, then eases back out.
			if (slowmo_timer > 0f) {
				slowmo_timer -= FRAMETIME_ACTUAL;
				slowdown_amount = Mathf.Max(slowdown_goal, slowdown_amount - FRAMETIME_ACTUAL * 4f);
			} else {
				slowdown_amount = Mathf.Min(1f, slowdown_amount + FRAMETIME_ACTUAL * 2f);
			}

			audio.UpdateAudio();
			audio.GetSpectrumData();
			music_volume = option_volume_music * 0.25f;
			audio.AdjustMusicVolume(music_volume);
			// The music is muffled while paused and after a game over.
			audio.AdjustMusicFilter((paused || game_over_filter_on) ? 1f : 0f);

			switch (game_state) {
			case GameState.GS_MAIN_MENU: MainMenuUpdate(); break;
			case GameState.GS_SCORE_ADVANCE: ScoreAdvanceUpdate(); break;
			case GameState.GS_OPTIONS: OptionsUpdate(); break;
			case GameState.GS_SHARE: ShareUpdate(); break;
			case GameState.GS_MORE_INFO: MoreInfoUpdate(); break;
			case GameState.GS_LEADERBOARD: LeaderboardUpdate(); break;
			case GameState.GS_OPTIONS_AD: OptionsAdUpdate(); break;
			case GameState.GS_GAMEPLAY: GameplayUpdate(); break;
			}

			game_state = next_game_state;
		}

		public void AddSlowMoTime(float t)
		{
			slowmo_timer += t;
		}

		public void AddBGFlash(float amt)
		{
			bg_flash = Mathf.Min(2f, bg_flash + amt);
		}

		public void FlashMenu()
		{
			AddBGFlash(0.5f);
			AudioPlayCycle();
		}

		/// <summary>
		/// After each drop (which resets wfx_cycle) a one-second pulse brightens the movable
		/// blocks.
		/// </summary>
		public void GridWaveEffect()
		{
			wfx_cycle = Mathf.Min(1f, wfx_cycle + FRAMETIME_ACTUAL);
			wfx_str = Mathf.Sin(wfx_cycle * DEGREES_180);
		}

		public float MapRange(float in_min, float in_max, float value, float out_min, float out_max)
		{
			return out_min + (value - in_min) / (in_max - in_min) * (out_max - out_min);
		}

		#endregion

		#region POPUPS

		public void CreatePopup(string s1, string s2, float time = 6f, float offset = 50f, bool play_sound = false)
		{
			ui_front.CreateUIElement(Vector2.up * offset + Vector2.right * SCREEN_CENTER.x, UIManager.SORT_HIGH2, UIElementType.MINOR_POPUP, s1, s2, time);
			if (play_sound) audio.PlayCue(AudioHandler.MENU_NEW_SELECT, 0.6f, 0.1f);
		}

		/// <summary>
		/// Takes the first free popup_slot, 40 units apart below POPUP_CENTER, so score popups
		/// don't cover each other; with every slot taken it shares slot 0.
		/// </summary>
		public void CreateScorePopup(string s, float time)
		{
			int slot = 0;
			for (int i = 0; i < popup_slot.Length; i++) {
				if (!popup_slot[i]) {
					slot = i;
					break;
				}
			}
			int ui = ui_front.CreateUIElement(POPUP_CENTER + Vector2.up * (slot * 40f), UIManager.SORT_HIGH1, UIElementType.SCORE_POPUP, s, string.Empty, time);
			if (ui > -1) {
				ui_front.ui_element[ui].slot_idx = slot;
				popup_slot[slot] = true;
			}
		}

		public void CreateComboPopup(int combo, float y)
		{
			int ui = ui_front.CreateUIElement(new Vector2(SCREEN_CENTER.x, y), UIManager.SORT_HIGH1, UIElementType.COMBO_POPUP, combo + "X COMBO!", string.Empty, 1.5f);
			if (ui > -1) {
				ui_front.ui_element[ui].size_scale = Mathf.Min(1f, combo * 0.1f);
				ui_front.ui_element[ui].PostInitialize();
			}
		}

		/// <summary>
		/// Big drops of 50 points or more get a celebration; its size grows with the score.
		/// </summary>
		public void CreateAwesomePopup(int score)
		{
			if (score < 50) return;
			string s = (score >= 300) ? "INCREDIBLE!" : (score >= 150) ? "AWESOME!" : (score >= 80) ? "GREAT!" : "NICE!";
			int ui = ui_front.CreateUIElement(Vector2.up * 100f, UIManager.SORT_HIGH3, UIElementType.AWESOME_POPUP, s, string.Empty, 2f);
			if (ui > -1) {
				ui_front.ui_element[ui].size_scale = Mathf.Min(1.5f, 0.9f + score * 0.002f);
			}
		}

		/// <summary>
		/// A tutorial step's popup replaces the previous step's and stays until the tutorial ends.
		/// </summary>
		public void CreateTutPopup(string s1, string s2, string s3)
		{
			ui_front.DestroyType(UIElementType.TUTORIAL_POPUP);
			ui_front.CreateUIElement(Vector2.up * TUT_POPUP_Y, UIManager.SORT_HIGH1, UIElementType.TUTORIAL_POPUP, s1, s2, s3, string.Empty, -1f);
		}

		/// <summary>
		/// Shows a timed tip unless another tutorial popup is up; returns whether it was shown.
		/// </summary>
		public bool CreateTutPopupMaybe(string s1, string s2, string s3, float time)
		{
			if (ui_front.TypeExists(UIElementType.TUTORIAL_POPUP)) return false;
			return ui_front.CreateUIElement(Vector2.up * TUT_POPUP_Y, UIManager.SORT_HIGH1, UIElementType.TUTORIAL_POPUP, s1, s2, s3, string.Empty, time) > -1;
		}

		/// <summary>
		/// Explains a block type or the danger line the first time it turns up, once ever.
		/// </summary>
		public void CreateTutPopup2(TutType tt)
		{
			if (tut_shown[(int)tt]) return;
			bool shown = false;
			switch (tt) {
			case TutType.LOCKED:
				shown = CreateTutPopupMaybe("LOCKED BLOCKS", "LOCKED BLOCKS CAN'T SLIDE", "CLEAR A ROW THROUGH ONE TO UNLOCK IT", 6f);
				break;
			case TutType.BREAKER:
				shown = CreateTutPopupMaybe("COLOR BREAKER", "CLEAR A ROW WITH IT IN", "TO SHATTER EVERY BLOCK OF ITS COLOR", 6f);
				break;
			case TutType.BUSTER:
				shown = CreateTutPopupMaybe("ROW BUSTER", "CLEAR A ROW IT TOUCHES", "TO CLEAR THE ROWS AROUND IT TOO", 6f);
				break;
			case TutType.GRAY:
				shown = CreateTutPopupMaybe("GRAY BLOCKS", "A GRAY BLOCK SHATTERS", "THE BLOCKS IT LANDS ON", 6f);
				break;
			case TutType.DANGER:
				shown = CreateTutPopupMaybe("DANGER!", "THE BLOCKS ARE NEAR THE TOP", "CLEAR ROWS OR THE GAME ENDS", 6f);
				break;
			}
			tut_shown[(int)tt] = shown;
		}

		#endregion

		#region GEMS_AND_SCORES

		public void AddGems(int gems)
		{
			game_gems += gems;
			gem_flash = 1f;
		}

		public void UseGems(int gems)
		{
			game_gems -= gems;
			gem_flash = 1f;
		}

		/// <summary>
		/// How many ad skips a watched rewarded ad gives, within AD_SKIP_LIMIT.
		/// </summary>
		public int WatchSkipCount()
		{
			return Mathf.Max(0, Mathf.Min(2, AD_SKIP_LIMIT - game_skips));
		}

		public void AddSkips()
		{
			game_skips += WatchSkipCount();
			skip_flash = 1f;
		}

		/// <summary>
		/// Keeps the MAX_SCORES best scores of the mode, highest first.
		/// </summary>
		public void AddNewScore(int score, bool speed)
		{
			int[] scores = speed ? scores_spd : scores_nrml;
			for (int i = 0; i < MAX_SCORES; i++) {
				if (score > scores[i]) {
					for (int j = MAX_SCORES - 1; j > i; j--) {
						scores[j] = scores[j - 1];
					}
					scores[i] = score;
					return;
				}
			}
		}

		/// <summary>
		/// True when the game was already played today; either way today is remembered.
		/// </summary>
		public bool HasPlayedToday()
		{
			int doy = DateTime.Now.DayOfYear;
			bool played = (last_played_doy == doy);
			last_played_doy = doy;
			return played;
		}

		#endregion

		#region SOUND_AND_MUSIC

		public void AudioPlayCycle()
		{
			audio.PlayCue(AudioHandler.MENU_NEW_SELECT_2, 0.6f, 0.1f);
		}

		public void AudioPlayNegative()
		{
			audio.PlayCue(AudioHandler.MENU_SKIP, 0.7f, -0.4f);
		}

		/// <summary>
		/// Plays the effect unless it played within its cooldown; returns whether it played.
		/// </summary>
		public bool PlaySoundCooldown(SoundEffect se, float vol, float pitch, float cooldown)
		{
			if (audio.CanPlaySoundWithCooldown((int)se, cooldown)) {
				audio.PlayCue((int)se, vol, pitch);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Option levels 0..4 become volumes of 0, 0.25 .. 1 on the audio layer.
		/// </summary>
		public void ResetSound()
		{
			audio.volume_fx = option_volume_sfx * 0.25f;
			audio.AdjustMusicVolume(option_volume_music * 0.25f);
		}

		public void PlayMusicTrack(int track)
		{
			audio.PlayMusic(track);
		}

		/// <summary>
		/// With randomized tracks, each new game picks an unlocked track other than the last two.
		/// </summary>
		public void UpdateMusicTrack(bool new_session)
		{
			if (randomize_tracks) {
				mt_active = PickUnlocked(mt_unlocked, ref random_prev_track1, ref random_prev_track2);
			}
		}

		#endregion

		#region COLORS

		/// <summary>
		/// With randomized colours, a scheme is picked at the start of a game (force) and each time
		/// the score passes the next COLOR_SWITCH step.
		/// </summary>
		public void MaybeRandomizeColors(bool force)
		{
			if (!randomize_colors || (!force && game_score < target_color_switch_score)) return;
			target_color_switch_score = (game_score / COLOR_SWITCH) * COLOR_SWITCH + COLOR_SWITCH;
			cp_active = PickUnlocked(cp_unlocked, ref random_prev_color1, ref random_prev_color2);
			UpdateColors();
			AddBGFlash(1f);
		}

		/// <summary>
		/// A random unlocked index other than the two picked before it; with too few unlocked,
		/// other than the last one; with one unlocked, that one.
		/// </summary>
		int PickUnlocked(bool[] unlocked, ref int prev1, ref int prev2)
		{
			int[] pool = new int[unlocked.Length];
			int count = 0;
			for (int pass = 0; pass < 2 && count == 0; pass++) {
				for (int i = 0; i < unlocked.Length; i++) {
					if ((unlocked[i] || ultimate_mode) && i != prev1 && (pass > 0 || i != prev2)) pool[count++] = i;
				}
			}
			int pick = (count > 0) ? pool[UnityEngine.Random.Range(0, count)] : Mathf.Max(0, prev1);
			prev2 = prev1;
			prev1 = pick;
			return pick;
		}

		/// <summary>
		/// Builds the palettes of the active scheme: each C_ui/C_alt ramp runs from dark and
		/// saturated (0) to bright and pale (7).
		/// </summary>
		public void UpdateColors()
		{
			float ui = color_scheme_hues[cp_active, 0];
			float alt = color_scheme_hues[cp_active, 1];
			float hi = color_scheme_hues[cp_active, 2];

			C_bg = HSBColor.ConvertToColor(color_scheme_hues[cp_active, 3], 0.8f, 0.08f);
			C_ui0 = Shade(ui, 0); C_ui1 = Shade(ui, 1); C_ui2 = Shade(ui, 2); C_ui3 = Shade(ui, 3);
			C_ui4 = Shade(ui, 4); C_ui5 = Shade(ui, 5); C_ui6 = Shade(ui, 6); C_ui7 = Shade(ui, 7);
			C_alt0 = Shade(alt, 0); C_alt1 = Shade(alt, 1); C_alt2 = Shade(alt, 2); C_alt3 = Shade(alt, 3);
			C_alt4 = Shade(alt, 4); C_alt5 = Shade(alt, 5); C_alt6 = Shade(alt, 6); C_alt7 = Shade(alt, 7);
			C_hi1 = HSBColor.ConvertToColor(hi, 0.6f, 0.7f);
			C_hi2 = HSBColor.ConvertToColor(hi, 0.45f, 0.8f);
			C_hi3 = HSBColor.ConvertToColor(hi, 0.3f, 0.9f);
			C_hi4 = HSBColor.ConvertToColor(hi, 0.15f, 1f);
			C_hi5 = C_white;
			C_danger1 = HSBColor.ConvertToColor(0f, 0.9f, 0.9f);
			C_danger2 = HSBColor.ConvertToColor(0.05f, 0.7f, 1f);
		}

		Color Shade(float hue, int step)
		{
			return HSBColor.ConvertToColor(hue, 0.95f - step * 0.08f, 0.2f + step * 0.11f);
		}

		public string GetColorName(int i)
		{
			return color_names[i];
		}

		public string GetTrackName(int i)
		{
			return track_names[i];
		}

		#endregion
	}
}
