/*
 * Runs the game's menu screens one frame at a time, plus shared background animation, music
 * selection and the move-based ad countdown. Each screen update reads the pointer through
 * MouseSelectUpdate, advances menu_timer, and steps a small menu_state machine. State 0 builds the
 * screen's UI once menu_timer passes its threshold, state 1 acts on a confirmed menu_selection,
 * and some screens add exit or ad/purchase wait states. Leaving a screen sets next_game_state and
 * resets menu_state and menu_timer, so the next screen starts at state 0 with a chosen delay.
 * Every screen update ends with MenuUpdate, which advances the grid fade, UI, camera and
 * background effects.
 */
using UnityEngine;


namespace Ralvelia
{
  public partial class RGame
  {
    public void AudioPlaySelect()
    {
		// Layers two cues, the second quieter than the first, as the common confirm sound used
		// across the menus.
		audio.PlayCue(AudioHandler.MENU_NEW_SELECT, 0.7f, 0f);
		audio.PlayCue(AudioHandler.MENU_NEW_SELECT_2, 0.4f, 0.25f);
    }

    public void OptionsUpdate()
    {
      MouseSelectUpdate();

      // menu_timer counts up from whatever the previous screen left it at. Arriving with -0.5
      // means the options UI is built about half a second later.
      menu_timer += FRAMETIME_ACTUAL;

      switch (menu_state)
      {
        case 0:
          if (menu_timer > 0f)
          {
            ui_front.CreateUIElement(SCREEN_CENTER, UIDepth.MAIN_MENU, UIElementType.OPTIONS_MENU);
            menu_state = 1;
          }
          break;
        case 1:
          // Selections are acted on only when InputPressComplete(BACK_INDEX) reports true.
          // menu_selection then identifies the chosen element: 0-3 are toggles, 6-8 navigate,
          // 10-19 are colors, 20-29 are tracks and 30 and up are ranks.
          if (InputPressComplete(BACK_INDEX))
		  {
			switch (menu_selection)
			{
				//AUDIO
				case 0:
				// Volume cycles through five levels 0-4 and wraps, so 4 steps to 0.
				option_volume_sfx = (option_volume_sfx + 1) % 5;
		            ResetSound();
					AudioPlayCycle();
					break;

				//MUSIC
				case 1:
					option_volume_music = (option_volume_music + 1) % 5;
					ResetSound();
					// The current track is restarted only when the new level is 0 or 1, which
					// happens right after wrapping from 4 or stepping up from 0.
					if (option_volume_music <= 1)
					{
						audio.PlayCurrentTrack();
					}
					AudioPlayCycle();
					break;

				//COLORS
				case 2:
					randomize_colors = !randomize_colors;
					AudioPlayCycle();
					break;

				//MUSIC TRACK
				case 3:
					randomize_tracks = !randomize_tracks;
					AudioPlayCycle();
					break;

				//BACK
				case 6:
					// DestroyAll also removes the title. The main menu's state 0 recreates it
					// because it checks TypeExists before building. menu_timer 0 gives that screen
					// its own 0.5 s delay.
					next_game_state = GameState.GS_MAIN_MENU;
					menu_timer = 0f;
					menu_state = 0;
					ui_front.DestroyAll();
					AudioPlaySelect();
					break;

				//MORE INFO
				case 7:
					next_game_state = GameState.GS_MORE_INFO;
					menu_timer = -0.5f;
					menu_state = 0;
					// The title element is kept across this transition. The -0.5 timer delays the
					// next screen's UI by half a second.
					ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
					AudioPlaySelect();
					break;

				//GET AD SKIPS
				case 8:
					next_game_state = GameState.GS_OPTIONS_AD;
					menu_timer = -0.5f;
					menu_state = 0;
					ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
					AudioPlaySelect();
					break;

				case BACK_INDEX:
					// The actual exit happens in state 2, so it runs on a later frame than the
					// press.
					menu_state = 2;
					menu_timer = 0f;
					AudioPlaySelect();
					break;

				default:
					//SHOP ITEMS - RANK
					if (menu_selection >= 30)
					{
						// For example, selection 32 gives rank 2. It is bought only if the current
						// rank is below 2 and game_gems covers rank_cost[2]. Choosing an equal or
						// lower rank does nothing and plays no sound.
						int rank = menu_selection - 30;
						if ((int)game_rank < rank)
						{
							if (game_gems >= rank_cost[rank])
							{
								game_rank = (GameRank)rank;
		                        UseGems(rank_cost[rank]);
		                        CreatePopup("YOU HAVE BECOME A SLYDRIS " + game_rank + "!", "EXPERIENCE UPGRADE", 4f, POPUP_OFFSET, true);
		                        // Reaching the LEGEND rank is what unlocks speed mode here.
		                        if (game_rank == GameRank.LEGEND)
		                        {
		                            UnlockSpeedMode();
		                        }
								achievements.AchieveMax((int)AchieveType.RANK_UP,1);
								audio.PlayCue(AudioHandler.MENU_SELECT2, 0.7f, -0.25f);
								audio.PlayCue(AudioHandler.MENU_SELECT2, 0.3f, 0.5f);
								AudioPlaySelect();
							}
							else 
							{
								CreatePopup("NOT ENOUGH GEMS", string.Empty, 2.5f, POPUP_OFFSET, true);
				                AudioPlayNegative();
							}
						}
					}
					//SHOP ITEMS - MUSIC TRACKS
					else if (menu_selection >= 20)
					{
						// Selection 23 maps to track 3. Owned tracks, or any track in
						// ultimate_mode, are switched to for free. Otherwise the track is bought
						// if affordable.
						int track = menu_selection-20;
						if (mt_unlocked[track] || ultimate_mode)
						{
							mt_active = track;
							// While paused, music_track_playing is updated and playback restarted,
							// so the change is heard at once. Otherwise only mt_active changes.
							if (paused)
							{
								this.music_track_playing = mt_active;
								PlayGameplayMusicTrack();
							}

							achievements.AchieveMax((int)AchieveType.TRACK_UP, 1);
							AudioPlayCycle();
						}
						else 
						{
							if (game_gems >= mt_cost[track])
							{
								mt_active = track;
								if (paused)
								{
									this.music_track_playing = mt_active;
									PlayGameplayMusicTrack();
								}
								// The unlock flag is set before the gems are spent. A purchased
								// track then takes the free path on later selections.
								mt_unlocked[track] = true;
		                        UseGems(mt_cost[track]);
		                        CreatePopup(GetTrackName(track) + " ACTIVATED!", "NEW MUSIC TRACK", 4f, POPUP_OFFSET, true);
								achievements.AchieveMax((int)AchieveType.TRACK_UP, 1);
		                		AudioPlaySelect();
							}
							else 
							{
								CreatePopup("NOT ENOUGH GEMS", string.Empty, 2.5f, POPUP_OFFSET, true);
				                AudioPlayNegative();
							}
						}
					}
					//SHOP ITEMS - COLORS
					else if (menu_selection >= 10)
					{
						// Selection 12 maps to color scheme 2. cp_active must be set before
						// UpdateColors so the new scheme is the one applied.
						int color = menu_selection-10;
						if (cp_unlocked[color] || ultimate_mode)
						{
							AddBGFlash(0.8f);
            				cp_active = color;
            				UpdateColors();
							achievements.AchieveMax((int)AchieveType.COLOR_UP, 1);
							AudioPlayCycle();
						}
						else 
						{
							if (game_gems >= cp_cost[color])
							{
								cp_active = color;
								cp_unlocked[color] = true;
			                    UseGems(cp_cost[color]);
			                    AddBGFlash(0.8f);
			                    CreatePopup(GetColorName(color) + " ACTIVATED!", "NEW COLOR SCHEME", 4f, POPUP_OFFSET, true);
			                    UpdateColors();
			            		achievements.AchieveMax((int)AchieveType.COLOR_UP, 1);
			                	AudioPlaySelect();
							}
							else 
							{
								CreatePopup("NOT ENOUGH GEMS", string.Empty, 2.5f, POPUP_OFFSET, true);
				                AudioPlayNegative();
							}
						}
					}
				  break;
			}
          }
          break;
        case 2:
          // paused means the options were opened from a running game. The exit then resumes
          // gameplay instead of going to the main menu.
          if (paused)
          {
            // menu_timer was zeroed at the press, so this waits at least one more frame before
            // tearing down the UI and resuming.
            if (menu_timer > 0.01f)
            {
              menu_state = 0;
              menu_timer = -0.5f;
              gameplay_state = GameplayState.GAMEPLAY;
              next_game_state = GameState.GS_GAMEPLAY;
              ui_front.DestroyAll();
              // Settings are saved on both exits. The main-menu exit passes true while the resume
              // path uses the default argument.
              SaveToDevice();
            }
          }
          else
          {
            ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
            next_game_state = GameState.GS_MAIN_MENU;
            menu_state = 0;
            menu_timer = 0f;
            SaveToDevice(true);
          }
          break;
      }

      MenuUpdate();
    }

    /// <summary>
    /// Advances a texture index and wraps past TEXTURE_MAX back to TEXTURE_MIN. For example,
    /// TEXTURE_MAX steps to TEXTURE_MIN and TEXTURE_MIN steps to TEXTURE_MIN + 1.
    /// </summary>
    public int NextTexture(int i)
    {
      i++;
      if (i > UnityManager.TEXTURE_MAX)
      {
        return UnityManager.TEXTURE_MIN;
      }
      else
      {
        return i;
      }
    }

    /// <summary>
    /// Same wrap as NextTexture, but the upper bound is TEXTURE_MAX_UI.
    /// </summary>
    public int NextTextureUI(int i)
    {
      i++;
      if (i > UnityManager.TEXTURE_MAX_UI)
      {
        return UnityManager.TEXTURE_MIN;
      }
      else
      {
        return i;
      }
    }

    public void MoreInfoUpdate()
    {
      MouseSelectUpdate();

      menu_timer += FRAMETIME_ACTUAL;

      switch (menu_state)
      {
        case 0:
          if (menu_timer > 0f)
          {
            ui_front.CreateUIElement(SCREEN_CENTER, UIDepth.MAIN_MENU_FRONT, UIElementType.MORE_INFO_MENU);
            menu_state = 1;
          }
          break;
        case 1:
          if (InputPressComplete(BACK_INDEX))
		  {
			switch (menu_selection)
			{
				//START GAME
				case 0:
	                // Starts a fresh classic game from scratch. It discards the main saved grid,
	                // restarts the tutorial and clears every tut_shown flag so each tip can show
	                // again.
	                next_game_state = GameState.GS_GAMEPLAY;
	                gameplay_state = GameplayState.INIT;
	                gameplay_timer = -0.5f;
	                speed_mode = false;
	                grid_save_main.is_valid = false;
	                tutorial_state = TutorialState.START;
	                for (int i = 0; i < (int)TutType.NUM; i++)
	                {
	                    tut_shown[i] = false;
	                }
	                paused = false;
	                grid.DestroyAllBlocks();
	                AddBGFlash(2f);
	                ui_front.DestroyAll();
					AudioPlaySelect();
				break;

				//PRODUCT PAGE
				case 1:
					AnalyticsEvent0(AnalyticsHandler.RATE_MORE_INFO);
					RateTheGame();
					AudioPlaySelect();
					AddBGFlash(0.7f);
				break;

				//DEVS
				case 2:
					OpenDeveloperList();
					AudioPlaySelect();
					AddBGFlash(0.7f);
				break;

				//JOIN OUR COMMUNITY
				case 3:
					OpenNewsletter();
					AudioPlaySelect();
					// opened_newsletter makes the gem reward one-time. Later visits only flash the
					// background.
					if (!opened_newsletter)
					{
						opened_newsletter = true;
						AddBGFlash(0.8f);
						AddGems(ULTIMATE_GEMS);
                        CreatePopup("HERE'S " + ULTIMATE_GEMS + " GEMS FOR CHECKING IT OUT!", "RALVELIA NEWSLETTER", 3f, POPUP_OFFSET, true);
					}
					else
					{
						AddBGFlash(0.8f);
					}
					
				break;

				//LOW POWER
				case 4:
					low_power_mode = !low_power_mode;
					// Low power mode halves the target frame rate from 60 to 30. Per-frame effects
					// that scale by FRAMETIME_ACTUAL or FRAMETIME_RATIO keep pace.
					Application.targetFrameRate = low_power_mode ? 30 : 60;
					AudioPlayCycle();
					AddBGFlash(0.5f);
				break;

				//BACK
				case BACK_INDEX:
					menu_state = 0;
					// Going back to options keeps the title and gives the options screen a
					// half-second delay via the negative timer.
					menu_timer = -0.5f;
					next_game_state = GameState.GS_OPTIONS;
					ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
					AudioPlaySelect();
				break;
			}
          }
          break;
      }

      MenuUpdate();
    }

    /// <summary>
    /// Picks a random share caption. Each string ends in a space because ShareUpdate appends
    /// share_iOS_string directly after it.
    /// </summary>
    public string GenerateGIFCaption()
    {
    	// Not paused means the game has ended, so captions react to the final result. A new best
    	// score widens the pool from three lines to six.
    	if (!paused)
    	{
    		if (new_best_score)
    		{
    			switch (Random.Range(0,6))
    			{
    				case 0:
    					return "So close, what a game! ";
    				case 1:
    					return "Oh no! It's over! ";
    				case 2:
    					return "Just couldn't quite find an out. ";
    				case 3:
    					return "My best score ever! ";
    				case 4:
    					return "Can you beat this? ";
    				case 5:
    					return "Oh yeah! ";
    			}
    		}
    		else
    		{
    			// Random.Range(int, int) excludes its upper bound, so (0, 3) yields 0-2 and every
    			// value has a case.
    			switch (Random.Range(0,3))
    			{
    				case 0:
    					return "So close, what a game! ";
    				case 1:
    					return "Oh no! It's over! ";
    				case 2:
    					return "Just couldn't quite find an out. ";
    			}
    		}
    	}
    	else 
    	{
    		// While paused, the danger check takes precedence. An increase of 80 after being in
    		// danger picks from the danger set, not the over-70 set.
    		if (was_in_danger2 && last_score_increase > 50)
    		{
    			switch (Random.Range(0,6))
    			{
    				case 0:
    					return "That was a close one! ";
    				case 1:
    					return "Don't call it a comeback! ";
    				case 2:
    					return "Totally meant to do that ;) ";
    				case 3:
    					return "No problem! ";
    				case 4:
    					return "I laugh in the face of danger! ";
    				case 5:
    					return "That was a bit unexpected... ";

    			}
    		}
    		else if (last_score_increase > 70)
    		{
    			switch (Random.Range(0,6))
    			{
    				case 0:
    					return "Sweet! ";
    				case 1:
    					return "That worked out nicely... ";
    				case 2:
    					return "Totally meant to do that ;) ";
    				case 3:
    					return "Just another day dropping blocks... ";
    				case 4:
    					return "This put a smile on my face. ";
    				case 5:
    					return "Oh yeah! ";
    			}
    		}
			else
			{
    			switch (Random.Range(0,3))
    			{
    				case 0:
    					return "Check it out! ";
    				case 1:
    					return "Nice! ";
    				case 2:
    					return "I like this game! ";
    			}
    		}
    	}

    	// The C# compiler requires a return after the switches. Each switch already covers every
    	// value its Random.Range call can produce.
    	return "This game rocks! ";
    }

    public void ShareUpdate()
    {
		MouseSelectUpdate();

		
		menu_timer += FRAMETIME_ACTUAL;
		switch (menu_state)
		{
		case 0:
			if (menu_timer > 0f)
			{
				// gif_progress is cleared each time the share screen opens. popup_shadow stays on
				// until the player backs out.
				game_manager.gif_progress = 0;
				ui_front.CreateUIElement(SCREEN_CENTER, UIDepth.MAIN_MENU_FRONT, UIElementType.SHARE_MENU);
				menu_state = 1;
				popup_shadow = true;
			}
			break;
		case 1:
			if (InputPressComplete(BACK_INDEX))
			{
				// The caption is generated on every confirmed press, including export and back,
				// though only the two share choices use it.
				string caption = GenerateGIFCaption();
				switch (menu_selection)
				{
					case 1:
						AnalyticsEvent0(AnalyticsHandler.SHAREMENU_EXPORT);
				    	CreatePopup("EXPORTING AND UPLOADING GIF", "PLEASE WAIT", 4f, 195f, true);
				        game_manager.ExportRecording();
			    		AudioPlaySelect();
						// gif_export_started is raised after ExportRecording is called, so code
						// reading it sees the export as already begun.
						gif_export_started = true;
						break;
					case 2:
			    		AnalyticsEvent0(AnalyticsHandler.SHAREMENU_GIPHY);
            			EasyMobile.Sharing.ShareText(caption + share_iOS_string + " - " + game_manager.giphy_url);
			    		AudioPlaySelect();
						break;
					case 3:
			    		AnalyticsEvent0(AnalyticsHandler.SHAREMENU_DIRECT);
            			EasyMobile.Sharing.ShareText(caption + share_iOS_string + " - " + game_manager.giphy_url);
			    		AudioPlaySelect();
						break;
					case BACK_INDEX:
						popup_shadow = false;
						menu_state = 2;
						menu_timer = 0f;
						AudioPlaySelect();
						break;
				}
			}
			break;
		case 2:
			if (paused)
			{
				if (menu_timer > 0.01f)
				{
					menu_state = 0;
					menu_timer = -0.5f;
					gameplay_state = GameplayState.GAMEPLAY;
					next_game_state = GameState.GS_GAMEPLAY;
					ui_front.DestroyAll();
				}
			}
			else
			{
				// When not paused, the share screen was opened after a game ended. Exiting returns
				// to the game-over state of gameplay, not the main menu.
				ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
				gameplay_state = GameplayState.GAMEOVER;
				next_game_state = GameState.GS_GAMEPLAY;
				menu_state = 0;
				menu_timer = 0f;
			}
			break;
		}
		MenuUpdate();
    }

    public void ScoreAdvanceUpdate()
    {
      MouseSelectUpdate();

      menu_timer += FRAMETIME_ACTUAL;

      switch (menu_state)
      {
        case 0:
          if (menu_timer > 0f)
          {
			ui_front.CreateUIElement(SCREEN_CENTER, UIDepth.MAIN_MENU_FRONT, UIElementType.SCORE_ADVANCE_MENU);
            menu_state = 1;
          }
          break;
        case 1:
          if (InputPressComplete(BACK_INDEX))
		  {
			switch (menu_selection)
			{
				//START SCORES
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
	                // Selections 0-5 index all three start tables, so each must hold at least six
	                // entries. The chosen row sets the starting blocks, score and difficulty.
	                advance_blocks = advance_start_blocks[menu_selection];
	                advance_score = advance_start_score[menu_selection];
	                advance_diff = advance_start_difficulty[menu_selection];
	                next_game_state = GameState.GS_GAMEPLAY;
	                gameplay_state = GameplayState.INIT;
	                gameplay_timer = -0.5f;
	                // The game-over filter is switched off so the new game does not start under
	                // it.
	                game_over_filter_on = false;
	                ui_front.DestroyAll();
					AudioPlaySelect();
				break;

				//BACK
				case BACK_INDEX:
					menu_state = 0;
					menu_timer = 0f;
					next_game_state = GameState.GS_MAIN_MENU;
					ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
					AudioPlaySelect();
				break;
			}
          }
          break;
      }

      MenuUpdate();
    }

    public void LeaderboardUpdate()
    {
      MouseSelectUpdate();

      menu_timer += FRAMETIME_ACTUAL;

      switch (menu_state)
      {
        case 0:
          if (menu_timer > 0f)
          {
          	ui_front.CreateUIElement(SCREEN_CENTER, UIDepth.MAIN_MENU_FRONT, UIElementType.HIGH_SCORE_MENU);
            menu_state = 1;
          }
          break;
        case 1:
          if (InputPressComplete(BACK_INDEX))
		  {
			switch (menu_selection)
			{
				//SHOW
				case 1:
					// Logs which button was pressed, here always 1, before opening the
					// leaderboard.
					AnalyticsEvent1("info", "button", menu_selection);
		            ShowGSLeaderboard();
	                AudioPlaySelect();
				break;

				//BACK
				case BACK_INDEX:
					menu_state = 0;
					menu_timer = 0f;
					next_game_state = GameState.GS_MAIN_MENU;
					ui_front.DestroyAllButType(UIElementType.GAME_TITLE);					
					AudioPlaySelect();
				break;
			}
          }
          break;
      }

      MenuUpdate();
    }

    /// <summary>
    /// Copies the pointer's hovered element into menu_selection while a press is held or on the
    /// frame a touch or mouse is released. mouse_menu_selection is reset to -1 on each call.
    /// Returns true only when the selection changes to a real element.
    /// </summary>
    public bool MouseSelectUpdate()
	{
		//UI
		if (InputPressing() || touch_up || mouse_up)
		{
			int last_selection = menu_selection;
			menu_selection = mouse_menu_selection;
			mouse_menu_selection = -1;

			if (last_selection != menu_selection && menu_selection != -1)
			{
				// The move cue is suppressed only during unpaused gameplay for selections of 100
				// and up. Menus and the pause screen always get it.
				if (game_state != GameState.GS_GAMEPLAY || paused || menu_selection < 100)
				{
					audio.PlayCue(AudioHandler.MENU_MOVE, 0.9f, 0f);
				}
				
				return true;
			}
		}
		else 
		{
			// With no press or release, both selections are cleared. A confirm therefore needs the
			// pointer to be over an element on the same frame.
			menu_selection = -1;
			mouse_menu_selection = -1;
		}

		return false;
	}
	
    public void MainMenuUpdate()
    {
		MouseSelectUpdate();

      menu_timer += FRAMETIME_ACTUAL;

      switch (menu_state)
      {
        case 0:
          // The main menu waits 0.5 s, measured from menu_timer when arriving, before building its
          // UI. It then zeroes the timer for the states that follow.
          if (menu_timer > 0.5f)
          {
          	// Other screens keep the title through DestroyAllButType, so it is created only if it
          	// is missing.
          	if (!ui_front.TypeExists(UIElementType.GAME_TITLE))
          	{
            	ui_front.CreateUIElement(SCREEN_CENTER, UIDepth.MAIN_MENU_FRONT, UIElementType.GAME_TITLE);
          	}
            menu_ui = ui_front.CreateUIElement(SCREEN_CENTER, UIDepth.MAIN_MENU, UIElementType.MAIN_MENU);
            menu_state = 1;
	          paused = false;
	          menu_timer = 0f;
	          game_over_filter_on = false;
	          PlayMusicTrack(0);

            DelayedGoogleSignIn();
            // One free skip is added on the first visit each day, capped at AD_SKIP_LIMIT, and
            // not in ultimate_mode.
            if (!HasPlayedToday() && !ultimate_mode)
            {
              game_skips = Mathf.Min(AD_SKIP_LIMIT, game_skips+1);
              CreatePopup("1 FREE AD SKIP ADDED! (" + game_skips + " TOTAL)", "WELCOME BACK!", 5f, POPUP_OFFSET, true);
            }
          }
          break;
        case 1:
          // The extra menu_selection check skips confirms that land on no element.
          if (InputPressComplete(BACK_INDEX)  && menu_selection > -1)
		  {
			switch (menu_selection)
			{
				//CLASSIC
				case 0:
		            // Players of rank 1 or higher with no valid saved classic grid go to the
		            // score-advance picker. Everyone else starts a normal game with all advance
		            // values at zero.
		            if ((int)(game_rank) >= 1 && !grid_save_main.is_valid)
		            {
		              next_game_state = GameState.GS_SCORE_ADVANCE;
		              menu_state = 0;
		              menu_timer = -0.5f;
		            }
		            else
		            {
		              advance_score = 0;
		              advance_blocks = 0;
		              advance_diff = 0;
		              next_game_state = GameState.GS_GAMEPLAY;
		              gameplay_state = GameplayState.INIT;
		              gameplay_timer = -0.5f;
		            }

		            speed_mode = false;
		            ui_front.DestroyAll();
					AudioPlaySelect();
				break;

				//SPEED
				case 1:
		            // Speed mode needs rank 2 or higher for the picker and checks its own save
		            // slot, grid_save_speed.
		            if ((int)game_rank >= 2 && !grid_save_speed.is_valid)
		            {
		              next_game_state = GameState.GS_SCORE_ADVANCE;
		              menu_state = 0;
		              menu_timer = -0.5f;
		            }
		            else
		            {
		              advance_score = 0;
		              advance_blocks = 0;
		              advance_diff = 0;
		              next_game_state = GameState.GS_GAMEPLAY;
		              gameplay_state = GameplayState.INIT;
		              gameplay_timer = -0.5f;
		            }

		            speed_mode = true;
		            prev_td = 0f;
		            ui_front.DestroyAll();
					AudioPlaySelect();
				break;

				//OPTIONS
				case 4:
	                next_game_state = GameState.GS_OPTIONS;
	                menu_timer = -0.5f;
	                menu_state = 0;
					ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
					AudioPlaySelect();
				break;


				//HIGH SCORES
				case 5:
					next_game_state = GameState.GS_LEADERBOARD;
					menu_timer = -0.5f;
					menu_state = 0;
					ui_front.DestroyAllButType(UIElementType.GAME_TITLE);
					AudioPlaySelect();
				break;

				//WATCH AD
				case 6:
					// The ad is not shown immediately. State 3 waits 0.5 s first, then hands over
					// to state 2.
					menu_state = 3;
					menu_timer = 0f;
					AudioPlaySelect();
				break;

				//IN-APP PURCHASE
				case 7:
					menu_state = 9;
					menu_timer = 0f;
					AudioPlaySelect();
				break;

				case BACK_INDEX:
					// Back goes to state 10, which returns to state 1 on the next frame when
					// iap_status is NONE.
					menu_state = 10;
					menu_timer = 0f;
					FlashMenu();
				break;
			}
          }
          break;
        case 2:
          // State 2 polls the ad result each frame. It stays here until watching_complete or
          // watching_skipped is set.
          if (watching_complete)
          {
            // Once ad_bonuses reaches AD_BONUS_LIMIT, a completed ad only refreshes skips. Below
            // the limit it grants gems: ULTIMATE_GEMS in ultimate_mode, otherwise NORMAL_GEMS plus
            // skips.
            if (ad_bonuses >= AD_BONUS_LIMIT)
            {
              AddSkips();
              CreatePopup("AD SKIPS UPDATED (" + game_skips + " TOTAL)", "WATCHING COMPLETE", 3f, POPUP_OFFSET, true);
            }
            else
            {
              if (ultimate_mode)
              {
                AddGems(ULTIMATE_GEMS);
              CreatePopup(ULTIMATE_GEMS + " GEMS ADDED", "WATCHING COMPLETE", 3f, POPUP_OFFSET, true);
              }
              else
              {
              AddGems(NORMAL_GEMS);
              AddSkips();
              CreatePopup("GEMS ADDED, AD SKIPS UPDATED (" + game_skips + " TOTAL)", "WATCHING COMPLETE", 3f, POPUP_OFFSET, true);
              }
            }
            // Every completed watch counts toward AD_BONUS_LIMIT, including those past the limit.
            ad_bonuses++;
			AnalyticsEvent0(AnalyticsHandler.AD_FINISH_MAIN);
            AddBGFlash(0.7f);
            menu_state = 1;
            menu_timer = 0f;
          }
          else if (watching_skipped)
          {
            menu_state = 1;
            menu_timer = 0f;
          }
          break;
        case 3:
          if (menu_timer > 0.5f)
          {
            menu_state = 2;
            menu_timer = 0f;
			AnalyticsEvent0(AnalyticsHandler.AD_START_MAIN);
            ShowAd(true);
          }
          break;
        case 9:
          if (menu_timer > 0.5f)
          {
            // The purchase of product 0 is started and state 10 then waits on iap_status. The
            // status is set to ATTEMPT_TO_BUY before InitiatePurchase is called.
            menu_state = 10;
            AnalyticsEvent0(AnalyticsHandler.IAP_INITIATE);
            iap_status = IAPStatus.ATTEMPT_TO_BUY;
            game_manager.iap_manager.InitiatePurchase(0);
            purchase_attempt = true;
          }
          break;
        case 10:
          // ATTEMPT_TO_BUY keeps waiting, NONE returns to the menu, and FAILED shows a popup and
          // resets the status to NONE before returning. Any other status stays in state 10.
          switch (iap_status)
          {
            case IAPStatus.ATTEMPT_TO_BUY:
              break;
            case IAPStatus.NONE:
                AddBGFlash(0.7f);
              menu_state = 1;
              menu_timer = 0f;
              break;
            case IAPStatus.FAILED:
              CreatePopup("PURCHASE CANCELLED", string.Empty, 3f, POPUP_OFFSET, true);
				AnalyticsEvent0(AnalyticsHandler.IAP_FAILED);
              iap_status = IAPStatus.NONE;
              menu_state = 1;
              menu_timer = 0f;
              break;
          }
          break;
      }

      MenuUpdate();
    }

    public void MainBGUpdate()
    {
      // The grid fades only when not paused, so a paused game's board stays visible behind the
      // menus.
      if (!paused)
      {
        grid.FadeAwayGrid();
      }
    }

    /// <summary>
    /// Called at the end of every menu update. Order is grid fade, UI, camera, then background
    /// effects.
    /// </summary>
    public void MenuUpdate()
    {
      MainBGUpdate();
      ui_front.Update();
      camera.Update();
      BackgroundUpdate();
    }

    public void ResetParticles()
    {
      pm_front.DestroyAll();
      pm_back.DestroyAll();
      pm_add.DestroyAll();
      pm_ring.DestroyAll();
      pm_ring_add.DestroyAll();
    }

    public void MakeGamePause()
    {
      if (!paused && game_state == GameState.GS_GAMEPLAY && menu_state == 1)
      {
        menu_state = 0;
        menu_timer = 0f;
        paused = true;
		AudioPlayCycle();
      }
    }

    public void ReturnToMenu()
    {
      ui_front.DestroyAll();
      paused = false;
      next_game_state = GameState.GS_MAIN_MENU;
      menu_state = 0;
      menu_timer = 0f;
    }

    public void AddComboFlash(int combo)
    {
      // Adds 0.8 times the square root of the combo, clamped to 0-4. For example, combo 4 adds
      // 1.6, and combo 25 alone adds 4.0, reaching the cap.
      combo_flash = Mathf.Clamp(combo_flash + Mathf.Sqrt(combo) * 0.8f, 0f, 4f);
    }

    public void BackgroundUpdate()
    {
      // Flashes decay linearly in seconds: gem and skip flashes fall 2 per second, ad flash 1 per
      // second.
      gem_flash = Mathf.Max(0f, gem_flash - FRAMETIME_ACTUAL * 2f);
      // score_flash decays by 5% per call rather than per second, so 1.0 falls to about 0.36 after
      // 20 calls.
      score_flash =  score_flash * 0.95f;
      ad_flash = Mathf.Max(0f, ad_flash - FRAMETIME_ACTUAL);
      skip_flash = Mathf.Max(0f, skip_flash - FRAMETIME_ACTUAL * 2f);
      // Combo flash fades twice as fast while the grid is READY.
      combo_flash = Mathf.Max(0f, combo_flash - FRAMETIME_ACTUAL * (grid.state == GridState.READY ? 2f : 1f));

      if (danger_of_dying)
      {
        // danger_fade rises three times faster than it falls. It reaches 1 in about a third of a
        // second and drops back over a full second.
        danger_fade = Mathf.Min(1f, danger_fade + FRAMETIME_ACTUAL * 3f);
      }
      else
      {
        danger_fade = Mathf.Max(0f, danger_fade - FRAMETIME_ACTUAL);
      }
      // pulse_wave ramps 0 to 1 and wraps, once every 1/1.5 ≈ 0.67 seconds.
      pulse_wave = (pulse_wave + FRAMETIME_ACTUAL * 1.5f) % 1f;
      bg_flash = Mathf.Max(0f, bg_flash - FRAMETIME_ACTUAL);
      // Each pulse phase advances per frame scaled by FRAMETIME_RATIO, with speeds doubling from
      // pulse0 to pulse4. Its output maps the sine into the range 0 to 1.
      pulse0 = (pulse0 + 0.025f * FRAMETIME_RATIO) % DEGREES_360;
      pulse_out0 = 0.5f + 0.5f * Mathf.Sin(pulse0);
      pulse = (pulse + 0.05f * FRAMETIME_RATIO) % DEGREES_360;
      pulse_out = 0.5f + 0.5f * Mathf.Sin(pulse);
      pulse2 = (pulse2 + 0.1f * FRAMETIME_RATIO) % DEGREES_360;
      pulse_out2 = 0.5f + 0.5f * Mathf.Sin(pulse2);
      pulse4 = (pulse4 + 0.2f * FRAMETIME_RATIO) % DEGREES_360;
      pulse_out4 = 0.5f + 0.5f * Mathf.Sin(pulse4);
      
      // frame_counter_2 alternates 0 and 1, and frame_counter_3 cycles 0, 1, 2, giving every-other
      // and every-third frame phases.
      frame_counter_2 = 1 - frame_counter_2;
      frame_counter_3 = (frame_counter_3 + 1) % 3;
    }

    public void AdjustBGMusic()
    {
        PlayMusicTrack(1);
    }

    public void PlayGameplayMusicTrack()
    {
	    // Gameplay track indexes 0-4 map to music tracks 1-5, since track 0 is the main menu's.
	    // Any other index plays nothing.
	    switch (music_track_playing)
	    {
	    	case 0: PlayMusicTrack(1); break;
	    	case 1: PlayMusicTrack(2); break;
	    	case 2: PlayMusicTrack(3); break;
	    	case 3: PlayMusicTrack(4); break;
	    	case 4: PlayMusicTrack(5); break;
	    }
    }

    /// <summary>
    /// Counts the ad countdown once per move. Nothing happens when ultimate_mode is set.
    /// A countdown step needs both ad_timer above AD_TIMER and ad_timer_moves at or below zero.
    /// Each such move lowers ad_countdown_moves by one until it hits zero.
    /// </summary>
    public void MakeMove()
	{
      	if (!ultimate_mode)
      	{
	        // Moves that fail the check still lower ad_timer_moves, so the move gate opens after
	        // enough moves even before ad_timer passes AD_TIMER.
	        if (ad_timer > AD_TIMER && ad_timer_moves <= 0)
	        {
	          ad_countdown_moves--;
	          ad_flash = 1f;
	          if (ad_countdown_moves <= 0)
	          {
	            ad_flash += 0.2f;
	            // ad_after_timer is set to 15 whether the ad is skipped or shown.
	            ad_after_timer = 15f;
	            // The explanation popups appear only at tutorial stage FIRST_AD2 with exactly one
	            // skip. Advancing to FIRST_AD3 keeps them from repeating.
	            if (!ultimate_mode && game_skips == 1 && tutorial_state == TutorialState.FIRST_AD2)
	            {
	              CreatePopup("YOU GET ONE FREE AD SKIP PER DAY", "SLYDRIS 2 IS FREE", 6f, 50,false);
	              CreatePopup("NEXT AD WILL SHOW IN AROUND 5 MINUTES", string.Empty, 7f, 100, false);
	              tutorial_state = TutorialState.FIRST_AD3;
	            }

	            // A skip consumes one of game_skips and restarts the whole countdown: timer, move
	            // gate and move count.
	            if (game_skips > 0)
	            {
	              game_skips--;
	              skip_flash = 1f;
	              ad_timer = 0f;
	              ad_timer_moves = AD_MOVE_TIMER_MIN;
	              ad_countdown_moves = AD_MOVE_COUNT;
	              countdown_showing = false;
				  audio.PlayCue(AudioHandler.MENU_SKIP, 0.7f, 0.25f);
				  audio.PlayCue(AudioHandler.MENU_SKIP2, 0.6f, 0.25f);
	            }
	            else
	            {
	              // With no skips left, menu_state 5 is entered with a fresh timer, and the final
	              // cues play at full strength.
	              menu_state = 5;
	              menu_timer = 0f;
				  audio.PlayCue(AudioHandler.RISE, 0.8f - ad_countdown_moves * 0.15f,  0.5f - ad_countdown_moves * 0.05f);
              	audio.PlayCue(AudioHandler.COUNT_FINAL, 0.25f - ad_countdown_moves * 0.05f, 0.4f - ad_countdown_moves * 0.05f);
	            }
	          }
	          else
	          {
				// Cue arguments shrink as more moves remain. With 3 left, RISE gets 0.35 and 0.35
				// and COUNT_FINAL gets 0.10 and 0.25. Each later move raises them.
				audio.PlayCue(AudioHandler.RISE, 0.8f - ad_countdown_moves * 0.15f,  0.5f - ad_countdown_moves * 0.05f);
              	audio.PlayCue(AudioHandler.COUNT_FINAL, 0.25f - ad_countdown_moves * 0.05f, 0.4f - ad_countdown_moves * 0.05f);
	          }
	        }
	        else
	        {
			  ad_timer_moves--;
	        }
      	}
    }

  }
}
