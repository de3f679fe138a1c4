using UnityEngine;

namespace Ralvelia {
    public partial class RGame
    {
    #region UPDATE_SCRIPTS
        public void GameplayUpdate() {
            //GRID STUFF
            MouseSelectUpdate();
            // The timer advances before the state switch. A negative start value, such as the -0.5
            // set on play again, holds INIT back until the timer passes zero.
            gameplay_timer += FRAMETIME_ACTUAL;
            switch(gameplay_state) {
            case GameplayState.INIT: //initialize grid after a delay (allows transition animations to finish)
                
                if (gameplay_timer > 0.0f) {
                    //if appropriate, load up last saved grid
                    start_new_session = true;

                    easy_mode = false;

                    if (speed_mode) {
                        // Particle effects are switched off while the grid is rebuilt or loaded,
                        // so setup does not spawn effects. They come back on further down, once
                        // the grid is ready.
                        no_particles_effects = true;
                        LoadGridSaveData(grid_save_speed);
                        if (grid_save_speed.is_valid) {
                            start_new_session = false;
                            grid.state = GridState.READY;
                            audio.PlayCue((int)SoundEffect.game_start1, 0.3f, 0.2f); //resume version of game start cue
                            audio.PlayCue((int)SoundEffect.old_hit_general, 0.3f, 0.0f); //basic click
							// A resumed speed game gets half a second of grace, but only while the
							// clock is under 5 seconds, so it can never exceed 5.5 from this step.
							if (move_timer < 5.0f) move_timer += 0.5f;
                        }
                        
                    } else { //normal mode
                        no_particles_effects = true;
                        LoadGridSaveData(grid_save_main);
                        if (grid_save_main.is_valid) {
                            start_new_session = false;
                            grid.state = GridState.READY; 
                            audio.PlayCue((int)SoundEffect.game_start1, 0.3f, 0.2f); //resume version of game start cue
                            audio.PlayCue((int)SoundEffect.old_hit_general, 0.3f, 0.0f); //basic click
                            Debug.Log ("Loaded gridsavedata");
                        }               
                    }

                	// Both modes set this false when their save loads. It stays true only when no
                	// valid save exists.
                	if (start_new_session) { //cant load a game, so start entirely new session
                        Debug.Log("Started new game");
                		
                		difficulty = 0;
                        grid.InitGrid();
                        grid.AddInitialBlocks();

                        // advance_score, advance_blocks and advance_diff are zeroed on a normal
                        // play again. They only carry values when the player continues from the
                        // score advance screen.
                        game_score = advance_score; //advance_score initially starts at 0, but copied over from last session
                        grid.total_blocks_destroyed = advance_blocks;
                        difficulty = advance_diff;

                        grid.CalculateSubDifficulty(false);

                        if (tutorial_state == TutorialState.START) {
                            // A negative ad timer during the tutorial delays the first ad by an
                            // extra 90 seconds of play.
                            ad_timer = -90.0f;
                            audio.PlayCue((int)SoundEffect.game_start1, 0.15f, -0.2f);
                        } else {
                            // Otherwise, the carried-over ad timer is capped, so a new session
                            // never starts more than 135 seconds into the countdown.
                            ad_timer = Mathf.Min(ad_timer, 135.0f);
                            audio.PlayCue((int)SoundEffect.old_hit_general, 0.25f, -0.2f);
                            audio.PlayCue((int)SoundEffect.game_start1, 0.4f, 0.0f);
                        }
                        // Max keeps any larger move count already pending, but guarantees at least
                        // 5 moves before an ad.
                        ad_timer_moves = Mathf.Max(ad_timer_moves, 5); //5 moves from first ad
                        ad_countdown_moves = AD_MOVE_COUNT;
                        move_timer = 5.0f + 2.5f; //7.5 seconds
                    }

                    UpdateMusicTrack(true);

                    if ( randomize_colors ) MaybeRandomizeColors(true);
                    // Rounds the score down to a multiple of COLOR_SWITCH, then adds one more
                    // step. With a COLOR_SWITCH of 2000, a resumed score of 2500 gives a target of
                    // 4000. Integer division is what drops the remainder.
                    target_color_switch_score = ( game_score / COLOR_SWITCH ) * COLOR_SWITCH + COLOR_SWITCH;
                    
                    countdown_showing = false;
                    grid.UpdateMoveStates();
                    grid.UpdateDropAndDanger();
                    
                    no_particles_effects = false;
                    
                    danger_fade = 0.0f;
                    // Reset after use, so a later INIT decides again from the saves.
                    start_new_session = false;
                    score_flash = 0.0f;
                    
                    Debug.Log ("Game beginning -- Difficulty: "+difficulty+" Sub Difficulty: "+sub_difficulty);

                    // The HUD is created only if absent, so entering INIT from a state that
                    // already built it does not duplicate it.
                    if (ui_front.TypeExists(UIElementType.HUD)==false) //create score display for HUD (in case we debug and start from another state)
                        ui_front.CreateUIElement(Vector2.zero, UIManager.SORT_MEDIUM1, UIElementType.HUD);
                    
                    music_track_playing = mt_active;
                    PlayGameplayMusicTrack();
                    
                    gameplay_state = GameplayState.GAMEPLAY;
                }
                
                break;
            
            case GameplayState.GAMEPLAY:
                if (paused == false) { //ALLOW GAMEPLAY MENU DROP THROUGH HERE
                    //BUTTON PRESS CHECK ON GRID -- moving blocks or selecting
                
                    if (InputPressing() && menu_selection < 0) {
                        if (grid.state == GridState.READY) {
                            bool inp_press = InputPressed();
                            
                            UpdateGridMousePos(inp_press);
                            
                            if (inp_press) {
                                total_movex = 0;
                                UpdateGridHighlight();
                            }

                            // Only one cell of movement is applied per frame. Any remaining offset
                            // is picked up on later frames, when the position is recomputed.
                            if ( mouse_diff_posx <= -1 ) { //if we move the block and highlight mode constantly!
                                mouse_diff_posx = 0;
                                mouse_first_posx--;
                                if ( grid.MoveHighlighted(-1) ) {
                                    total_movex--;
                                    audio.PlayCue((int)SoundEffect.hit1, Random.Range (0.6f, 0.7f), -0.1f+Mathf.Abs(total_movex)*0.01f);
                                }
                            }
                            else if ( mouse_diff_posx >= +1 ) { //if we move the block and highlight mode constantly!
                                mouse_diff_posx = 0;
                                mouse_first_posx++;
                                if ( grid.MoveHighlighted(+1) ) {
                                    total_movex++;
                                    audio.PlayCue((int)SoundEffect.hit1, Random.Range (0.6f, 0.7f), -0.1f+Mathf.Abs(total_movex)*0.01f);
                                }
                            }
                        }
                    }
                    else if (InputPressComplete()) {
                        mouse_highlighting = false;
                        // A drag that ends where it started is not a move. The highlight is just
                        // cleared and no turn is used.
                        if (total_movex != 0) DropBlocks();
                        else grid.ClearHighlight(false);
                    }

                    //SPEED MODE UPDATE MOVE TIMER HERE
                    if (speed_mode && grid.state==GridState.READY) {
                        move_timer -= FRAMETIME_ACTUAL;
                        // The cast to int truncates, so this fires once per whole second crossed,
                        // not every frame. The cue only plays in the last six seconds, and its
                        // volume and pitch rise as the warning number falls.
                        if ((int)move_timer < move_timer_warning) {
                            move_timer_warning = (int)move_timer;
                            if (move_timer_warning < 6)
                                audio.PlayCue((int)SoundEffect.speed_warning1, 0.8f-move_timer_warning*0.15f, 0.1f-move_timer_warning*0.02f );
                        }
                        // When the clock runs out, the highlighted move is forced through
                        // DropBlocks. That also resets move_timer, so this fires once per timeout.
                        if (move_timer < 0.0f) {
                            audio.PlayCue((int)SoundEffect.speed_drop1, 1.0f, 0.0f );
                            DropBlocks();
                            AddBGFlash(1.0f);
                            camera.PlayShake(CameraShakeType.STANDARD_DROP, 1.5f);
                        }
                    }

                    //grid update if this is turned on
                    if (autoupdate_grid) {
                        grid.UpdateGrid();
                    }
                    
                    // Ad timers only run once the tutorial is past COLOR_LINE, so the tutorial itself
                    // never triggers ads.
                    if (tutorial_state > TutorialState.COLOR_LINE) {
                        ad_timer += FRAMETIME_ACTUAL;
                        ad_after_timer -= FRAMETIME_ACTUAL;
                    }

                    // An ad needs both the time limit and the move count to run out. Either one
                    // alone does nothing.
                    if (ad_timer > AD_TIMER && ad_timer_moves <= 0) { //if ad timer ends and no dice on ad moves yet
                        if (tutorial_state == TutorialState.FIRST_AD) {
                            // The ad-skip explanation only appears when the player holds exactly
                            // one skip at the first ad. Any other count ends the tutorial at once.
                            if (game_skips == 1) {
                                tutorial_state = TutorialState.FIRST_AD2;
                                if (!ultimate_mode)
                                {
                                    CreatePopup("ADS SHOW ONCE IN A WHILE", "SLYDRIS 2 IS FREE");
                                    CreatePopup("TAP ON COUNTDOWN FOR MORE INFO", "", 7.0f, 100.0f ); //explain gems/ad skip
                                }
                            }
                            else {
                                tutorial_state = TutorialState.DONE;
                            }
						}

                        // In ultimate mode the countdown never shows.
                        countdown_showing = !ultimate_mode;
					}
                    
                    // This is an exponential ease. Each frame it moves 10% of the way toward 1
                    // while shown, or decays by 10% while hidden.
                    if (show_drop_button) drop_button_fade = drop_button_fade*0.9f + 0.1f;
                    else drop_button_fade *= 0.9f;

                }
                // These run even while paused, so background effects and the HUD menu keep
                // updating.
                GridWaveEffect();
                HUDUpdate();

                break;
            
            case GameplayState.GAMEOVER_INIT:
				game_over_filter_on = true;
                AddBGFlash(1.5f);
				ui_front.DestroyAll();
                ui_front.CreateUIElement(Vector2.up*(-200), UIManager.SORT_HIGH3, UIElementType.GAME_OVER_POPUP, "", "", -1.0f);
                gameplay_state = GameplayState.GAMEOVER_ANIM;    
                gameplay_timer = 0.0f;
				// The game-over animation starts from row ROWS, one past the last row index.
				grid.game_over_destroy_row = ROWS;
                if (speed_mode) { //record score history for analytics
                    AnalyticsEvent1("game_over_speed", "score", game_score);
                    // The best score is compared and replaced in the same step. new_best_score
                    // keeps the result for the rate prompt in GameOverUpdate.
                    new_best_score = (game_score > best_score_speed);
                    best_score_speed = (new_best_score) ? game_score : best_score_speed;
                }
                else {
                    AnalyticsEvent1("game_over_normal", "score", game_score);
                    new_best_score = (game_score > best_score_normal);
                    best_score_normal = (new_best_score) ? game_score : best_score_normal;
                }
                if (game_score >= 5000) UnlockSpeedMode();
				achievements.AchieveAddValue((int)AchieveType.TOTAL_SCORE, game_score); //total score
				achievements.AchieveMax((int)AchieveType.BIG_SCORE, game_score); //best regular score
				achievements.AchieveAdd((int)AchieveType.GAMES_PLAYED); //games played
                SendGSLeaderboards();
                AddNewScore(game_score, speed_mode);
                // Clearing the save for the mode just played means the next INIT cannot resume a
                // finished game and starts fresh.
                if (speed_mode) grid_save_speed.is_valid = false; //can never resume a speed game (only 1 play :) )
                else grid_save_main.is_valid = false;
                audio.PlayCue((int)SoundEffect.game_start1, 1.0f, 0.0f); //the game start cue, played as the gameover anim begins (drop like a hammer)
                break;
            
            case GameplayState.GAMEOVER_ANIM: //gameover a few seconds pass here
                grid.UpdateGrid();
				grid.GameOverAnim(gameplay_timer*2.0f);
                if (gameplay_timer > 1.0f) {
                    // Integer division: a score of 1990 gives 99 gems, and scores under 20 give
                    // none.
                    game_session_gems = game_score / 20;
                    gameplay_state = GameplayState.GAMEOVER;
                    menu_timer = 0.0f;
                    menu_state = 0;
                    gems_doubled = false;
                    // The base gems are granted here. Choosing the double-gems ad later grants
                    // game_session_gems again in GameOverUpdate state 2, so the total doubles.
                    // gems_doubled starts false so that reward is tracked per game over.
                    AddGems(game_session_gems); //added here, before doubling
                }
                break;
            case GameplayState.GAMEOVER:
                grid.UpdateGrid();//continue animating everything with grid
                GameOverUpdate();
                break;
            }
            
            ui_front.Update();
            
            pm_front.UpdateSparkle();
            pm_back.UpdateSparkle();
            pm_add.UpdateSparkle();
            
            pm_ring.Update();
            pm_ring_add.Update();
            
            camera.Update();
            BackgroundUpdate();
        }

        public void UpdateGridMousePos(bool first_press) { //true = first_press, i.e. starting a drag action
            // Maps screen x to grid columns: x = -260 is column 0, and each GRID_SZ units is one
            // column. For y, 520 is row 0 and rows count upward as y falls by 65 units per row.
            mouse_gx = (mouse_position.x + 260.0f) / GRID_SZ;
            mouse_gy = (mouse_position.y - 520.0f) / -GRID_SZ;
            
            // Bounds only apply on the first press. During a drag, positions outside the grid are
            // still accepted so the block can keep following the finger.
            if ((mouse_gx > 0 && mouse_gx < COLS) || !first_press) {
                grid_mousex = (int)mouse_gx;
                if (first_press) {
                    mouse_first_posx = mouse_gx; //comparison float
                    mouse_diff_posx = 0;
                }
                else mouse_diff_posx = (int) (2*(mouse_gx-mouse_first_posx));
            }
            else {
                // -1 marks "no cell". UpdateGridHighlight rejects negative cells, so a press
                // outside the grid highlights nothing.
                mouse_gx = mouse_gy = grid_mousex = grid_mousey = -1;
                return;
            }

            
            if ((mouse_gy > 0 && mouse_gy < ROWS) || !first_press) {
                grid_mousey = (int)mouse_gy;
            }
            else {
                mouse_gx = mouse_gy = grid_mousex = grid_mousey = -1;
                return;
            }
        }

        public void UpdateGridHighlight() {
            mouse_highlighting = false;
            // Guards the cells array against the -1 "no cell" marker and positions past the grid
            // edge.
            if (grid_mousex > -1 && grid_mousey > -1 && grid_mousex < COLS && grid_mousey < ROWS) {
                
                if (grid.cells[grid_mousex, grid_mousey] == CellState.EMPTY) {
                    grid.HighlightBlockAtCell(grid_mousex, grid_mousey);
                }
                else {
                    grid.ClearHighlight(false);
                }
                
                // mouse_highlighting was cleared at the top of this method. This is true only if
                // the highlight call above set it.
                if (mouse_highlighting == false) { //if we havent highlighted anything...
                    grid.HighlightCloseBlockAtCell(grid_mousex, grid_mousey); //highlight the closest block to this area!
                }
                
                if (mouse_highlighting) audio.PlayCue((int)SoundEffect.block_touch, 0.5f, 0.0f); //std go cue
                else {
                    if (grid.BlockAtCellIsLocked(grid_mousex, grid_mousey)) audio.PlayCue((int)SoundEffect.ui_hit2, 0.25f, -0.25f); //locked block cue
                }
            }
        }
        
        public bool HasUnlockedSomething() {
            bool res = false;
            // Index 0 is skipped, so only items beyond the first count as unlocked.
            for (int i=1; i<cp_unlocked.Length; i++) res |= cp_unlocked[i];
            for (int i=1; i<mt_unlocked.Length; i++) res |= mt_unlocked[i];
            return res;
        }
        
        public void GameOverUpdate() {
            menu_timer += FRAMETIME_ACTUAL;
            // Multiplying by 0.9 each frame shrinks the leftover clock toward zero for the
            // game-over display.
            move_timer *= 0.9f; //slow down clock!
            
            switch (menu_state) {
            case 0: //just add menu to world
                if (menu_timer > 1.0f) {
                    has_unlocked_something = HasUnlockedSomething();
                    
                    game_manager.StopRecording(0.75f);
                    
                    if (!ui_front.TypeExists(UIElementType.GAME_OVER_POPUP))
                        ui_front.CreateUIElement(Vector2.up*(-200), UIManager.SORT_HIGH3, UIElementType.GAME_OVER_POPUP, "", "", -1.0f);
                    ui_front.CreateUIElement(Vector2.zero, UIManager.SORT_MEDIUM1, UIElementType.GAME_OVER_MENU);
                    menu_state = 1;
                    menu_timer = 0.0f;
                    show_game_over_rate = false;
                    if (game_over_rate_used == false) { //if game hasn't been rated
                        // A new best over 1000 prompts at once. Otherwise, only games scoring past
                        // COLOR_SWITCH count down toward a prompt.
                        if (new_best_score && game_score > 1000.0f) { //GAME OVER SHOW RATE US ON NEW TOP SCORE (ONLY ONCE)
                            show_game_over_rate = true;
                        }
                        else if (game_score > COLOR_SWITCH) { //no need to rate until the player has gotten out of the tutorial
                            game_over_rate_count--;
                            if (game_over_rate_count <= 0) {
                                // Random.Range with ints excludes the upper bound. The next rate
                                // prompt is 2 to 4 qualifying games away.
                                game_over_rate_count = Random.Range(2, 5);
                                show_game_over_rate = true;
                            }
                        }
                    }
                }    
                break;
            case 1:
                if (InputPressComplete(BACK_INDEX)) {
                    switch (menu_selection) {
                    case 0: //WATCH AD TO DOUBLE GEMS
                        // State 3 waits half a second, then moves to state 2 to watch the ad
                        // result. State 2 returns to 1 when the ad ends.
                        menu_state = 3; //going to this else 2's timer will end up going to rate us (this could be a problem)
                        menu_timer = 0.0f;
                        AudioPlaySelect();
                        break;
                    case 1: //SHARE
                        AnalyticsEvent0("share_game_over");
                        next_game_state = GameState.GS_SHARE; //go to share screen
                        menu_state = 0;
                        menu_timer = 0.0f;
                        ui_front.DestroyAll();
                        AudioPlaySelect();
                        break;
                    case 2: //PLAY AGAIN
                        // Higher ranks go through the score advance screen. Lower ranks restart
                        // directly with all carry-over values zeroed.
                        if ( (game_rank >= GameRank.PRO && !speed_mode) || game_rank >= GameRank.EXPERT ) {
                            next_game_state = GameState.GS_SCORE_ADVANCE;
                            menu_state = 0;
                            menu_timer = -0.5f; //slow transition
                        }
                        else {
                            advance_score = 0;
                            advance_blocks = 0;
                            advance_diff = 0;
                            next_game_state = GameState.GS_GAMEPLAY;
                            gameplay_state = GameplayState.INIT;
                            menu_state = 0;
                            menu_timer = 0.0f;
                            // A negative timer gives INIT a half-second delay before building the
                            // grid.
                            gameplay_timer = -0.5f; //slow down transition from gameplay
                            game_over_filter_on = false;
                        }
                        prev_td = 0.0f;
                        move_timer = 7.5f;
                        ui_front.DestroyAll();
                        AudioPlaySelect();
                        break;
                    case 3: //RATE US
                        AnalyticsEvent0("rate_game_over");
                        game_over_rate_used = true;
                        RateTheGame();
                        AudioPlaySelect();
                        AddBGFlash(0.7f);
                        break;
                    case BACK_INDEX: //MAIN MENU
                        // Progress is saved before leaving, so values earned this game over are
                        // kept.
                        SaveToDevice();
                        ReturnToMenu();
                        AudioPlaySelect();
                        break; 
                    }
                }
                break;
			case 2: //somehow you get here during ad sequence!!
				// Completion grants the same gem amount again. A skipped ad returns to the menu
				// without gems.
				if (watching_complete) {
					AddGems(game_session_gems);
					CreatePopup(game_session_gems+" MORE GEMS ADDED", "DOUBLE REWARD!", 3.0f, POPUP_OFFSET, true);
					AnalyticsEvent0("ad_finish_gameover");
					AddBGFlash(0.7f);
					menu_state = 1;
					menu_timer = 0.0f;
					gems_doubled = true;
				}
				else if (watching_skipped) {
					menu_state = 1;
					menu_timer = 0.0f;
				}
				break;
			case 3: //wait half a second and goto ad mode
				if (menu_timer > 0.5f) {
					menu_state = 2;
					menu_timer = 0.0f;
					AnalyticsEvent0("ad_start_gameover");
					ShowAd(true);
				}
				break;
			}
        }

        public void DropBlocks() { //drop all blocks that are highlighted-- cool stuff
			int row_of_move = grid.GetHighlightedBlockRow();
            // Moves on rows below 14 reset the counter for "top row only" moves. Only top-row
            // moves count toward the reminder.
            if (row_of_move < 14) {
                lower_line_move_count--;
                move_count_no_lower = 0;
            }
            else {
                move_count_no_lower++;
                // The popup is only attempted after 5 top-row moves in a row. On success, 3 are
                // taken off, so the reminder can return after 3 more such moves.
                if (move_count_no_lower >= 5 && CreateTutPopupMaybe("REMINDER", "YOU CAN MOVE ANY BLOCK ON ANY ROW", "NOT JUST THOSE ON THE TOP ROW", 6.0f)) {
                    move_count_no_lower -= 3;
                }
            }

            grid.MaybeShatter();

			// Shatter must run while the moved block is still highlighted, so the highlight is
			// cleared only afterwards.
			grid.ClearHighlight(true); //so shatter can cause break works on what is now the highlighted block, but the block dissapears
            // The grid leaves READY here. That stops input and the speed clock until the fall
            // finishes.
            grid.state = GridState.FALLING;
			grid.state_timer = 0.0f;
            grid.fall_amt = 1.0f;
            danger_of_dying = false;
            MakeMove();
            wfx_cycle = 0.0f;
            audio.PlayCue((int)SoundEffect.block_drop1, 0.5f, 0.0f);
            audio.PlayCue((int)SoundEffect.ui_touch2, 0.5f, 0.0f); //wave fx will be slowdown usually
            if (speed_mode) {
                // Warnings restart from 10 so the whole-second check in GameplayUpdate fires
                // again for each second of the new countdown.
                move_timer_warning = 10;
                // Each drop sets the next move's time to 5 seconds plus half of what was left,
                // kept between 5 and 10. With 3 seconds left, the next move gets 6.5. With 0
                // left, it gets 5. Fast play builds up spare time, but it never grows past 10.
                move_timer = Mathf.Clamp(5.0f + move_timer*0.5f, 5.0f, 10.0f);
            }
            game_manager.StartRecording();
        }

        public void UnlockSpeedMode() {
            // Unlocking only happens once. Repeat calls play no sound and show no popup.
            if (!speed_unlocked) {
                audio.PlayCue((int)SoundEffect.speed_unlocked1, 1.0f, 0.0f); //swipe card or something to unlock sound
                achievements.AchieveMax((int)AchieveType.SPEED_UNLOCKED, 1); 
                speed_unlocked = true;
                // The popup sits lower during gameplay than on other screens.
                CreatePopup("SPEED MODE UNLOCKED!", "", 5.0f, game_state == GameState.GS_GAMEPLAY ? -320.0f : -375.0f, false);
            }
        }
        
    //--------------------------------------------------------------------- HUD UPDATE
        public void HUDUpdate() {
            menu_timer += FRAMETIME_ACTUAL;
            switch (menu_state) {
            case 0: //just add menu to world in this state
                // With a negative menu_timer, recreating the HUD and unpausing wait until the
                // timer passes zero.
                if (menu_timer > 0.0f) {
                    if (ui_front.TypeExists(UIElementType.HUD)==false)
                        ui_front.CreateUIElement(Vector2.zero, UIManager.SORT_MEDIUM1, UIElementType.HUD);
                    menu_state = 1;
                    paused = false;
                }
                break;
            case 1:
                if (InputPressComplete(BACK_INDEX)) {
                    switch (menu_selection) {
                    // Case 0 and BACK_INDEX behave the same: both pause and open options.
                    case 0: case BACK_INDEX://MENU BUTTON OR MENU BUTTON "DEBUG BACK" == RESUMEBUTTON
                        next_game_state = GameState.GS_OPTIONS; //bit silly going to options first, but so be it
                        menu_state = 0;
                        menu_timer = 0.0f;
                        paused = true;
                        ui_front.DestroyAll();
                        AudioPlaySelect();
                        break;
                    case 1: //SHARE
                        AnalyticsEvent0("share_gameplay");
                        next_game_state = GameState.GS_SHARE;
                        menu_state = 0;
                        menu_timer = 0.0f;
                        tut_shown[(int)TutType.REPLAY] = true; //turn off this popup forever!
                        paused = true;
                        ui_front.DestroyAll();
                        AudioPlaySelect();
                        break;
                    case 2: //WATCH AD (ONLY POSSIBLE FROM AD BUTTON)
                        ui_front.DestroyAll();
                        menu_state = 2;
                        menu_timer = 0.0f;
                        paused = true;
                        AudioPlaySelect();
                        break;
                    case 3: //DROP BUTTON == BREAK BUTTON IN AD MODE
                        DropBlocks();
                        AudioPlayCycle();
                        break;
                    case 11: //SKIP BUTTON IN AD MODE
                        // Skipping spends a move without dropping any blocks.
                        MakeMove();
                        break;
                    case 12:
                        ad_timer += 60.0f; //60 SECONDS CLOSER TO NEXT AD
                        break;
                    case 13: //TEST GAME OVER -- QUICK RESUME GAME, INSTANTLY GO TO GAME OVER (I.E.: QUICK TEST)
                        Debug.Log("GAME OVER!");
                        
                        ui_front.DestroyAll();
                        game_session_gems = Random.Range(15, 51);
                        gameplay_state = GameplayState.GAMEOVER;
                        menu_timer = 0.0f;
                        menu_state = 0;
                        break;
                    }
                }
                break;
            case 2: //INITIAL AD PROMPT SCREEN!
                if (menu_timer > 0.5f) {
                    // Opening the ad menu ends the ad-skip tutorial steps for good.
                    if (tutorial_state == TutorialState.FIRST_AD2 || tutorial_state == TutorialState.FIRST_AD3) {
                        tutorial_state = TutorialState.DONE;
                    }
                    ui_front.CreateUIElement(Vector2.zero, UIManager.SORT_MEDIUM1, UIElementType.AD_MENU); //add ad menu next frame
                    menu_state = 3;
                    menu_timer = 0.0f;
                }
                break;
            case 3: //pick ad or iap
                if (InputPressComplete()) { 
                    if (menu_selection == BACK_INDEX) { //resume button
                        ui_front.DestroyAll();
                        menu_state = 0;
                        menu_timer = -0.5f; //TAKE A WHILE TO FADE OUT
                        AudioPlaySelect();
                    }
                    else if (menu_selection == 1) { //AD
                            menu_state = 7;
                            menu_timer = 0.0f;
                        AudioPlaySelect();
                    }
                    else if (menu_selection == 2) { //IAP
                        menu_state = 9;
                        menu_timer = 0.0f;
                        AudioPlaySelect();
                    }
                    else if (menu_selection == 8) { //RESTORE IAP
                        game_manager.iap_manager.RestorePurchases();
                        AudioPlayCycle();
                    }
                }
                break;
            case 5: //initiate skip move! exit AD menu
                // A skip waits until the grid has settled. WAITING_FOR_AD then blocks grid actions
                // until the ad returns.
                if (grid.state == GridState.READY) {
                    audio.PlayCue((int)SoundEffect.ad_warning, 1.0f, 1.0f); //AD SKIP
                    grid.state = GridState.WAITING_FOR_AD; //we are waiting to show ad, not to do anything in the grid (just waiting)
                    menu_state = 11;
                    menu_timer = 0.0f;
                }
                break;
            case 11: //wait half a second and goto ad mode
                if (menu_timer > 0.5f) {
                    menu_state = 6;
                    AnalyticsEvent0("inter_start");
                    ShowAd(false);
                }
                break;
            case 6: //during state 5's ad 
                // A finished or skipped ad resets both ad countdowns and hands the grid back in
                // READY.
                if (watching_complete || watching_skipped) {
                    ad_timer = 0;
					ad_countdown_moves = AD_MOVE_COUNT; //may not need RESET ON INIT
                    ad_timer_moves = AD_MOVE_TIMER_MIN; //autoreset
					countdown_showing = false;
                    menu_state = 1;
                    grid.state = GridState.READY; //continue game :)
                    if (!ultimate_mode && tutorial_state == TutorialState.FIRST_AD3 && game_skips < 1)
                    {
                        CreatePopup("ADS CAN BE REMOVED OR AVOIDED", "SLYDRIS 2 IS FREE");
                        CreatePopup("TAP ON THE ? FOR MORE INFO", "", 7.0f, 100.0f); //explain gems/ad skip
                    }
				}
				break;
                
            case 7: //return to ad-- bug version to prompt ads on in-game AD BUTTON "SEE AD" pressed
                if (menu_timer > 0.5f) { //give it some history for the history records...
                    menu_state = 8;
                    AnalyticsEvent0("ad_start_ingame");
                    ShowAd(true);
                }
                break;

            case 8: //after AD (payment ad gems + ad skip) 
                if (watching_complete) {
                    // Branch order matters. Once the bonus limit is reached, only skips are
                    // granted, even in ultimate mode.
                    if (ad_bonuses >= AD_BONUS_LIMIT)
                    {
                        AddSkips();
                        CreatePopup("AD SKIPS UPDATED ("+game_skips+" TOTAL)", "WATCHING COMPLETE", 3.0f, POPUP_OFFSET, true);
                    }
                    else if (ultimate_mode)
                    {
                        AddGems(ULTIMATE_GEMS);
                        CreatePopup(ULTIMATE_GEMS+" GEMS ADDED", "WATCHING COMPLETE", 3.0f, POPUP_OFFSET, true);
                    }
                    else { //10 gems and skip (overkill)
                        AddGems(NORMAL_GEMS);
                        AddSkips();
                        CreatePopup("GEMS ADDED, AD SKIPS UPDATED ("+game_skips+" TOTAL)", "WATCHING COMPLETE", 3.0f, POPUP_OFFSET, true);
                    }
                    // The bonus count rises on every completed ad, including those past the limit.
                    ad_bonuses++;
                    AnalyticsEvent0("ad_finish_game");
                    AddBGFlash(0.7f);
                    menu_state = 3;
                    menu_timer = 0.0f;
                }
                else if (watching_skipped) {
                    menu_state = 3;
                    menu_timer = 0.0f;
                }
                break;
                
            case 9: //get it?  IAP!  start in case IAP should be after short pause or delay, mimics ad flow for in-app purchase selection
                if (menu_timer > 0.5f) {
                    menu_state = 10;
                    AnalyticsEvent0(AnalyticsHandler.IAP_INITIATE);
                    iap_status = IAPStatus.ATTEMPT_TO_BUY;
                    game_manager.iap_manager.InitiatePurchase(0);

                    purchase_attempt = true;
                }
                break;
            case 10: //after IAP
                switch (iap_status) {
                // NONE counts as success here. While the purchase is pending, the status stays
                // ATTEMPT_TO_BUY and this state waits.
                case IAPStatus.NONE: //success
                    AddBGFlash(0.7f);
                    menu_state = 3;
                    menu_timer = 0.0f;
                    break;
                case IAPStatus.FAILED://if failed return back to ad/iap menu
                    CreatePopup("PURCHASE CANCELLED", "", 3.0f, POPUP_OFFSET, true);
                    AnalyticsEvent0(AnalyticsHandler.IAP_FAILED);
                    // The status is set back to NONE so the next purchase starts from a known
                    // state.
                    iap_status = IAPStatus.NONE;
                    menu_state = 3;
                    menu_timer = 0.0f;
                    break;
                }
                break;
            }
        }

        /// <summary>
        /// This mirrors the in-game ad and IAP flow, but returns to state 1 instead of 3. It calls
        /// MenuUpdate at the end to apply the selection.
        /// </summary>
        public void OptionsAdUpdate() { //inside options, only ad/iap menu
            MouseSelectUpdate();
            menu_timer += FRAMETIME_ACTUAL;
            switch (menu_state) {
            case 0: //intialize AD MENU
                if (menu_timer > 0.0f) {
                    ui_front.CreateUIElement(Vector2.zero, UIManager.SORT_MEDIUM2, UIElementType.AD_MENU);
                    menu_state = 1;
                    menu_timer = 0.0f;
                }
                break;
            case 1: //do AD MENU
                if (InputPressComplete(BACK_INDEX)) {
                    if (menu_selection == BACK_INDEX) { //resume button
                        // The title is kept while everything else is removed.
                        ui_front.DestroyAllButType(UIElementType.GAME_TITLE); //get rid of title so gameover gets put there only
                        next_game_state = GameState.GS_OPTIONS;
                        menu_state = 0;
                        menu_timer = -0.5f; //TAKE A WHILE TO FADE OUT
                        AudioPlaySelect();
                    }
                    else if (menu_selection == 1) { //AD
                            menu_state = 7;
                            menu_timer = 0.0f;
                        AudioPlaySelect();
                    }
                    else if (menu_selection == 2) { //IAP
                        menu_state = 9;
                        menu_timer = 0.0f;
                        AudioPlaySelect();
                    }
                    else if (menu_selection == 8) { //RESTORE IAP
                        game_manager.iap_manager.RestorePurchases();
                        AudioPlayCycle();
                    }
                }
                break;
            case 7: //return to ad-- bug version to prompt ads on in-game AD BUTTON "SEE AD" pressed
                if (menu_timer > 0.5f) { //give it some history for the history records...
                    menu_state = 8;
                    AnalyticsEvent0("ad_start_ingame");
                    ShowAd(true);
                }
                break;
            case 8: //after AD (payment ad gems) 
                if (watching_complete) {
                    if (ad_bonuses >= AD_BONUS_LIMIT)
                    {
                        AddSkips();
                        CreatePopup("AD SKIPS UPDATED ("+game_skips+" TOTAL)", "WATCHING COMPLETE", 3.0f, POPUP_OFFSET, true);
                    }
                    else if (ultimate_mode)
                    {
                        AddGems(ULTIMATE_GEMS);
                        CreatePopup(ULTIMATE_GEMS+" GEMS ADDED", "WATCHING COMPLETE", 3.0f, POPUP_OFFSET, true);
                    }
                    else { //10 gems and skip (overkill)
                        AddGems(NORMAL_GEMS);
                        AddSkips();
                        CreatePopup("GEMS ADDED, AD SKIPS UPDATED ("+game_skips+" TOTAL)", "WATCHING COMPLETE", 3.0f, POPUP_OFFSET, true);
                    }

                    ad_bonuses++;
                    AnalyticsEvent0("ad_finish_game");
                    AddBGFlash(0.7f);
                    menu_state = 1;
                    menu_timer = 0.0f;
                }
                else if (watching_skipped) {
                    menu_state = 1;
                    menu_timer = 0.0f;
                }
                break;
            case 9: //get it?  IAP!  start in case IAP should be after short pause or delay, mimics ad flow for in-app purchase selection
                if (menu_timer > 0.5f) {
                    menu_state = 10;
                    AnalyticsEvent0(AnalyticsHandler.IAP_INITIATE);
                    iap_status = IAPStatus.ATTEMPT_TO_BUY;
                    game_manager.iap_manager.InitiatePurchase(0);
                    
                    purchase_attempt = true;
                }
                break;
            case 10: //after IAP
                switch (iap_status) {
                case IAPStatus.NONE: //success
                    
                    AddBGFlash(0.7f);
                    menu_state = 1;
                    menu_timer = 0.0f;
                    break;
                case IAPStatus.FAILED: //if failed return back to ad/iap menu
                    CreatePopup("PURCHASE CANCELLED", "", 3.0f, POPUP_OFFSET, true);
                    AnalyticsEvent0(AnalyticsHandler.IAP_FAILED);
                    iap_status = IAPStatus.NONE;
                    menu_state = 1;
                    menu_timer = 0.0f;
                    break;
                }
                break;
            }
            MenuUpdate(); //map things to actual game
        }
    #endregion //UPDATE_SCRIPTS

    #region SAVE+LOAD

        public void InitGridSaveData() {
            grid_save_main = new GridSave();
            grid_save_speed = new GridSave();
        }
        
        public void LoadFromDevice() {
            // Any exception stops loading partway. Values read before the failure stay loaded, and
            // the rest keep their current defaults.
            try { //add try here because we dont want old savedata to go and crash any updates!
                // Each read passes the current value as the default, so a missing key leaves the
                // field unchanged.
                save_version = LocalGetInt("SV", save_version);

                DiskLoadGridData (grid_save_main, "M");
                DiskLoadGridData (grid_save_speed, "S");
            
                first_share = LocalGetBool("FS", first_share);           
                opened_newsletter = LocalGetBool("ON", opened_newsletter);
                speed_unlocked = LocalGetBool("SPD", speed_unlocked);
                
                randomize_colors = LocalGetBool("RDMC", randomize_colors);
                randomize_tracks = LocalGetBool("RDMT", randomize_tracks);
				last_played_doy = LocalGetInt("LPDOY", last_played_doy);
                low_power_mode = LocalGetBool("LOWPM", low_power_mode);
                
                tutorial_state = (TutorialState)LocalGetInt("TUT", (int)tutorial_state);
				// Any stored state at or below COLOR_LINE restarts the tutorial from START.
				if (tutorial_state <= TutorialState.COLOR_LINE) tutorial_state = TutorialState.START; //turn on tutorial mode...
                game_over_rate_count = LocalGetInt("GORC", game_over_rate_count);
                game_over_rate_used = LocalGetBool("GORU", game_over_rate_used);
                                
                game_gems = LocalGetInt("GG", game_gems);
                game_skips = LocalGetInt("GSK", game_skips);
                best_score_normal = LocalGetInt("BSN", best_score_normal);
                best_score_speed = LocalGetInt("BSS", best_score_speed);
				game_rank = (GameRank)LocalGetInt("RANK", (int)game_rank);
                cp_active = LocalGetInt("CPA", cp_active);
                mt_active = LocalGetInt("MTA", mt_active);

				// These counts must match the write loops in SaveToDevice, or keys will be missed
				// or stale.
				for (int i=0; i<5; i++) mt_unlocked[i] = LocalGetBool("MTU"+i, mt_unlocked[i]);
                for (int i=0; i<5; i++) cp_unlocked[i] = LocalGetBool("CPU"+i, cp_unlocked[i]);
                for (int i=0; i<MAX_SCORES; i++) {
                    scores_nrml[i] = LocalGetInt("SN"+i, scores_nrml[i]);
                    scores_spd[i] = LocalGetInt("SS"+i, scores_spd[i]);
                }

				for (int i=0; i<(int)TutType.NUM; i++) tut_shown[i] = LocalGetBool("TUTS"+i, tut_shown[i]);
				for (int i=0; i<(int)AchieveType.NUM_ACHIEVEMENTS; i++) {
					achievements.achieve_value[i] = LocalGetLong("AV"+i, achievements.achieve_value[i]);
					achievements.achieve_complete[i] = LocalGetBool("AC"+i, achievements.achieve_complete[i]);
				}
				option_volume_music = LocalGetInt("O_VMUS", option_volume_music);
				option_volume_sfx = LocalGetInt("O_VSFX", option_volume_sfx);
            }
            catch {
                Debug.Log("Couldn't load save data, sorry!");
                CreatePopup("SAVE DATA DID LOAD CORRECTLY, PLEASE EMAIL HELP@MAIL.EXAMPLE", "LOADING ERROR", 7.0f, POPUP_OFFSET, true);
            }
        }

        public void SaveToDevice(bool show_popup = false) { //show_popup = false, default
            // The save version written is always 0.
            LocalSetInt("SV", 0); //current version of save is stored
            DiskSaveGridData(grid_save_main, "M");
            DiskSaveGridData(grid_save_speed, "S");
            
            LocalSetBool("FS", first_share);
            LocalSetBool("ON", opened_newsletter);
            LocalSetBool("SPD", speed_unlocked);
            
            LocalSetBool("RDMC", randomize_colors);
            LocalSetBool("RDMT", randomize_tracks);
			LocalSetInt("LPDOY", last_played_doy);
            LocalSetBool("LOWPM", low_power_mode);
            
            LocalSetInt("GORC", game_over_rate_count);
            LocalSetBool("GORU", game_over_rate_used);
            LocalSetInt("TUT", (int)tutorial_state);
            for (int i=0; i<(int)TutType.NUM; i++) LocalSetBool("TUTS"+i, tut_shown[i]);
            
            LocalSetInt("GG", game_gems);
			LocalSetInt("RANK", (int)game_rank);
            LocalSetInt("GSK", game_skips);
            LocalSetInt("BSN", best_score_normal);
            LocalSetInt("BSS", best_score_speed);

			for (int i=0; i<5; i++) LocalSetBool("MTU"+i, mt_unlocked[i]);
            for (int i=0; i<5; i++) LocalSetBool("CPU"+i, cp_unlocked[i]);
            LocalSetInt("CPA", cp_active);
            LocalSetInt("MTA", mt_active);
            
            for (int i=0; i<MAX_SCORES; i++) {
                LocalSetInt("SN"+i, scores_nrml[i]);
                LocalSetInt("SS"+i, scores_spd[i]);
            }
			for (int i=0; i<(int)AchieveType.NUM_ACHIEVEMENTS; i++) {
				LocalSetLong("AV"+i, achievements.achieve_value[i]);
				LocalSetBool("AC"+i, achievements.achieve_complete[i]);
			}
			LocalSetInt("O_VMUS", option_volume_music);
			LocalSetInt("O_VSFX", option_volume_sfx);
            
            if (show_popup) {
                       
                    int new_ui = ui_front.CreateUIElement(Vector2.up*(UI_BOTTOM-55.0f) + Vector2.right*SCREEN_CENTER.x, UIManager.SORT_HIGH2, UIElementType.BASIC_TEXT, "SAVING...");
                    // A negative index means no element was created, so it is left alone.
                    if (new_ui > -1) {
                        ui_front.ui_element[new_ui].alpha = 1.0f;
                        ui_front.ui_element[new_ui].death_timer = 2.5f;
                    }
                
            }
			
            
            // Flushing once, after all the writes, commits the whole save together.
            LocalFlush();
        }
        
        /// <summary>
        /// Invalid saves only write the flag. Old cell keys stay on disk but are ignored, because
        /// loading checks is_valid first.
        /// </summary>
        public void DiskSaveGridData(GridSave gs, string prefix) {
            LocalSetBool(prefix + "IV", gs.is_valid);
            
            if (gs.is_valid) {
                for (int col=0; col<COLS; col++) {
                    for (int row=0; row<ROWS; row++) {
                        // Keys are built as prefix, column, row, for example "M" + 3 + 12 gives
                        // "M312". Columns stay single-digit (0 to 7), which keeps keys with
                        // two-digit rows distinct.
                        var pref_handle = prefix + col + row;
                        LocalSetBool(pref_handle + "BA", gs.blocks[col,row].alive);
                        // Colour, shape and type are only written for live cells. Dead cells keep
                        // whatever old values were stored.
                        if (gs.blocks[col,row].alive) {
                            LocalSetInt(pref_handle + "BC", (int)gs.blocks[col,row].color);
                            LocalSetInt(pref_handle + "BST", (int)gs.blocks[col,row].shape_type);
                            LocalSetInt(pref_handle + "BT", (int)gs.blocks[col,row].type);
                        }
                    }
                }
                
                for (int i=0; i<5; i++) LocalSetInt(prefix + "BKC" + i, (int)gs.breaker_colors[i]);
                LocalSetInt(prefix + "BRKCT", gs.breaker_count);
                LocalSetInt(prefix + "BUSCT", gs.buster_count);
                LocalSetInt(prefix + "LOKCT", gs.locked_count);
                LocalSetInt(prefix + "GRYCT", gs.gray_count);
                LocalSetInt(prefix + "PDI", gs.prev_drop_idx);
                LocalSetInt(prefix + "BUSCD", gs.buster_countdown);
                LocalSetInt(prefix + "LOKCD", gs.locked_row_countdown);
                LocalSetInt(prefix + "TBD", gs.total_blocks_destroyed);
                LocalSetInt(prefix + "DDS", gs.drop_destroy_streak);
                LocalSetInt(prefix + "GGS", gs.game_score);
                LocalSetInt(prefix + "GD", gs.difficulty);
            }
        }
    #endregion
    }
}
