/*
 * Runs the block puzzle board: a COLS×ROWS array of reusable Block slots, each holding the block
 * anchored at that cell, plus cell-occupancy arrays built from their shapes. UpdateGrid is a
 * per-frame state machine. FALLING drops blocks one row per pass until nothing moves. DESTROY
 * clears full rows and fires special blocks, and DESTROY_ANIM plays the clear. SPAWN scores the
 * drop, advances difficulty and the tutorial, and places new pieces in the top two rows, then the
 * board rests in READY. Fall and slide checks read prev_cells, a snapshot from UpdatePrevCells,
 * while moves write into cells, so the snapshot must be refreshed before each pass. Score, popups,
 * sound and effects go through the shared RGame object.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Ralvelia
{
	public class Grid
	{
		/// <summary>
		/// Row 0 is the floor: a drop moves a block to row-1, and new pieces enter with anchors on
		/// rows ROWS-2 and ROWS-1.
		/// </summary>
		public const int ROWS = 16;
		public const int COLS = 8;

		public RGame game;
		/// <summary>
		/// Indexed [col,row] by each block's anchor cell. A block's 3×3 shape array covers cells
		/// anchor-1 to anchor+1 on each axis, so shape[1,1] is the anchor cell itself. Moving a
		/// block copies it into the slot at its new anchor and marks the old slot not alive.
		/// </summary>
		public Block[,] blocks = new Block[COLS,ROWS];
		/// <summary>
		/// Occupancy derived from the live blocks' shapes; UpdateCellStates rebuilds it from
		/// scratch.
		/// </summary>
		public CellState[,] cells = new CellState[COLS,ROWS];
		/// <summary>
		/// Snapshot of cells that CanDrop and CanMoveLR test against, so a pass judges every block
		/// against the board as it stood before that pass moved anything.
		/// </summary>
		public CellState[,] prev_cells = new CellState[COLS,ROWS];

		public GridState state = GridState.FALLING;
		public int breaker_count = 0;
		/// <summary>
		/// FIFO queue of colours for breaker blocks earned by one-colour rows. breaker_count is its
		/// length, capped at the array size of 5, and AddDestroyerMaybe always takes index 0.
		/// </summary>
		public BlockColor[] breaker_colors = new BlockColor[5];
		/// <summary>
		/// Busters owed. AddBusterMaybe converts an existing piece when it finds a suitable one;
		/// otherwise the debt carries to a later spawn.
		/// </summary>
		public int buster_count = 0;
		/// <summary>
		/// Locked pieces owed. SPAWN adds one each time locked_row_countdown runs out, and
		/// AddRandomBlockStraight spends them.
		/// </summary>
		public int locked_count = 0;
		/// <summary>
		/// Locked blocks left to shatter before another buster is owed; see MaybeAddBusterCount.
		/// </summary>
		public int buster_countdown = 0;
		/// <summary>
		/// Rows left to clear before another locked piece is owed; DestroyFullRows takes one off
		/// per cleared row.
		/// </summary>
		public int locked_row_countdown = 0;
		public int total_blocks_destroyed;
		/// <summary>
		/// Consecutive spawns whose drop destroyed at least one block; drives the combo bonus in
		/// SPAWN.
		/// </summary>
		public int drop_destroy_streak;

		/// <summary>
		/// Moves (and gray shatters) made in the current fall pass; zero means the board has
		/// settled.
		/// </summary>
		public int	drop_count;
		/// <summary>
		/// Rows cleared by the latest DestroyFullRows. A non-zero value also forces an immediate
		/// fall pass in FALLING.
		/// </summary>
		public int	row_destroy_count;
		/// <summary>
		/// Seconds left in the current state; UpdateGrid subtracts RGame.FRAMETIME_ACTUAL every
		/// call.
		/// </summary>
		public float state_timer;
		/// <summary>
		/// Blocks and rows destroyed since the last spawn, summed over every cascade and scored
		/// together in SPAWN, then reset.
		/// </summary>
		public int drop_destroy_blocks;
        public int drop_destroy_rows;
        /// <summary>
        /// Highest row index holding any cell, 0 on an empty board. UpdateCellStates sets it, and
        /// spawning uses it to scale how many pieces arrive.
        /// </summary>
        public int highest_row;
        /// <summary>
        /// True when any cell in row index 7 is occupied; hides the drop button.
        /// </summary>
        public bool in_row8;
        public int color_line_attempts = 0;
        /// <summary>
        /// Added to fall_amt each fall tick. It goes negative after a row clear, which holds off
        /// the next fall step while it climbs back.
        /// </summary>
        public float fall_speed = 0f;
        public float fall_amt = 0f; // -1.0 - 1.0
        public const float DA_SPD = 0.03333f; // animation tick position speed (for wave)
        /// <summary>
        /// Next row whose destroy animation has not started yet in the current DESTROY_ANIM.
        /// </summary>
        public int next_destroy_anim_row;
        /// <summary>
        /// Lowest row already given a row-destroy effect by GameOverAnim; a row only gets the
        /// effect while it is below this value.
        /// </summary>
        public int game_over_destroy_row;

        /// <summary>
        /// Spawns left before a gray 2×2 may appear. The gray is only placed when a spawn pattern
        /// that calls AddGrayBlockMaybe runs while this is 0.
        /// </summary>
        public int gray_count = -1;
        /// <summary>
        /// Last spawn pattern chosen by CreateNewBlocks, used to reroll some back-to-back repeats.
        /// </summary>
        public int prev_drop_idx = -1;
        /// <summary>
        /// Per-spawn caps reset by CreateNewBlocks: how many more 3×1 pieces AddRandomBlockStraight
        /// may place, and how many 3×1 rolls past that cap become a 1×1 instead of a two-cell
        /// piece.
        /// </summary>
        public int three_count_max = 1;
        public int one_count_max = 1;
        /// <summary>
        /// Per-row colour tallies that block negation fills during DestroyFullRows.
        /// </summary>
        public int row_blue_count = 0;
        public int row_red_count = 0;
        /// <summary>
        /// Per-row flags rebuilt by each DestroyFullRows: rows caught by a buster and rows that
        /// were full.
        /// </summary>
        public bool[] busted_rows = new bool[ROWS];
        public bool[] full_rows = new bool[ROWS];
        /// <summary>
        /// When set, every live block of that colour is shattered at the next DestroyFullRows,
        /// which then clears the flag.
        /// </summary>
        public bool shatter_red = false;
        public bool shatter_blue = false;
        // shatter targets
        public bool[] shatter_rows = new bool[ROWS];
        /// <summary>
        /// Each flagged column has ShatterTouchingBlocks run on every one of its cells during
        /// DestroyFullRows, and is then unflagged.
        /// </summary>
        public bool[] shatter_cols = new bool[COLS];

        /// <summary>
        /// Chance that AddRandomBlockL places two smaller pieces instead of an L; it grows while
        /// the stack stays high.
        /// </summary>
        public float split_block = 0.05f;

        // col order for busters to appear
        int[] buster_col_order = new int[] {0, 7, 6, 1, 2, 5, 4, 3};

		/// <summary>
		/// Allocates one Block per cell once; the shown code afterwards only reuses these slots.
		/// InitGrid must run after the allocation because it writes alive on every slot.
		/// </summary>
		public Grid(RGame g)
		{
			game = g;

			// setup initial blocks
			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					blocks[col, row] = new Block(this, col, row);
				}
			}

			InitGrid();
		}

		/// <summary>
		/// Resets the board and counters for a new game and enters SPAWN after 0.7 s, so the first
		/// pieces come from the normal spawn step.
		/// </summary>
		public void InitGrid() {
			state = GridState.SPAWN;
			state_timer = 0.7f;

            shatter_blue = false;
            shatter_red = false;

			total_blocks_destroyed = 0;
			drop_destroy_streak = 0;
			breaker_count = 0;
			buster_count = 0;
			ResetGrayCount();

			// ResetGrayCount always returns at least 20, so this always adds 10: the first gray
			// waits 30 to 35+sub_difficulty spawns.
			if(gray_count > 10) {
				gray_count += 10;
			}

			buster_countdown = 3;
            locked_row_countdown = GetLockedRowCount();

			// clear grid first
			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					// Slots are only deactivated. Cells are cleared directly here because nothing
					// in this method calls UpdateCellStates.
					blocks[col, row].alive = false;
					cells[col, row] = CellState.EMPTY;
				}
			}

			// update prevcells
			UpdatePrevCells();
		}

		/// <summary>
		/// Advances the board by one frame. The snapshot taken at the top is what CanDrop reads
		/// during this frame's fall pass.
		/// </summary>
		public void UpdateGrid() {
			
			// Move all prev cells into current, used for deciding when to play effects
			UpdatePrevCells();
			
			state_timer -= RGame.FRAMETIME_ACTUAL;

			switch(state) {
				case GridState.FALLING:
					// drop blocks down 1 slowly
					if(state_timer <= 0f) {

						drop_count = 0;
                        // Speed rises by 0.03×slowdown_amount per tick, scaled by FRAMETIME_RATIO,
                        // up to half of slowdown_amount. With both factors at 1 and starting from
                        // 0, it reaches the 0.5 cap on the 17th tick; from the -0.04 left by a
                        // four-row clear it turns positive on the second tick.
                        fall_speed = Mathf.Min(0.5f * game.slowdown_amount, fall_speed + game.slowdown_amount * 0.03f * RGame.FRAMETIME_RATIO);
                        fall_amt += fall_speed;

                        // A pass runs when fall_amt reaches a whole row, or at once after a row
                        // clear whatever fall_amt is.
                        if(row_destroy_count > 0 || fall_amt >= 1f) {

                            // drop blocks
                            for(int col=0; col < COLS; col++) {
                                // Rows are visited bottom to top, so a block moved down to row-1
                                // is not visited again this pass and each block falls at most one
                                // row per pass.
                                for(int row=0; row < ROWS; row++) {
                                    if(blocks[col, row].alive) {
                                        MaybeDropBlock(blocks[col, row]);
                                    }
                                }
                            }

                            // Keeps the remainder, so a speed of 0.3 yields a pass roughly every
                            // third or fourth tick.
                            fall_amt--;
						
						    // reset row_destroy_count
						    row_destroy_count = 0;

						    // no blocks were dropped, move onto next state 
						    if(drop_count == 0) {
							    // Settled only when a pass moves nothing. MaybeDropBlock also
							    // counts gray shatters, so an impact keeps the board in FALLING
							    // for another pass.
							    state = GridState.DESTROY;
							    state_timer = 0.1f;
						    }
                        }
					}
					

					break;
				case GridState.DESTROY:

					if(state_timer <= 0f) {

                        // Cleared before DestroyFullRows, which adds one per cleared row.
                        row_destroy_count = 0;

						// Destroy rows
						DestroyFullRows();

						// show animation
						if(row_destroy_count > 0) {
                            game.achievements.AchieveAddValue((int)AchieveType.ROWS_DESTROYED, row_destroy_count);

							drop_destroy_rows += row_destroy_count;

                            fall_amt = 1f; // immediately force drop on next state
                            // Speed after a clear is -0.02×sqrt(rows): 1 row gives -0.02 and 4
                            // rows give -0.04, so bigger clears pause longer before the following
                            // fall.
                            fall_speed = Mathf.Sqrt(row_destroy_count) * -0.02f;
                        }

                        // play cell variant destroy animations, full rows will get destroyed in next state animation

                        // update cell states
                        UpdateCellStates();	

						// go to next animation state
						next_destroy_anim_row = 0; // reset animations
						state = GridState.DESTROY_ANIM;

                        // Gives exactly one DA_SPD slot per occupied row, so UpdateDestroyAnim
                        // reaches highest_row as the timer runs out.
                        state_timer = row_destroy_count > 0 ? DA_SPD * (highest_row + 1) : 0f;

					}

					break;
				case GridState.DESTROY_ANIM:
				
					// play partial destroy animation to all blocks marked to be destroyed
                    UpdateDestroyAnim(); 

					// destroy anim done, finalize state
					if(state_timer <= 0f) {

                        // if still rows to destroy, play more row destroy anims
                        if(row_destroy_count > 0) {
                            // Rows were cleared in this round, so the board falls again and is
                            // retested. With no clear the cascade is over and the drop is scored
                            // in SPAWN.
                            state = GridState.FALLING;
                            state_timer = 0f;
                        } 
                        // no more rows to destroy, play drop scoring
                        else {
                            state = GridState.SPAWN;
                            state_timer = 0.1f;
                        }
                            
                        // Keeps a negative post-clear speed but drops any positive speed to 0, so
                        // the next fall starts from rest or slower.
                        fall_speed = Mathf.Min(0f, fall_speed);
					}
					
					break;
				case GridState.SPAWN:

					// spawning done, create new rows
					if(state_timer <= 0f) {

                        // Anything left in the top row once the cascade ends finishes the game
                        // before any scoring or spawning.
                        if (!IsTopRowClear())
                        {
                            // game over man!!!
                            Debug.Log("GAME OVER MAN!");

                            if (drop_destroy_blocks > 0)
                            {
                                Debug.LogError("WTF: You destroyed blocks but died? HOW!");
                                Debug.Break();
                            }

                            game.gameplay_state = GameplayState.GAMEOVER_INIT;
                            state = GridState.GAMEOVER;
                            break;
                        }

                        // prev_score lets the popup show drop score and combo bonus as one sum.
                        int prev_score = game.game_score;

                        // calculate score for drop
                        game.game_score += CalculateScore(drop_destroy_blocks, drop_destroy_rows);

                        // Combo bonus is 4 points for each consecutive scoring drop after the
                        // first: the third in a row adds 8. A drop that destroys nothing resets
                        // the streak.
                        if(drop_destroy_blocks > 0) {
                            drop_destroy_streak++;

                            // add extra points for combos
                            if(drop_destroy_streak > 1) {
                                game.game_score += (drop_destroy_streak-1)*4;
                            }
                        }
                        else {
                            drop_destroy_streak = 0;
                        }

                        int score_added = game.game_score - prev_score;
                        // Popups and colour changes appear only after the tutorial. score_flash
                        // grows by 0.03 per point plus 0.3, so a 24-point drop adds 1.02.
                        if(score_added > 0 && game.tutorial_state > TutorialState.COLOR_LINE) {
                            game.score_flash += (score_added+10)*0.03f;
                            game.last_score_increase = score_added;
                            game.CreateScorePopup("+" + RUtility.ConvertToScore(score_added), 2.5f + score_added*0.005f);
                            game.CreateAwesomePopup(score_added);

                            // change game colors
                            game.MaybeRandomizeColors(false);
                        }

                        // flash to share button
                        if(drop_destroy_rows > 3) {
                            // More than three rows in one drop flashes the share button at 0.3
                            // plus 0.1 per row, e.g. 0.8 for 5 rows; it keeps flashing only when
                            // that drop scored 100 or more.
                            game.share_flash = 0.3f + drop_destroy_rows*0.1f;
                            game.share_flashing = score_added >= 100;
                        }
                        else {
                            game.share_flashing = false;
                        }

                        // add drop destroyed blocks to total blocks destroyed
                        total_blocks_destroyed += drop_destroy_blocks;

                        // reset destroyed per drop
                        drop_destroy_blocks = 0;
                        drop_destroy_rows = 0;

                        // update sub difficulty
                        if (game.difficulty == 0 && total_blocks_destroyed >= 600)
                        {
                            // Crossing 600 total blocks destroyed moves from difficulty 0 to 1 and
                            // turns easy mode off. The 1200 step below works the same way. On a
                            // spawn where neither step fires, the sub-difficulty is recomputed
                            // instead.
                            game.difficulty = 1;
                            game.easy_mode = false; // force no easy mode
                            game.sub_difficulty = 0;
                            game.CreatePopup("MEDIUM DIFFICULTY!", "", 3f, -300f, true);
                            game.audio.PlayCue((int)SoundEffect.difficulty_up1, 0.8f, 0.1f);
                        }
                        else if (game.difficulty == 1 && total_blocks_destroyed >= 1200)
                        {
                            game.difficulty = 2;
                            game.sub_difficulty = 0;
                            game.CreatePopup("HIGH DIFFICULTY!!", "", 3f, -300f, true);
                            game.audio.PlayCue((int)SoundEffect.difficulty_up1, 1f, 0);
                        }
                        else 
                        {
                            // sub difficulty 
                            CalculateSubDifficulty(true);
                        }

                        // reset locked counter
                        if(locked_row_countdown <= 0) {
                            // When enough rows have been cleared, one locked piece is owed and a
                            // fresh wait is drawn for the next one.
                            locked_row_countdown = GetLockedRowCount();
                            locked_count++;
                        }

                        // are we done with tutorial, if so switch over
                        if(game.tutorial_state < TutorialState.COLOR_LINE && total_blocks_destroyed > 0) {
                            // Clearing any block in an early tutorial step advances to the next
                            // step after 1 s. The board is emptied here, and TUTORIAL_SWITCH lays
                            // out the next step's blocks.
                            state = GridState.TUTORIAL_SWITCH;
                            state_timer = 1.0f;
                            total_blocks_destroyed = 0;
                            DestroyAllBlocks();

                            int uie = game.ui_front.CreateUIElement(Vector2.up*100, UIManager.SORT_HIGH3, UIElementType.AWESOME_POPUP, "GOOD JOB!", "", 2);
                            if(uie > -1) {
                                game.ui_front.ui_element[uie].size_scale = 1f;
                            }
                        }
                        // color match, if you suck at it, then switch over anyway. if you're good at it, finished after row break
                        else if(game.tutorial_state == TutorialState.COLOR_LINE) {
                            // The colour-line step ends after three spawns or on the first clear,
                            // whichever comes first; only a clear earns the praise popup.
                            // state_timer is already at or below zero here, so TUTORIAL_SWITCH
                            // acts on the next frame.
                            color_line_attempts++;
                            if(color_line_attempts >= 3 || total_blocks_destroyed > 0) {
                                state = GridState.TUTORIAL_SWITCH;

                                if(total_blocks_destroyed > 0) {
                                    int uie = game.ui_front.CreateUIElement(Vector2.up*100, UIManager.SORT_HIGH3, UIElementType.AWESOME_POPUP, "GOOD JOB!", "", 2);
                                    if(uie > -1) {
                                        game.ui_front.ui_element[uie].size_scale = 1f;
                                    }
                                }
                            }
                            else {
                                state = GridState.READY;
                                state_timer = 0.1f;
                            }
                        } 
                        else {
                            state = GridState.READY;
                            state_timer = 0.1f;
                        }

                        // From the colour-line step on, every spawn brings new pieces, except when
                        // switching tutorial steps, where TUTORIAL_SWITCH places its own.
                        if(game.tutorial_state >= TutorialState.COLOR_LINE && state != GridState.TUTORIAL_SWITCH) {
                            // give new blocks
                            CreateNewBlocks(game.difficulty);

                            game.audio.PlayCue((int)SoundEffect.block_appear2, 0.6f, -0.2f);
                        }

                        // save game grid
                        if(game.tutorial_state > TutorialState.COLOR_LINE) {
                            // Saves into the speed-mode or main slot after each spawn once the
                            // tutorial is past the colour line.
                            game.SaveGridSaveData(game.speed_mode ? game.grid_save_speed : game.grid_save_main);
                        }

                        // Runs after the new pieces are added. AreYouInDanger reads cells, which
                        // AddNewBlock has already written, while in_row8 still comes from the last
                        // UpdateCellStates.
                        UpdateDropAndDanger();

                        // reset was_in_danger
                        game.was_in_danger2 = game.was_in_danger;
                        game.was_in_danger = game.danger_of_dying;

                        // record replay frame using total move ability
                        game.total_movex = 0;
                        // Recording stops at each settled spawn. UpdateMoveStates then sets
                        // can_move for every live block, including the new pieces that AddNewBlock
                        // left at false.
                        game.game_manager.StopRecording(1.25f);          

                        // update move states
                        UpdateMoveStates();
					}

					break;
                case GridState.TUTORIAL_SWITCH:

                    // let blocks destroy
                    if(state_timer < 0.0f) {

                        // Each pass advances one tutorial step and lays out its practice board.
                        // Finishing the colour-line step instead resets the counters and score and
                        // starts normal play with regular spawns.
                        switch(game.tutorial_state) {
                            case TutorialState.START:
                                game.tutorial_state = TutorialState.SLIDE_ANY;
                                AddTutBlocks(1);
                                break;
                            case TutorialState.SLIDE_ANY:
                                game.tutorial_state = TutorialState.SLIDE_ANY2;
                                AddTutBlocks(2);
                                break;
                            case TutorialState.SLIDE_ANY2:
                                game.tutorial_state = TutorialState.COLOR_LINE;
                                color_line_attempts = 0;
                                AddTutBlocks(3);
                                break;
                            case TutorialState.COLOR_LINE:
                                game.AddBGFlash(0.75f);
                                game.tutorial_state = TutorialState.FIRST_AD;
                                game.ui_front.DestroyType(UIElementType.TUTORIAL_POPUP);
                                game.CreatePopup("LET'S PLAY SLYDRIS 2!", "GAME ON", 3f, -300f, true);

                                // reset everything
                                buster_count = 0;
                                // This branch resets the counters itself rather than calling
                                // InitGrid, which would also clear the board; buster_countdown
                                // starts at 2 here, not 3.
                                buster_countdown = 2;
                                locked_row_countdown = GetLockedRowCount();
                                locked_count = 0;
                                ResetGrayCount();
                                total_blocks_destroyed = 0;
                                drop_destroy_streak = 0;
                                game.game_score = 0;

                                CreateNewBlocks(game.difficulty);
                                break;
                            case TutorialState.FIRST_AD:                            
                                break;
                        }

                        // Rebuilds cells, highest_row and in_row8 from the new layout before play
                        // resumes in READY.
                        UpdateCellStates();
                        state = GridState.READY;
                    }
                    break;
				case GridState.GAMEOVER:
					// do nothing
					break;
				case GridState.READY:
					// do nothing
					break;
			}
		}

        /// <summary>
        /// Sub-difficulty only moves at difficulty 2. There it rises by one per 300 blocks past
        /// 1500 and stops at 10. Below difficulty 2 it stays 0, and a player at difficulty 0,
        /// outside speed mode, with a best normal score under 800 is put into easy mode.
        /// </summary>
        public void CalculateSubDifficulty(bool can_show_popup = false)
        {
            if (game.difficulty < 2)
            {
                game.sub_difficulty = 0;

                // force easy mode on
                if(game.best_score_normal < 800 && !game.speed_mode && game.difficulty == 0) {
                    game.easy_mode = true;
                }
            }
            else if (game.sub_difficulty < 10)
            {
                // max SUBDIFFICULTY is 10. 300 blocks per sub_difficulty tick
                int prev_sub_diff = game.sub_difficulty;
                // Integer division truncates toward zero, so totals under 1800 give 0: 2150 gives
                // 650/300 = 2, and 1300 gives -200/300 = 0.
                game.sub_difficulty = Mathf.Clamp((total_blocks_destroyed - 1500) / 300, 0, 10);

                // A rise to 10 shows the popup when allowed; smaller rises are only logged. Once
                // at 10, the enclosing branch is skipped.
                if (prev_sub_diff < game.sub_difficulty)
                {
                    if (can_show_popup && game.sub_difficulty >= 10)
                    {
                        game.CreatePopup("MAX DIFFICULTY!!!", "", 3f, -300f, true);
                        game.audio.PlayCue((int)SoundEffect.difficulty_up1, 1.1f, -0.1f);
                    }

                    Debug.Log("Sub difficulty up: " + game.sub_difficulty);
                }
            }
        }

		// returns the row of the first highlighted block found, or -1
		public int GetHighlightedBlockRow() {

			// Scans column by column, so with several highlighted blocks the leftmost column wins.
			// The row returned is the block's anchor row.
			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					if(blocks[col, row].highlight)
						return row;
				}
			}

			return -1;
		}

		/// <summary>
		/// Removes every live block with its game-over effect but does not itself rebuild cells;
		/// the UpdateCellStates in TUTORIAL_SWITCH does that after the tutorial path calls this.
		/// </summary>
		public void DestroyAllBlocks()
        {
            for (int col = 0; col < COLS; col++)
            {
                for (int row = 0; row < ROWS; row++)
                {
                    if (blocks[col, row].alive)
                    {
                        blocks[col, row].alive = false; // because its added back on state spawn setup
                        blocks[col, row].DestroyGameOver();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the drop-button flag and the danger flag on RGame. While in danger, each call
        /// requests the danger tip and plays the warning sound through its cooldown.
        /// </summary>
        public void UpdateDropAndDanger()
        {
            // update if drop button should appear
            game.show_drop_button = !in_row8 && game.tutorial_state > TutorialState.COLOR_LINE;

            game.danger_of_dying = AreYouInDanger();

            // are we in danger of dying?
            if (game.danger_of_dying)
            {
                game.CreateTutPopup2(TutType.DANGER);
                game.PlaySoundCooldown(SoundEffect.danger1, 0.8f, UnityEngine.Random.Range(0.1f, 0.2f), 0.05f);
            }
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper one: difficulty 0 gives 15–19 rows,
        /// difficulty 2 gives 9–11, or 8–10 at sub-difficulty 10. Any other difficulty value falls
        /// back to the difficulty 0 range.
        /// </summary>
        public int GetLockedRowCount()
        {
            // how long before next locked block appear
            switch (game.difficulty)
            {
                default:
                case 0:
                    return UnityEngine.Random.Range(15, 20);
                case 1:
                    // Range's upper bound is exclusive, so this gives 12 to 15.
                    return UnityEngine.Random.Range(12, 16);
                case 2:
                    if (game.sub_difficulty < 10)
                        return UnityEngine.Random.Range(9, 12);
                    else
                        return UnityEngine.Random.Range(8, 11);
            }
        }

        /// <summary>
        /// Danger means row indices 12 and 13 both hold at least one occupied cell. A completely
        /// empty row in either returns false at once.
        /// </summary>
        public bool AreYouInDanger()
        {
            for(int row = 12; row < 14; row++) {
                int num_open = 0;

                for (int col = 0; col < COLS; col++)
                {
                    if (cells[col, row] == CellState.EMPTY)
                    {
                        num_open++;
                    }
                }

                if (num_open == COLS)
                    return false;
            }

            return true;
        }

        // expand animation phase
        public void UpdateDestroyAnim() {

            // Called every DESTROY_ANIM frame. Lower rows meet the timer test first, so rows start
            // in order from the bottom, and next_destroy_anim_row makes sure each row starts only
            // once.
            for(int row = next_destroy_anim_row; row < ROWS; row++) {
                // Rows animate from the bottom up. Row r starts once state_timer falls below
                // (highest_row+1-r)*DA_SPD; for example, with highest_row 5 row 0 starts at once
                // and row 5 starts 5 DA_SPD later.
                if(state_timer < (highest_row+1 - row)*DA_SPD) {

                    for(int col = 0; col < COLS; col++) {
                        blocks[col, row].PlayDestroyAnim();
                    }

                    next_destroy_anim_row++;
                }
            }
        }

		/// <summary>
		/// For each highlighted live gray block, shatters multi-cell blocks touching the two cells
		/// directly under its bottom row, then plays one impact effect per gray block that hit
		/// something.
		/// </summary>
		public void MaybeShatter() {
			// check if we should make blocks shatter across unsupported blocks	
			
			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					if(blocks[col, row].alive && blocks[col, row].highlight) {

						// check for gray blocks
						Block b = blocks[col, row];

						if(b.type == BlockType.GRAY) {
							bool shatter = false;
							
							if(b.shape[1,1] && ShatterTouchingBlocks(b.col, b.row-1)) {
								shatter = true;
							}
							
							if(b.shape[2,1] && ShatterTouchingBlocks(b.col+1, b.row-1)) {
								shatter = true;
							}
							
							// play effect
							if(shatter) {
								PlayShatterDownEffect(b);
							}
						}
					}
				}
			}
		}

		public void PlayShatterDownEffect(Block b) {

            game.AddSlowMoTime(0.01f);

            b.landing_glow += 1f;
            b.CreateShatterEffectDown();

            // The fall restarts from rest after a gray impact.
            fall_speed = 0f;

			// play cue

            game.PlaySoundCooldown(SoundEffect.gray_destroy2, 0.5f, 0, 0.05f);
		}

		/// <summary>
		/// Each row past the first adds half the block count again: 16 blocks over 2 rows gives 1.5
		/// × 16.001, truncated to 24. The 0.001 lifts products that should be whole above
		/// truncation by the cast. With 0 rows the multiplier is 0.5, and 0 blocks always scores 0.
		/// </summary>
		public int CalculateScore(int blocks, int rows) {
			float mult = 1f + (rows-1)*0.5f;
			return (int)(mult * (blocks+0.001f));
		}

        public bool IsTopRowClear()
        {
            int row = ROWS - 1;
            for (int col = 0; col < COLS; col ++)
            {
                if (cells[col, row] != CellState.EMPTY)
                    return false;
            }

            return true;
        }

		/// <summary>
		/// Copies cells into prev_cells first because CanMoveLR reads prev_cells; otherwise
		/// can_move would be judged against an older board.
		/// </summary>
		public void UpdateMoveStates() {
			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					prev_cells[col, row] = cells[col, row];
				}
			}

			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					if(blocks[col, row].alive) {

						blocks[col, row].can_move = CanBlockMove(blocks[col, row]);
						
					}
				}
			}
		}

		/// <summary>
		/// Saves the old cells into prev_cells, rebuilds cells from the live blocks' shapes, then
		/// derives highest_row and in_row8 from the result.
		/// </summary>
		public void UpdateCellStates(bool update_prev = false) {

			UpdatePrevCells();

			// Clear all cells first
			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					cells[col, row] = CellState.EMPTY;
				}
			}
			
			// Add grid-space for each block
			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					if(blocks[col,row].alive) {
						blocks[col, row].AddShapeToGrid();
					}
				}
			}

            // highest_row ends at 0 both for an empty board and for one that only uses row 0.
            highest_row = 0;
            in_row8 = false;

            for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
                    if(cells[col, row] != CellState.EMPTY) {

                        if(row == 7)
                            in_row8 = true;

                        highest_row = (highest_row > row) ? highest_row : row;
                    }
                }
            }

		}

		/// <summary>
		/// Besides taking the snapshot, this decays every block's glow (×0.93) and outline (×0.95)
		/// and fades new blocks in at 2 per second of frame time, up to 1. These effects apply once
		/// per call, and a DESTROY frame calls this twice (directly and through UpdateCellStates).
		/// </summary>
		public void UpdatePrevCells() {

			for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {
					prev_cells[col, row] = cells[col, row];
                    blocks[col, row].landing_glow *= 0.93f; // fade out

                    blocks[col, row].outline_boost *= 0.95f;

                    if(blocks[col, row].create_fade < 1f) {
                        blocks[col, row].create_fade = Mathf.Min(1f, blocks[col, row].create_fade + RGame.FRAMETIME_ACTUAL*2f);
                    }
				}
			}
		}

        /// <summary>
        /// Reverse of the fade-in: create_fade falls at (row+10)/15 per second, about 0.67 for row
        /// 0 and 1.67 for row 15, so higher rows vanish first.
        /// </summary>
        public void FadeAwayGrid() {
            
            for(int col=0; col < COLS; col++) {
                for(int row=ROWS-1; row >= 0; row--) {
                    blocks[col, row].landing_glow *= 0.93f; // fade out
                    blocks[col, row].outline_boost *= 0.95f;

                    if(blocks[col, row].create_fade > 0f) {
                        blocks[col, row].create_fade = Mathf.Max(0f, blocks[col, row].create_fade - RGame.FRAMETIME_ACTUAL*((row+10)/15f));
                    }
                }
            }

        }

        /// <summary>
        /// Refreshes prev_cells first because CanMoveLR reads it, then slides the first highlighted
        /// block that can move one column in dir. Returning straight after the move keeps the scan
        /// from finding the moved copy again.
        /// </summary>
        public bool MoveHighlighted(int dir) {
            UpdatePrevCells();

            for(int col=0; col < COLS; col++) {
                for(int row=0; row < ROWS; row++) {
                    if(blocks[col, row].alive && blocks[col, row].highlight) {
                        if(MaybeMoveBlock(blocks[col, row], dir))
                            return true;
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// A drop copies the block into the slot one row below and deactivates the old slot. A
		/// block that cannot drop but did drop last pass has just landed, which triggers the
		/// landing glow, shake and sound.
		/// </summary>
		public void MaybeDropBlock(Block b) {

			if(CanDrop(b)) {

				if(b.row < 1)
					Debug.LogError("Tried to drop a block from row 0");

				Block newb = blocks[b.col, b.row-1];

				// The old and new positions share cells, so the old shape is removed before the
				// new one is added; doing it the other way round would empty cells the new
				// position still covers.
				b.RemoveShapeFromGrid();
				newb.Copy(b);
				newb.AddShapeToGrid();

				newb.dropping = true;

				drop_count++;

				// remove original block from play
				b.alive = false;
				b.dropping = false;
			}
			else {

                // if gray block, check for closer shatters
                bool shatter_gray = false;

                // A gray 2×2 that cannot fall shatters any multi-cell block touching the cells
                // beneath its bottom two cells.
                if(b.type == BlockType.GRAY) {

                    if(b.shape[1,1]) {
                        shatter_gray = ShatterTouchingBlocks(b.col, b.row-1);
                    }

                    if(b.shape[2,1]) {
                        shatter_gray |= ShatterTouchingBlocks(b.col+1, b.row-1);
                    }

                    if(shatter_gray) {
                        PlayShatterDownEffect(b);
                        drop_count++; // prevent drop state from playing another row destroy animation
                    }
                }

				// Glow is 0.5 plus the current speed, e.g. 0.8 at fall_speed 0.3; shake strength
				// and volume grow with the square of the speed.
				if(b.dropping || shatter_gray) {
					// create effect
					b.landing_glow += 0.5f + fall_speed;

                    game.camera.PlayShake(CameraShakeType.STANDARD_DROP, fall_speed*fall_speed, true);

					game.PlaySoundCooldown(SoundEffect.block_land1, 0.4f + fall_speed*fall_speed*2, UnityEngine.Random.Range(-0.2f, -0.1f), 0.01f);
				}

				b.dropping = false;
			}
		}

        /// <summary>
        /// The same remove, copy and add step as a drop, one column sideways; the old slot is
        /// deactivated.
        /// </summary>
        public bool MaybeMoveBlock(Block b, int dir = 1) {
            if(CanMoveLR(b, dir)) {
                Block newb = blocks[b.col + dir, b.row];

                b.RemoveShapeFromGrid();
                newb.Copy(b);
                newb.AddShapeToGrid();

                b.alive = false;

                return true;
            }
            return false;
        }

		/// <summary>
		/// Tests only the lowest occupied cell of each shape column. Shape cell (c,r) sits on grid
		/// cell (col+c-1, row+r-1), so the cell beneath it is row+r-2, and it must be empty in
		/// prev_cells.
		/// </summary>
		public bool CanDrop(Block b) {

			for(int col=0; col < 3; col++) {
				for(int row=0; row < 3; row++) {

					if(b.shape[col,row]) {
						if(row == 0 || b.shape[col, row-1] == false) { // bottom most block in row

							// For example, an anchor on row 1 with a bottom cell at r=0 occupies
							// row 0, so the block is already on the floor.
							if(b.row + row-1 < 1) {
								return false;
							}

							if(b.col + col-1 < 0 || b.row + row-1 < 0) {
								Debug.LogError("Tried to test CanDrop on a block that appears to be outside the boundaries");
								Debug.Break();
							}

							if(prev_cells[b.col + col-1, b.row + row-2] != CellState.EMPTY) {
								return false;
							}
						}
					}
				}
			}

			return true;
			
		}

		/// <summary>
		/// Locked blocks never slide. For each shape row only the edge cell on the dir side is
		/// tested: the target column must be on the board and empty in prev_cells.
		/// </summary>
		public bool CanMoveLR(Block b, int dir) {

			if(b.type == BlockType.LOCKED)
				return false;

			for(int col=0; col < 3; col++) {
				for(int row=0; row < 3; row++) {
					
					if(b.shape[col,row]) {
						// The col==0 and col==2 tests come first so that shape[col+dir,row] is
						// never indexed outside 0..2.
						if((col == 0 && dir < 0) || (col == 2 && dir > 0) || b.shape[col+dir, row] == false) { // side blocks

							if(b.col + col-1 + dir < 0 || b.col + col-1 + dir >= COLS){
								return false;
							}

							if(prev_cells[b.col + col-1 + dir, b.row + row-1] != CellState.EMPTY) {
								return false;
							}
						}
					}
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Activates the slot at anchor (col,row) with a fresh shape, colour and type, and writes
		/// it into cells at once, so later placements in the same spawn see those cells as taken.
		/// can_move stays false until UpdateMoveStates.
		/// </summary>
		public void AddNewBlock(int col, int row, ShapeType st, BlockColor bc, BlockType bt, bool effect = false) {
			
			Block nb = blocks[col, row];

			nb.alive = true;
			nb.CreateShape(st);
			nb.color = bc;
			nb.type = bt;
			nb.triggered = false;
			nb.must_destroy = false;
			nb.dropping = false;
            nb.create_fade = 0f;
			nb.landing_glow = 1.5f;
			nb.can_move = false; // will get set once all blocks are created, after this update is done
            nb.outline_boost = 0f;

			nb.AddShapeToGrid(); // so can_move status can be checked

            if(effect && !game.no_particles_effects) {
                nb.PlayCreateEffect();
            }
		}

        /// <summary>
        /// anim_amt from 0 to 1 lights rows from the top down; from 1 to 2 it destroys them from
        /// the top down, a little faster. In the first phase row r glows once r &gt;
        /// (1-anim_amt)×17, so anim_amt 0.5 lights rows 9–15.
        /// </summary>
        public void GameOverAnim(float anim_amt)
        {
            if(anim_amt < 1f) {
                for(int row=0; row < ROWS; row++) {
                    if(row > (1f-anim_amt)*(ROWS+1)) {
                        for(int col=0; col < COLS; col++) {
                            if(blocks[col, row].alive) {
                                blocks[col, row].landing_glow = Mathf.Max(blocks[col, row].landing_glow, UnityEngine.Random.Range(0.5f, 0.7f));
                            }
                        }
                    }
                }
            }
            else {
                anim_amt--;

                // destroy faster now
                for(int row = ROWS-1; row >= 0; row--) {
                    // With a = anim_amt-1, row r is destroyed once r > (1-1.1a)×17: a = 0.5 gives
                    // r > 7.65, so rows 8–15. Rows not yet reached keep glowing.
                    if(row > (1f - anim_amt*1.1f)*(ROWS+1)) {

                        if(game_over_destroy_row > row) { // in case destroy happens too fast, this forces a row destroy anim for every row
                            PlayRowDestroyEffect(row, BlockColor.NUM);
                            game_over_destroy_row = row;
                        }

                        for(int col=0; col < COLS; col++) {
                            if(blocks[col, row].alive) {
                                blocks[col, row].DestroyGameOver();
                            }
                        }
                    }
                    else {
                        for(int col=0; col < COLS; col++) {
                            if(blocks[col, row].alive) { 
                                blocks[col, row].landing_glow = Mathf.Max(blocks[col, row].landing_glow, UnityEngine.Random.Range(0.5f, 0.7f));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places a delayed-load marker at the height of every occupied row, with the last argument
        /// rising by 3 per row, then shows the loading popup.
        /// </summary>
        public void LoadFinalizeEffects() {

            for(int row=0; row < ROWS; row++) {
                bool block_in_row = false;
                for(int col=0; col < COLS; col++) {
                    if(cells[col, row] != CellState.EMPTY) {
                        block_in_row = true;
                    }
                }

                if(block_in_row) {
                    Vector2 pos = new Vector2(0, (ROWS/2-0.5f-row)*RGame.GRID_SZ);

                    game.CreateMSP(MSPType.DELAYED_LOAD, pos, game.C_ui1, game.C_ui3, 10 + row*3);
                }
            }
            
            game.CreatePopup("LOADING GRID", "", 2.5f, 0f, true);
        }

        /// <summary>
        /// Fills the opening board: the tutorial layout on a first non-speed game, otherwise three
        /// rounds of difficulty-0 spawns each settled by DropAll. Cells are refreshed first because
        /// placement tests them. Every block then gets a row-staggered fade-in and glow: a row 3
        /// block starts at create_fade -0.6 and glow 33, reaching 0 fade after 0.3 s, so lower rows
        /// appear first.
        /// </summary>
        public void AddInitialBlocks() {
			// update grid before showing
			UpdateCellStates();
			UpdatePrevCells();

            if(game.tutorial_state == TutorialState.START && !game.speed_mode) {
                AddTutBlocks(0);
                game.CreatePopup("WELCOME TO SLYDRIS 2", "", 4f, -200f, false);
            }
            else {
                // add some blocks
                for(int i=0; i < 3; i++) {
                    CreateNewBlocks(0);
                    DropAll();
                }
            }

            for(int col=0; col < COLS; col++) {
                for(int row=0; row < ROWS; row++) {
                    if(blocks[col, row].alive) {
                        blocks[col, row].create_fade = -row*0.2f;
                        blocks[col, row].landing_glow = 15f + row*row*2f;
                    }
                }
            }

			// update them too, to add to grid
			UpdateCellStates();
        }

        public void DropAll() {
            // ROWS passes are enough for a block to fall the whole height. The loop stops early once
            // a pass moves nothing.
            for(int i=0; i < ROWS; i++) {
                // A fresh snapshot each pass, because CanDrop reads prev_cells.
                UpdatePrevCells();
                drop_count = 0;
                for(int col=0; col < COLS; col++) {
                    for(int row=0; row < ROWS; row++) {
                        if(blocks[col, row].alive) {
                            MaybeDropBlock(blocks[col, row]);
                        }
                    }
                }

                if(drop_count == 0) {
                    return;
                }
            }
        }

        /// <summary>
        /// Lays out a fixed practice board for each tutorial step, with anchors given as (col,row),
        /// and shows that step's help popup. Layouts 1–3 also refresh can_move immediately.
        /// </summary>
        public void AddTutBlocks(int layout) {
            switch(layout) {
                case 0: // welcome
                    AddNewBlock(2, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.LOCKED); // col/row is bottom left
                    AddNewBlock(1, 0, ShapeType._L3_TL, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(6, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(2, 1, ShapeType._L4_TR, BlockColor.RED, BlockType.NORMAL);

                    game.CreateTutPopup("SLIDING BLOCKS", "SLIDE BLOCKS LEFT AND RIGHT", "CREATE A FILLED ROW TO CLEAR IT");
                    break;
                case 1: // HANGING BLOCKS
                    
                    AddNewBlock(2, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(0, 0, ShapeType._L4_TR, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(1, 1, ShapeType._L4_TR, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(0, 2, ShapeType._1x1, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(3, 1, ShapeType._2x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(4, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(3, 15, ShapeType._2x1, BlockColor.RED, BlockType.NORMAL);

                    game.CreateTutPopup("HANGING BLOCKS", "ANY BLOCK CAN SLIDE", "IF IT'S NOT SURROUNDED OR LOCKED");
                    UpdateMoveStates();
                    break;
                case 2: // SLIDE BLOCKS ON ALL ROWS

                    AddNewBlock(0, 0, ShapeType._2x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(5, 0, ShapeType._3x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(7, 0, ShapeType._1x2, BlockColor.RED, BlockType.NORMAL);
                    AddNewBlock(2, 1, ShapeType._3x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(4, 1, ShapeType._2x1, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(6, 1, ShapeType._1x1, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(0, 2, ShapeType._L4_TR, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(2, 2, ShapeType._2x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(0, 4, ShapeType._2x1, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(1, 3, ShapeType._1x1, BlockColor.BLUE, BlockType.NORMAL);
                    AddNewBlock(2, 3, ShapeType._2x1, BlockColor.BLUE, BlockType.LOCKED);
                    AddNewBlock(3, 15, ShapeType._2x1, BlockColor.RED, BlockType.NORMAL);

                    game.CreateTutPopup("BLOCKS ON ANY ROW", "ANY BLOCK ON ANY ROW CAN SLIDE", "IF IT'S NOT SURROUNDED OR LOCKED");
                    UpdateMoveStates();
                    break;
                case 3: // COLOR LINE
                    
                    AddNewBlock(1, 0, ShapeType._2x1, BlockColor.RED, BlockType.NORMAL);
                    AddNewBlock(1, 1, ShapeType._1x2, BlockColor.RED, BlockType.NORMAL);
                    AddNewBlock(3, 1, ShapeType._2x1, BlockColor.RED, BlockType.NORMAL);
                    AddNewBlock(4, 0, ShapeType._3x1, BlockColor.RED, BlockType.NORMAL);

                    AddNewBlock(2, 15, ShapeType._2x1, BlockColor.RED, BlockType.NORMAL);
                    AddNewBlock(1, 15, ShapeType._1x1, BlockColor.RED, BlockType.NORMAL);
                    AddNewBlock(6, 15, ShapeType._2x1, BlockColor.RED, BlockType.NORMAL);

                    game.CreateTutPopup("COLOR MATCH", "CLEAR A ONE-COLOR LINE", "FOR A COLOR BREAKER BLOCK");
                    UnityEngine.Debug.Log(game.ad_timer + " ad timer");
                    UpdateMoveStates();
                    break;
            }
        }

        /// <summary>
        /// Maps a cell to its centre in game units: x = (col-3.5)×GRID_SZ and y =
        /// (7.5-row)×GRID_SZ, so cell (0,0) sits at (-3.5, 7.5) grid sizes and cell (7,15) at (3.5,
        /// -7.5).
        /// </summary>
        public Vector2 GetPosFromCell(int col, int row) {
            return new Vector2((col-0.5f*(COLS-1f))*RGame.GRID_SZ, (ROWS/2f-0.5f-row)*RGame.GRID_SZ);
        }

        // finger action
        public void HighlightCloseBlockAtCell(int col, int row) {
            // Searches the 3×3 cells around the touched cell for the one whose centre is nearest
            // the pointer, within 71.5 units, that holds a movable block. Nothing is highlighted
            // if no cell qualifies.
            float closest_dist = 71.5f;
            int closest_pos_col = -1;
            int closest_pos_row = -1;

            Vector2 mouse_pos = game.mouse_position;

            for(int cc = col-1; cc < col+2; cc++) {
                for(int rr = row-1; rr < row+2; rr++) {

                    if(CellHasValidTarget(cc, rr)) {
                        Vector2 cell_pos = GetPosFromCell(cc, rr);

                        float d = (mouse_pos - cell_pos).magnitude;
                        if(d < closest_dist) {
                            closest_dist = d;
                            closest_pos_col = cc;
                            closest_pos_row = rr;
                        }
                    }
                }
            }
            
            if(closest_pos_row > -1) {
                HighlightBlockAtCell(closest_pos_col, closest_pos_row);
            }
        }

        // checks if block can move, not if block is locked
        public bool CellHasValidTarget(int col, int row) {

            // A block can cover a cell only when its anchor is within one cell of it, because
            // shapes span the 3×3 around the anchor.
            for(int cc = col-1; cc < col+2; cc++) {
                for(int rr = row-1; rr < row+2; rr++) {

                    if(cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS) {
                        if(blocks[cc, rr].alive && blocks[cc, rr].OccupiesCell(col, row) && CanBlockMove(blocks[cc, rr])) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Clears every highlight, then highlights only the first movable block covering the cell.
        /// </summary>
        public void HighlightBlockAtCell(int col, int row) {
            ClearHighlight();

            for(int cc = col-1; cc < col+2; cc++) {
                for(int rr = row-1; rr < row+2; rr++) {

                    if(cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS) {
                        if(blocks[cc, rr].alive && blocks[cc, rr].OccupiesCell(col, row) && CanBlockMove(blocks[cc, rr])) {
                            blocks[cc, rr].highlight = true;
                            game.mouse_highlighting = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Besides answering, this flashes a lock outline on the locked block it finds.
        /// </summary>
        public bool BlockAtCellIsLocked(int col, int row) {
            for(int cc = col-1; cc < col+2; cc++) {
                for(int rr = row-1; rr < row+2; rr++) {

                    if(cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS) {
                        if(blocks[cc, rr].alive && blocks[cc, rr].OccupiesCell(col, row)) {
                            if(blocks[cc, rr].type == BlockType.LOCKED) {
                                game.CreateMSP(MSPType.LOCK_OUTLINE, blocks[cc, rr].GetCenterPos(), game.C_danger1, game.C_danger2, (int)blocks[cc, rr].shape_type);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Movable means a one-column slide either way is possible against prev_cells right now.
		/// </summary>
		public bool CanBlockMove(Block b) {

            return CanMoveLR(b, -1) || CanMoveLR(b, 1);
		}

        /// <summary>
        /// With play_effect, leaves a drop-outline effect on each live highlighted block before
        /// clearing.
        /// </summary>
        public void ClearHighlight(bool play_effect = false) {
            for(int col=0; col < COLS; col++) {
                for(int row=ROWS-1; row >= 0; row--) {
                    if(play_effect && blocks[col, row].highlight && blocks[col, row].alive) { // play effect

                        game.CreateMSP(MSPType.DROP_OUTLINE, blocks[col, row].GetCenterPos(), blocks[col, row].GetColor(2), blocks[col, row].GetColor(3), (int)blocks[col, row].shape_type);
                    }

                    blocks[col, row].highlight = false;
                }
            }
        }

		/// <summary>
		/// Clears full rows and everything they set off, in an order that matters. Full and
		/// buster-caught rows are all found before any row is negated. Each flagged row is then
		/// negated and emptied. Column and row shatters follow, then must_destroy blocks are
		/// annihilated, and finally negated or colour-shattered blocks are split.
		/// </summary>
		public void DestroyFullRows() {

			// clear negated status first
			for(int col=0; col < COLS; col++) {
				for(int row=ROWS-1; row >= 0; row--) {
					blocks[col, row].negated = false;
				}
			}
			
			// clear busted_rows
			for(int row=ROWS-1; row >= 0; row--) {
				busted_rows[row] = false;
                full_rows[row] = false;
			}
			
			// check rows for fullness, add them to a busted_row set to be destroyed later
			// Do this first, since destroying the row negates around it for fullness checks later
			for(int row=0; row < ROWS; row++) {
				if(IsRowFull(row)) {
					// check if this is a busted row (contains a block buster)
                    full_rows[row] = true;
					MaybeBustRows(row);
				}
			}
			

			for(int i=0; i < ROWS; i++) {
                // Every flagged row counts as one cleared row and takes one off
                // locked_row_countdown.
                if(full_rows[i] || busted_rows[i]) {
                    row_destroy_count++;
                    locked_row_countdown--;

                    game.AddRowFlash(i, 1f);

                    // The combo total includes rows cleared earlier in this drop: with 3 earlier
                    // rows, a further 2-row clear shows 4 and then 5. A first single row with none
                    // earlier shows no combo.
                    if(row_destroy_count + drop_destroy_rows > 1) {
                        int total_combo = row_destroy_count + drop_destroy_rows;

                        game.achievements.AchieveMax((int)AchieveType.BIG_COMBO, total_combo);

                        game.CreateComboPopup(total_combo, (ROWS/2-0.5f-i)*RGame.GRID_SZ);
                    }
						
					// These counters start at zero for each row. NegateCellShapes adds to them for
					// the colours it clears, and only a count equal to COLS earns
					// a breaker.
					row_blue_count = 0;
					row_red_count = 0;
						
					for(int col=0; col < COLS; col++) {
                        NegateCellShapes(col, i);
					}

					// now clear cells for next calc
					for(int col=0; col < COLS; col++) {
						cells[col, i] = CellState.EMPTY;
					}

					// check for 8 blocks in row
					if(row_blue_count == COLS) {

                        // Breakers past the five the queue holds are not kept, but the bonus and
                        // effect still apply.
                        if(breaker_count < breaker_colors.Length) {
                            breaker_colors[breaker_count] = BlockColor.BLUE;
                            breaker_count++;
                        }
							
						// One-colour rows add COLS bonus blocks on top of the blocks counted as
						// the row's cells are negated.
						drop_destroy_blocks += COLS;

						PlayRowDestroyEffect(i, BlockColor.BLUE);

                        game.achievements.AchieveAdd((int)AchieveType.COLOR_ROWS);
                        game.AddRowFlash(i, 0.5f); // blinking row
					}
					else if(row_red_count == COLS) {

                        if(breaker_count < breaker_colors.Length) {
                            breaker_colors[breaker_count] = BlockColor.RED;
                            breaker_count++;
                        }
						
						drop_destroy_blocks += COLS;

						PlayRowDestroyEffect(i, BlockColor.RED);

                        game.achievements.AchieveAdd((int)AchieveType.COLOR_ROWS);
                        game.AddRowFlash(i, 0.5f); // blinking row
					}
					else {
						// Mixed-colour rows get the plain effect.
						PlayRowDestroyEffect(i, BlockColor.NONE);
					}
				}
			}

            // slow mo effect
            if(row_destroy_count > 1 || (drop_destroy_rows > 0 && row_destroy_count > 0)) {
                // Slow motion comes only when more than one row has been cleared in the drop:
                // 0.005 per row beyond the first, so 3 rows so far add 0.01.
                float slow_mo_boost = (row_destroy_count + drop_destroy_rows-1)*0.005f;
                game.AddSlowMoTime(slow_mo_boost);
            }

            // row_destroy_sound
            if(row_destroy_count >= 1) {
                // When the cooldown lets the main row sound play, a second cue of it is layered on
                // top. Both cues, and the rank cue after them, scale with the rows already cleared
                // this drop.
                if(game.PlaySoundCooldown(SoundEffect.row_destroy2, 1f, drop_destroy_rows*0.03f, 0.05f)) {
                    game.audio.PlayCue((int)SoundEffect.row_destroy2, 0.2f + drop_destroy_rows*0.05f, -0.5f + drop_destroy_rows*0.015f);
                }
                game.audio.PlayCue((int)SoundEffect.rank_unlocked1, 0.1f + drop_destroy_rows*0.1f, drop_destroy_rows*0.1f);

                game.AddComboFlash(row_destroy_count*2 + drop_destroy_rows);
            }

            // shatter columns
            for(int col=0; col < COLS; col++)
            {
                if (shatter_cols[col])
                {
                    // destroy all blocks touching this col block

                    for (int row = 0; row < ROWS; row++)
                    {
                        ShatterTouchingBlocks(col, row);
                    }

                    shatter_cols[col] = false;
                }
            }

            // shatter rows (never set so far)
            for (int row = 0; row < ROWS; row++)
            {
                if (shatter_rows[row])
                {
                    // destroy all blocks touching this row

                    for (int col = 0; col < COLS; col++)
                    {
                        ShatterTouchingBlocks(col, row);
                    }

                    shatter_rows[row] = false;
                }
            }

            // destroy must destroy blocks
            for(int col=0; col < COLS; col++)
            {
                for(int row=0; row < ROWS; row++)
                {
                    if(blocks[col, row].alive && blocks[col, row].must_destroy)
                    {
                        // destroy block
                        AnnihilateBlock(blocks[col, row]);
                    }
                }
            }

            // destroy all blocks that have their color negated
            for(int col=0; col < COLS; col++) {
				for(int row=0; row < ROWS; row++) {

                    if(blocks[col, row].alive) {
                        if(blocks[col, row].negated || 
                            ((shatter_red && blocks[col, row].color == BlockColor.RED) || 
                            (shatter_blue && blocks[col, row].color == BlockColor.BLUE)))
                        {
                            // force_shatter is true only for colour shatters, so plainly negated
                            // blocks split without the shatter effects.
                            bool force_shatter = (shatter_red && blocks[col, row].color == BlockColor.RED) || 
                                (shatter_blue && blocks[col, row].color == BlockColor.BLUE);

                            // shatter
                            ShatterBlock(blocks[col, row], force_shatter);
                        }
                    }
				}
			}

            // Colour shatters apply to one DestroyFullRows only.
            shatter_red = false;
            shatter_blue = false;
		}

		/// <summary>
		/// Effects centred at row r's height. NUM and any unlisted colour get a short dim burst,
		/// and NONE gets the normal clear burst. BLUE or RED get the largest effect, with slow
		/// motion, two camera shakes and the colour-destroy sound.
		/// </summary>
		public void PlayRowDestroyEffect(int r, BlockColor bc) {
			// play multiple effect types

            Vector2 pos = Vector2.zero;
            // ROWS/2 is the integer 8, so y = (7.5-r)×GRID_SZ, matching GetPosFromCell.
            pos.y = (ROWS/2-0.5f-r)*RGame.GRID_SZ;

            Vector2 size;
            size.x = 300;
            size.y = 30;

			switch(bc) {
				case BlockColor.NUM: // boss destroy
                default:
                {

                    Color c = game.C_ui3;
                    Color c2 = game.C_ui5;

                    game.camera.PlayShake(CameraShakeType.GRAY_EXPLOSION, 0.1f);

                    game.pm_back.Single2((int)ParticleType.BIG_BLIP, pos, Vector2.up, 0, 0, 0, 0, size, Vector2.right*3, c*0.6f, c*0.7f, UnityEngine.Random.Range(1f, 1.2f), UnityEngine.Random.Range(2f, 2.5f));
                    
                    size.x *= 2f;
                    game.pm_add.Single2((int)ParticleType.BIG_BLIP, pos, Vector2.up, 0, 0, 0, 0, size, Vector2.right*6, c2*0.8f, c2, 1.2f, UnityEngine.Random.Range(4f, 5f));
                    break;
                }
				case BlockColor.NONE: // could be white block, or just a normal destroy
                {

                    Color c = game.C_ui5;
                    Color c2 = game.C_alt5;

                    game.camera.PlayShake(CameraShakeType.GRAY_EXPLOSION, 0.6f);

					// effect
                    game.pm_back.Single2((int)ParticleType.BIG_BLIP, pos, Vector2.up, 0, 0, 0, 0, size, Vector2.right*6, c*0.6f, c*0.7f, UnityEngine.Random.Range(1f, 1.2f), UnityEngine.Random.Range(3f, 4f));

                    size.x = 260;
                    size.y = 50;
                    
					game.pm_add.Single2((int)ParticleType.CIRCLE_LINE, pos, Vector2.up, 0, 0, 0, 0, size, Vector2.up, c*0.6f, c*0.7f, UnityEngine.Random.Range(0.3f, 0.4f), UnityEngine.Random.Range(1.2f, 1.5f));
					size.x *= 2f;
                    size.y = 33;
					game.pm_front.Single2((int)ParticleType.BIG_BLIP, pos, Vector2.up, 0, 0, 0, 0, size, Vector2.up*0.02f, c*0.7f, c*0.9f, UnityEngine.Random.Range(0.5f, 0.6f), UnityEngine.Random.Range(1f, 1.2f));
					
                    // rays
					size.x = 2.5f;
                    size.y = 150;
					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 10, 150, 30, Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c*0.6f, c, 1, 2f, 2.5f);
					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 10, 150, 30, 3f*Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c*0.6f, c, 1, 2f, 2.5f);

					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 10, 150, 30, Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c2*0.6f, c2, 1, 2f, 2.5f);
					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 10, 150, 30, 3f*Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c2*0.6f, c2, 1, 2f, 2.5f);
                    break;
                }
				case BlockColor.BLUE:
				case BlockColor.RED:

                {
                    Color c;
                    Color c2;

                    if(bc == BlockColor.BLUE) {
                        c = game.C_ui5;
                        c2 = game.C_ui7;
                    }
                    else {
                        c = game.C_alt5;
                        c2 = game.C_alt7;
                    }

					// our destroy
					game.AddSlowMoTime(0.1f);
					game.camera.PlayShake(CameraShakeType.GRAY_EXPLOSION, 1f);

					// all color effects
                    game.camera.PlayShake(CameraShakeType.BOSS_DIE, 1f);

					game.pm_back.Single2((int)ParticleType.BIG_BLIP, pos, Vector2.up, 0, 0, 0, 0, size, Vector2.right*6, c*0.7f, c, UnityEngine.Random.Range(1f, 1.2f), UnityEngine.Random.Range(2.5f, 3f));
					game.pm_back.Single2((int)ParticleType.BIG_GLOW, pos, Vector2.up, 0, 0, 0, 0, size*2, Vector2.right*6, c, c2, UnityEngine.Random.Range(1f, 1.2f), UnityEngine.Random.Range(2.5f, 3f));
					
                    size.x -= 25;
                    size.y -= 2;
					game.pm_front.Single2((int)ParticleType.SHINE_LEFT, pos, new Vector2(-1,0), 1.5f, 0, 0, 0, size, Vector2.right*1, c, c2, UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(3f, 4f));
					game.pm_front.Single2((int)ParticleType.SHINE_RIGHT, pos, new Vector2(1,0), 1.5f, 0, 0, 0, size, Vector2.right*1, c, c2, UnityEngine.Random.Range(0.8f, 1f), UnityEngine.Random.Range(3f, 4f));

					size.x = 256.75f;
                    size.y = 520;
                    game.pm_front.Single2((int)ParticleType.CIRCLE_LINE, pos, Vector2.up, 0, 0, 0, 0, size, Vector2.up, c*0.7f, c, UnityEngine.Random.Range(1f, 1.2f), UnityEngine.Random.Range(3.5f, 4f));
                    // rays
                    size.x = 2.5f;
                    size.y = 150;
					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 20, 170, 30, Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c*0.6f, c, 1, 1.5f, 2.5f);
					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 20, 170, 30, 3f*Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c*0.6f, c, 1, 1.5f, 2.5f);
					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 15, 150, 30, Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c, c2, 1, 2f, 2.5f);
					game.pm_add.DirectionalStreaks2((int)ParticleType.LINE, pos, 15, 150, 30, 3f*Mathf.PI/2f, size, Vector2.up*0.1f, 2, 6, 0.01f, c, c2, 1, 2f, 2.5f);
					game.CreateMSP(MSPType.LINE_SPARKLE, pos, c, c2, 35);
                    game.CreateMSP(MSPType.COLOR_LINE, pos, c, c2, -1);


					// color destroy sound effect
					game.PlaySoundCooldown(SoundEffect.row_color_destroy1, 0.9f, -0.2f + drop_destroy_rows*0.01f, 0.05f);
                    break;
                }
			}
		}
	
		public void MaybeBustRows(int r) {

			for(int col=0; col < COLS; col++) {
				MaybeActivateBusters(col, r);
			}
		}

		// marks busted rows around busters touching this cell
		public void MaybeActivateBusters(int col, int row) {
			for(int cc=col-1; cc < col+2; cc++) {
				for(int rr=row-1; rr < row+2; rr++) {
					if(cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS) {
						if(blocks[cc, rr].alive && blocks[cc, rr].type == BlockType.BUSTER
						   && blocks[cc, rr].TouchesCell(col, row)) {
							// A buster marks its own anchor row and the rows directly below and
							// above it, clipped at the board edges; a buster anchored on row 0
							// marks only rows 0 and 1.
							if(rr > 0) {
								busted_rows[rr-1] = true;
							}

							busted_rows[rr] = true;

							if(rr < ROWS-1) {
								busted_rows[rr+1] = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes a block outright with no fragments: each occupied shape cell is emptied in
		/// cells, plays its destroy particle and adds one to drop_destroy_blocks.
		/// </summary>
		public void AnnihilateBlock(Block b)
        {
			// set the cell statuses as empty
			for(int col=0; col < 3; col++) {
				for(int row=0; row < 3; row++) {
					if(b.shape[col,row]) {
						// play annihilation effect                        
						cells[b.col + col-1, b.row + row-1] = CellState.EMPTY;
						b.shape[col, row] = false;

						// show particle
						b.PlayDestroyEffect(col, row, false);

						drop_destroy_blocks++;
					}
				}
			}
			
			// remove block from play entirely
			b.alive = false;
            b.must_destroy = false;
		}

        /// <summary>
        /// Shatters each live block touching the given cell, skipping 1×1 blocks and blocks already
        /// marked must_destroy; returns whether anything shattered.
        /// </summary>
        public bool ShatterTouchingBlocks(int col, int row)
        {
            bool shattered = false;

            for(int cc=col-1; cc < col+2; cc++) {
                for(int rr=row-1; rr < row+2; rr++) {

                    if(cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS) {
                        if(blocks[cc, rr].alive && blocks[cc, rr].TouchesCell(col, row) && blocks[cc, rr].shape_type != ShapeType._1x1
                            && blocks[cc, rr].must_destroy == false)
                        { // touching another block
                            shattered = true;
                            // shatter
                            ShatterBlock(blocks[cc, rr], true);
                        }
                    }
                }
            }

            return shattered;
        }

        public void NegateCellShapes(int col, int row)
        {
            // negate all blocks touching this cell
            for(int cc = col-1; cc < col+2; cc++) {
				for(int rr = row-1; rr < row+2; rr++) {
					if(cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS) {
						if(blocks[cc, rr].alive) {
                            blocks[cc, rr].NegateShapeInCell(col, row);
                        }
                    }
                }
            }
        }
		
		public bool IsRowFull(int r) {
			for(int col=0; col < COLS; col++) {
				if(cells[col, r] == CellState.EMPTY)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Splits a block into 1×1 blocks, one per occupied cell, each copied into the slot
		/// anchored at that cell, while the original slot keeps the centre piece. If the centre
		/// cell is gone, the original slot is deactivated. Locked pieces become normal, but only
		/// the centre piece advances the buster countdown, once per locked block.
		/// </summary>
		public void ShatterBlock(Block b, bool effect) {

			// Removed first so the pieces can be written back into cells one by one.
			b.RemoveShapeFromGrid();

			for(int col=0; col<3; col++) {
				for(int row=0; row<3; row++) {
                    if(b.shape[col,row]) {

                        // The centre cell belongs to the original slot and is handled below.
                        if(col != 1 || row != 1) {
                            Block nb = blocks[b.col + col-1, b.row + row-1];

                            nb.Copy(b);

                            if(nb.type == BlockType.LOCKED)
                            {
                                nb.type = BlockType.NORMAL;
                                nb.CreateShatterLocked();
                            }

                            nb.CreateShape(ShapeType._1x1);
                            nb.AddShapeToGrid();

                            if(effect) {
                                nb.CreateShatterSimple();
                                nb.play_shatter_anim = true;
                                nb.landing_glow += 0.5f;
                            }
                        }
                    }
				}
			}

            // one original block
            if(b.shape[1,1]) {
                b.CreateShape(ShapeType._1x1);
                b.AddShapeToGrid();
                b.alive = true;


                if(b.type == BlockType.LOCKED)
                {
                    b.type = BlockType.NORMAL;
                    b.CreateShatterLocked();
                    MaybeAddBusterCount();
                }

                if(effect) {
                    b.CreateShatterSimple();
                    b.play_shatter_anim = true;
                    b.landing_glow += 0.5f;
                }
            }
            else {
                b.alive = false;
            }
		}

        /// <summary>
        /// Every shattered locked block counts down once. At zero a buster is owed and the
        /// countdown restarts at 2 + difficulty, plus one at sub-difficulty 10, so 5 at difficulty
        /// 2 and maximum sub-difficulty.
        /// </summary>
        public void MaybeAddBusterCount() {
            buster_countdown--;

            if(buster_countdown <= 0) {
                buster_countdown = 2 + game.difficulty;
                if(game.sub_difficulty >= 10) {
                    buster_countdown++;
                }
                buster_count++;
            }
        }

        /// <summary>
        /// Places one spawn's worth of pieces in the top rows. A random pattern per difficulty
        /// decides how many L, straight and gray pieces come; then a breaker, or otherwise a
        /// buster, is added; then maybe a filler piece. Both piece caps are reset to 1 for each
        /// spawn, and some patterns zero the 3×1 cap before their last piece.
        /// </summary>
        public void CreateNewBlocks(int difficulty) {

            three_count_max = 1;
            one_count_max = 1;

            switch(difficulty) { 
                case 0:
                    // Difficulty 0 picks one of five patterns; a repeat of pattern 0 or 1 is
                    // rerolled once, and the reroll may still repeat.
                    int drop_idx = UnityEngine.Random.Range(0, 5);

                    // don't do same feederitem back to back
                    if(drop_idx == prev_drop_idx && prev_drop_idx <= 1) {
                        drop_idx = UnityEngine.Random.Range(0, 5);
                    }

                    prev_drop_idx = drop_idx;

                    // The colour-line tutorial step gets two straight pieces, made red by
                    // AddRandomBlockStraight, and returns before gray, breakers, busters and
                    // fillers.
                    if(game.tutorial_state == TutorialState.COLOR_LINE) {
                        // drop all red blocks
                        AddRandomBlockStraight();
                        AddRandomBlockStraight();
                        return;
                    }
                    else {

                        // The gray countdown ticks on every normal spawn, but at this difficulty a
                        // gray can only appear through pattern 2.
                        ReduceGrayCount();

                        switch(drop_idx) {
                            case 0:
                            case 1:
                                // Above row 9 the L is replaced by a straight piece.
                                if(highest_row > 9) {
                                    AddRandomBlockStraight();
                                }
                                else {
                                    AddRandomBlockL();
                                }
                                AddRandomBlockStraight();
                                break;
                            case 2:
                                if(AddGrayBlockMaybe()) {
                                    ResetGrayCount();
                                }
                                else if(game.easy_mode || highest_row > 11) {
                                    AddRandomBlockStraight();
                                }
                                else {
                                    AddRandomBlockL();
                                }
                                // The trailing straight piece of this pattern cannot be a 3×1.
                                three_count_max = 0;
                                AddRandomBlockStraight();
                                break;
                            case 3:
                            case 4:
                                AddRandomBlockStraight();
                                AddRandomBlockStraight();
                                break;
                        }
                    }

                    break;
                case 1:
                    // Difficulty 1 has six patterns; a repeat of pattern 4 or 5 is rerolled once.
                    drop_idx = UnityEngine.Random.Range(0, 6);

                    // don't do same feederitem back to back
                    if(drop_idx == prev_drop_idx && prev_drop_idx >= 4) {
                        drop_idx = UnityEngine.Random.Range(0, 6);
                    }


                    prev_drop_idx = drop_idx;
                    ReduceGrayCount();

                    switch(drop_idx) {
                        case 0:
                        case 1:
                            if(AddGrayBlockMaybe()) {
                                ResetGrayCount();
                            }
                            else {
                                AddRandomBlockL();
                            }
                            AddRandomBlockStraight();
                            break;
                        case 2:
                        case 3:
                            AddRandomBlockStraight();
                            AddRandomBlockStraight();
                            AddRandomBlockStraight();
                            break;
                        case 4:
                            AddRandomBlockL();
                            if(highest_row > 12) {
                                AddRandomBlockStraight();
                            }
                            else {
                                AddRandomBlockL();
                            }
                            break;
                        case 5:
                            three_count_max = 0;
                            AddRandomBlockL();
                            AddRandomBlockStraight();
                            if(highest_row <= 12) {
                                AddRandomBlockStraight();
                            }
                            break;
                    }
                    break;
                case 2:
                    drop_idx = UnityEngine.Random.Range(0, 4);
                    // At difficulty 2 a repeat of pattern 0 is rerolled only when sub_difficulty
                    // is at most a roll of 0–10: always at sub-difficulty 0, and one time in
                    // eleven at 10.
                    if(drop_idx == prev_drop_idx && prev_drop_idx <= 0 && game.sub_difficulty <= UnityEngine.Random.Range(0, 11)) {
                        drop_idx = UnityEngine.Random.Range(0, 4);
                    }
                    prev_drop_idx = drop_idx;
                    ReduceGrayCount();

                    switch(drop_idx) {
                        case 0:
                            three_count_max = 0;
                            AddRandomBlockL();
                            AddRandomBlockL();
                            AddRandomBlockStraight();
                            break;
                        case 1:
                            AddRandomBlockL();
                            AddRandomBlockStraight();
                            three_count_max = 0;
                            AddRandomBlockStraight();
                            break;
                        case 2:
                            if(AddGrayBlockMaybe()) {
                                ResetGrayCount();
                            }
                            else {
                                AddRandomBlockStraight();
                            }
                            AddRandomBlockStraight();
                            AddRandomBlockStraight();
                            break;
                        case 3:
                            three_count_max = 0;
                            if(AddGrayBlockMaybe()) {
                                ResetGrayCount();
                            }
                            else {
                                AddRandomBlockStraight();
                            }
                            AddRandomBlockL();
                            AddRandomBlockStraight();
                            break;
                    }
                    break;
            }

            // add buster block, breaker blocks
            if(!AddDestroyerMaybe()) {
                AddBusterMaybe();
            }

            MaybeAddExtraBlock();
        }

        /// <summary>
        /// Adds one more straight piece, allowed to anchor on the second-to-top row, when the stack
        /// is low. At difficulty 0 that happens always at highest_row 0, 40% of the time at 1 and
        /// 30% at 2. At difficulty 2 both height thresholds rise with sub_difficulty.
        /// </summary>
        public void MaybeAddExtraBlock()
        {
            // force block adders
            if (game.tutorial_state < TutorialState.DONE)
            {
                return;
            }

            switch (game.difficulty)
            {
                case 0:
                    if (highest_row < 1 || (highest_row < 3 && UnityEngine.Random.value > 0.5f + highest_row*0.1f))
                    {
                        AddRandomBlockStraight(false);
                    }
                    break;
                case 1:
                    if (highest_row < 2 || (highest_row < 4 && UnityEngine.Random.value > 0.3f + highest_row*0.1f))
                    {
                        AddRandomBlockStraight(false);
                    }
                    break;
                case 2:
                    // At sub_difficulty 4, for example, a filler always comes below row 5, and at
                    // rows 5 and 6 it comes when the roll beats 0.2 + 0.1×row − 0.2, that is 50%
                    // and 40%.
                    if (highest_row < 3 + game.sub_difficulty/2 || (highest_row < 5 + (game.sub_difficulty+1)/2 && UnityEngine.Random.value > 0.2f + highest_row*0.1f - game.sub_difficulty*0.05f))
                    {
                        // Chance of an extra 3x1 increases with sub_difficulty and falls as the
                        // stack grows, by one point per four rows of stack height.
                        three_count_max = UnityEngine.Random.Range(0, 15) - highest_row/4 < game.sub_difficulty ? 1 : 0;

                        AddRandomBlockStraight(false);
                    }
                    break;
            }
        }

        // add a block somewhere on the top row with empty space, and room below
        public void AddBlockToTop(ShapeType st, BlockColor bc, BlockType bt, bool disable_line2 = true) {

            // cols we can drop into
            int count = 0;
            // Holds one entry per (col,row) candidate. There are at most COLS*2 = 16 of them.
            int[] col_drop = new int[COLS*2];
            int[] row_drop = new int[COLS*2];

            // Candidates are anchors in the top two rows where the shape fits. With disable_line2,
            // 1×1, 2×1 and 3×1 pieces may not anchor on row ROWS-2, which leaves them only the top
            // row.
            for(int col=0; col < COLS; col++) {
                for(int row=ROWS-2; row < ROWS; row++) {

                    // see if shape will fit at col, row1
                    if(ShapeWillFit(st, col, row)) {                        

                        // can't test right now, disable it
                        if(disable_line2 && row == ROWS-2 && (st == ShapeType._1x1 || st == ShapeType._2x1 || st == ShapeType._3x1))
                            continue;

                        col_drop[count] = col;
                        row_drop[count] = row;
                        count ++;
                    }
                }
            }

            // One candidate is picked uniformly.
            if(count > 0) {
                int pick = UnityEngine.Random.Range(0, count);
                AddNewBlock(col_drop[pick], row_drop[pick], st, bc, bt, true);

                return;
            }
			else {

                // With no room, any piece other than a 1×1 or 2×1 (an L, 2×2, 3×1 or vertical
                // piece) is replaced by a straight piece, with the 1×1 fallback re-enabled. A 1×1
                // or 2×1 that does not fit is not placed.
                if(st != ShapeType._1x1 && st != ShapeType._2x1) {
                    one_count_max = 1;
				    AddRandomBlockStraight();
                }
                return;
			}
		}

        public bool ThreeSpacesInRow(int col, int row) {
            bool can_spawn = true;
            for(int c = col-1; c < col+2; c++) {

                if(c < 0 || c == COLS-1)
                    continue;

                if(!SpaceEmpty(c, row))
                    can_spawn = false;
            }
            return can_spawn;
        }

		// check if a given shape will fit at a certain spot
		public bool ShapeWillFit(ShapeType st, int col, int row) {

			// Cells are listed relative to the anchor (col,row). The 1×2, 1×3, 2×2, L3 and L4
			// shapes reach row+1, so within the top two rows they fit only with the anchor on
			// ROWS-2. L1 and L2 are forced onto ROWS-1 and reach one row down.
			switch(st) {
				case ShapeType._1x1:
					return SpaceEmpty(col, row);
				case ShapeType._2x1:
					return SpaceEmpty(col, row) && SpaceEmpty(col+1, row);
				case ShapeType._3x1:
					return SpaceEmpty(col-1, row) && SpaceEmpty(col, row) && SpaceEmpty(col+1, row);
				case ShapeType._1x2:
					return SpaceEmpty(col, row) && SpaceEmpty(col, row+1);
				case ShapeType._1x3:
					return SpaceEmpty(col, row-1) && SpaceEmpty(col, row) && SpaceEmpty(col, row+1);
				case ShapeType._2x2:
					return SpaceEmpty(col, row) && SpaceEmpty(col, row+1) && SpaceEmpty(col+1, row) && SpaceEmpty(col+1, row+1);
				case ShapeType._L1_BL:
					return SpaceEmpty(col, row) && SpaceEmpty(col, row-1) && SpaceEmpty(col-1, row) && row == ROWS-1;
				case ShapeType._L2_BR:
					return SpaceEmpty(col, row) && SpaceEmpty(col, row-1) && SpaceEmpty(col+1, row) && row == ROWS-1;
				case ShapeType._L3_TL:
					return SpaceEmpty(col, row) && SpaceEmpty(col, row+1) && SpaceEmpty(col-1, row);
				case ShapeType._L4_TR:
					return SpaceEmpty(col, row) && SpaceEmpty(col, row+1) && SpaceEmpty(col+1, row);
			}

			return false;
		}


        /// <summary>
        /// Off-board cells count as full, which keeps ShapeWillFit from placing any cell past an
        /// edge.
        /// </summary>
        public bool SpaceEmpty(int col, int row) {
            if(col >= 0 && col < COLS && row >= 0 && row < ROWS && cells[col, row] == CellState.EMPTY)
                return true;
            else
                return false;
        }


		/// <summary>
		/// Picks one of the four ShapeType values from _L1_BL on and one of the first two colours.
		/// With probability split_block it instead places a 1×1 plus a same-coloured 1×2 (40%) or
		/// 2×1. An L placed while the stack is above row difficulty×2+4 multiplies the chance by
		/// 1.8 − 0.15×difficulty, so at difficulty 0 it goes 0.05, 0.09, 0.162. A split, or an L
		/// placed on a low stack, resets it to 0.05.
		/// </summary>
		public void AddRandomBlockL() {

            ShapeType st = (ShapeType)((int)ShapeType._L1_BL + UnityEngine.Random.Range(0, 4));
			BlockColor c = (BlockColor)UnityEngine.Random.Range(0, 2);

            if(game.tutorial_state == TutorialState.COLOR_LINE) {
                c = BlockColor.RED;
            }

            if(UnityEngine.Random.value < split_block) {
                // reset split_block
                split_block = 0.05f;

                AddBlockToTop(ShapeType._1x1, c, BlockType.NORMAL);
                AddBlockToTop(UnityEngine.Random.value < 0.4f ? ShapeType._1x2 : ShapeType._2x1, c, BlockType.NORMAL, true);
            }
            else {
                // raise split block chance 
                if(highest_row > game.difficulty*2+4) {
                    split_block *= 1.8f - game.difficulty*0.15f;
                }
                else {
                    split_block = 0.05f;
                }
                AddBlockToTop(st, c, BlockType.NORMAL);
            }
		}

        /// <summary>
        /// Rolls 0–6: 3 in 7 for a 2×1 and 2 in 7 each for a 1×2 or 3×1. A 2×1 is locked whenever a
        /// locked piece is owed. A 3×1 is locked only under the 3×1 cap, and then always at
        /// difficulty 2 or half the time at 1. Past the cap, a 3×1 becomes a 1×1 once per spawn,
        /// and after that a 1×2 or 2×1 at even odds.
        /// </summary>
        public void AddRandomBlockStraight(bool disable_line2 = true) {

            bool locked = false;
            ShapeType st = ShapeType._2x1;

			switch(UnityEngine.Random.Range(0, 7)) {

				case 0:
                case 1:
                case 6:
				default:
					st = ShapeType._2x1;
                    if(locked_count > 0) {
                        locked_count--;
                        locked = true;
                    }
					break;
				case 2:
                case 3:
					st = ShapeType._1x2;
					break;
				case 4:
                case 5:
					st = ShapeType._3x1;

                    if(three_count_max > 0 && locked_count > 0 && 
                       (game.difficulty >= 2 || (game.difficulty == 1 && UnityEngine.Random.value > 0.5f))
                      )
                    {
                        locked_count--;
                        locked = true;
                    }

					break;
			}

            // check for too many 3x1s
            if(three_count_max > 0) {
                if(st == ShapeType._3x1) {
                    three_count_max--;
                }
            }
            else if(st == ShapeType._3x1) {

                if(one_count_max > 0) {
                    st = ShapeType._1x1;
                    one_count_max--;
                }
                else {
                    st = (UnityEngine.Random.value > 0.5f) ? ShapeType._1x2 : ShapeType._2x1;
                }
            }


            BlockColor c = (BlockColor)UnityEngine.Random.Range(0, 2);

            if(game.tutorial_state == TutorialState.COLOR_LINE) {
                c = BlockColor.RED;
            }
 
            AddBlockToTop(st, c, locked ? BlockType.LOCKED : BlockType.NORMAL, disable_line2);

            // The tip is requested whenever a locked piece was rolled.
            if(locked) {
                game.CreateTutPopup2(TutType.LOCKED);
            }
        }

        /// <summary>
        /// Places the oldest queued breaker as a 1×1 of its colour and shifts the queue down one.
        /// The last slot keeps its old value, which lies at or past breaker_count and is
        /// overwritten before it is read.
        /// </summary>
        public bool AddDestroyerMaybe() {
            if(breaker_count > 0) {
                AddBlockToTop(ShapeType._1x1, breaker_colors[0], BlockType.BREAKER);
                game.CreateTutPopup2(TutType.BREAKER);

                breaker_count--;

                for(int i = 0; i < breaker_colors.Length - 1; i++) {
                    breaker_colors[i] = breaker_colors[i+1];
                }

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// A buster is made by converting a live 1×2 anchored on row ROWS-2 with an empty cell
        /// beneath it, trying columns in buster_col_order from the outer pair inward. If none
        /// qualifies, the owed buster waits.
        /// </summary>
        public bool AddBusterMaybe() {
            if(buster_count > 0) {
                for(int i=0; i < COLS; i++) {
                    int col = buster_col_order[i];
                    if(blocks[col, ROWS-2].alive && blocks[col, ROWS-2].shape_type == ShapeType._1x2 && cells[col, ROWS-3] == CellState.EMPTY) {
                        blocks[col, ROWS-2].ChangeToBuster();
                        game.CreateTutPopup2(TutType.BUSTER);

                        buster_count--;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stops at 0 so the gray stays due until a pattern calls AddGrayBlockMaybe.
        /// </summary>
        public void ReduceGrayCount() {
            if(gray_count > 0) {
                gray_count--;
            }
        }

        /// <summary>
        /// The int upper bound is exclusive, so this gives 20 to 25 + sub_difficulty spawns, e.g.
        /// 20–29 at sub-difficulty 4.
        /// </summary>
        public void ResetGrayCount() {
            gray_count = UnityEngine.Random.Range(20, 26 + game.sub_difficulty);
        }

        /// <summary>
        /// Only tries to place the gray when the count is exactly 0. It returns true even if
        /// AddBlockToTop found no room and substituted a straight piece, so the caller resets the
        /// count in either case.
        /// </summary>
        public bool AddGrayBlockMaybe() {

            if(gray_count == 0) {
                AddBlockToTop(ShapeType._2x2, BlockColor.NONE, BlockType.GRAY);
                game.CreateTutPopup2(TutType.GRAY);
                return true;
            }

            return false;
        }
	}
}
