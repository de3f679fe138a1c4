/*
 * Saves and restores the puzzle grid, reads mouse or touch input once per frame, and runs a fixed
 * pool of timed particle effects for the partial RGame class. Grid state moves in stages:
 * SaveGridSaveData snapshots the live grid into a GridSave, DiskLoadGridData fills a GridSave from
 * PlayerPrefs keys built from a prefix, and LoadGridSaveData copies a valid GridSave back and
 * rebuilds the grid's derived state. UpdateInput must run each frame before InputPressed,
 * InputPressing or InputPressComplete are asked, since those only read the counters and release
 * flags it sets. CreateMSP claims a slot in msp, then UpdateMultiStageParticles steps every live
 * slot and counts its frame down, so each step method sees a falling frame value.
 */
using UnityEngine;
using System;
using System.Linq;
using Ralvelia;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

namespace Ralvelia
{
	public partial class RGame {

		/// <summary>
		/// Every read falls back to the value gs already holds, so a missing key leaves that field
		/// unchanged; if the stored "IV" flag is false, or missing while gs.is_valid is false,
		/// nothing else is read. Cell keys join prefix, x and y, e.g. prefix "S", x=3, y=5 gives
		/// "S35BA", "S35BC" and so on.
		/// </summary>
		public void DiskLoadGridData(GridSave gs, string prefix) 
		{
			string k;
			gs.is_valid = LocalGetBool(prefix+"IV", gs.is_valid);

			if (gs.is_valid) {
				for (int x=0; x<COLS; x++) {
					for (int y=0; y<ROWS; y++) {
						k = prefix + x.ToString() + y.ToString();

						gs.blocks[x,y].alive = LocalGetBool(k+"BA", gs.blocks[x,y].alive);
						// Dead cells skip their colour, shape and type keys, so those fields keep
						// whatever gs held before.
						if (gs.blocks[x,y].alive) {
							gs.blocks[x,y].color = (BlockColor)LocalGetInt(k+"BC", (int)gs.blocks[x,y].color);
							gs.blocks[x,y].shape_type = (ShapeType)LocalGetInt(k+"BST", (int)gs.blocks[x,y].shape_type);
							gs.blocks[x,y].type = (BlockType)LocalGetInt(k+"BT", (int)gs.blocks[x,y].type);
						}
					}
				}

				// Reads indices 0 to 4, so breaker_colors needs at least five entries.
				for (int x=0; x<5; x++) {
					gs.breaker_colors[x] = (BlockColor)LocalGetInt(prefix+"BKC"+x.ToString(), (int)gs.breaker_colors[x]);
				}
				gs.breaker_count = LocalGetInt(prefix+"BRKCT", gs.breaker_count);
				gs.buster_count = LocalGetInt(prefix+"BUSCT", gs.buster_count);
				gs.locked_count = LocalGetInt(prefix+"LOKCT", gs.locked_count);
				gs.gray_count = LocalGetInt(prefix+"GRYCT", gs.gray_count);
				gs.prev_drop_idx = LocalGetInt(prefix+"PDI", gs.prev_drop_idx);
				gs.buster_countdown = LocalGetInt(prefix+"BUSCD", gs.buster_countdown);
				gs.locked_row_countdown = LocalGetInt(prefix+"LOKCD", gs.locked_row_countdown);
				gs.total_blocks_destroyed = LocalGetInt(prefix+"TBD", gs.total_blocks_destroyed);
				gs.drop_destroy_streak = LocalGetInt(prefix+"DDS", gs.drop_destroy_streak);
				gs.game_score = LocalGetInt(prefix+"GGS", gs.game_score);
				gs.difficulty = LocalGetInt(prefix+"GD", gs.difficulty);
            }
        }

		/// <summary>
		/// Marks the snapshot valid, and for dead cells copies only the alive flag, leaving old
		/// colour, shape and type in gs. LoadGridSaveData reads those fields only for alive cells,
		/// so the stale values are never used. Score and difficulty come from RGame, not from grid.
		/// </summary>
		public void SaveGridSaveData(GridSave gs) {
			gs.is_valid = true;

			for (int x=0; x<COLS; x++) {
				for (int y=0; y<ROWS; y++) {
					gs.blocks[x,y].alive = grid.blocks[x,y].alive;
					if (gs.blocks[x,y].alive) {
						gs.blocks[x,y].color = grid.blocks[x,y].color;
						gs.blocks[x,y].shape_type = grid.blocks[x,y].shape_type;
						gs.blocks[x,y].type = grid.blocks[x,y].type;
					}
				}
			}

			for (int x=0; x<5; x++) {
				gs.breaker_colors[x] = grid.breaker_colors[x];
			}
			gs.breaker_count = grid.breaker_count;
			gs.buster_count = grid.buster_count;
			gs.locked_count = grid.locked_count;
			gs.gray_count = grid.gray_count;
			gs.prev_drop_idx = grid.prev_drop_idx;
			gs.buster_countdown = grid.buster_countdown;
			gs.locked_row_countdown = grid.locked_row_countdown;
			gs.total_blocks_destroyed = grid.total_blocks_destroyed;
			gs.drop_destroy_streak = grid.drop_destroy_streak;
			gs.game_score = game_score;
			gs.difficulty = difficulty;
		}

		/// <summary>
		/// Does nothing when gs.is_valid is false, so an empty or unread save leaves the current
		/// grid as it is.
		/// </summary>
		public void LoadGridSaveData(GridSave gs) 
		{
			if (gs.is_valid) {
				for (int x=0; x<COLS; x++) {
					for (int y=0; y<ROWS; y++) {
						grid.blocks[x,y].alive = gs.blocks[x,y].alive;
						if (grid.blocks[x,y].alive) {
							grid.blocks[x,y].color = gs.blocks[x,y].color;
							grid.blocks[x,y].shape_type = gs.blocks[x,y].shape_type;
							grid.blocks[x,y].type = gs.blocks[x,y].type;

							// Staggers the fade-in by row. Row 0 starts at 0, row 3 at -0.3, so
							// higher rows appear later.
							grid.blocks[x,y].create_fade = -y * 0.1f;
                        }
						
						// Runs for every cell, dead or alive, after its fields are set.
						grid.blocks[x,y].FixUpAfterLoad();
					}
				}

				for (int x=0; x<5; x++) {
					grid.breaker_colors[x] = gs.breaker_colors[x];
				}
				grid.breaker_count = gs.breaker_count;
				grid.buster_count = gs.buster_count;
				grid.locked_count = gs.locked_count;
				grid.gray_count = gs.gray_count;
				grid.prev_drop_idx = gs.prev_drop_idx;
				grid.buster_countdown = gs.buster_countdown;
				grid.locked_row_countdown = gs.locked_row_countdown;
				grid.total_blocks_destroyed = gs.total_blocks_destroyed;
				grid.drop_destroy_streak = gs.drop_destroy_streak;
				game_score = gs.game_score;
				difficulty = gs.difficulty;

				// These run only after every field and count is restored, so they work on the full
				// loaded state rather than a mix of old and new values.
				grid.CalculateSubDifficulty(false);
				grid.UpdateCellStates(false);
				grid.LoadFinalizeEffects();
            }
        }

        /// <summary>
        /// The Set methods below only stage values; this call writes them out.
        /// </summary>
        public void LocalFlush()
        {
            PlayerPrefs.Flush();
        }

		/// <summary>
		/// HasKey is checked first so a missing key returns the caller's default rather than the
		/// library's own default.
		/// </summary>
		public long LocalGetLong(string s, long default_value) {
			if (PlayerPrefs.HasKey(s))
				return PlayerPrefs.GetLong(s);
			return default_value;
		}

		public int LocalGetInt(string s, int default_value) {
		    if (PlayerPrefs.HasKey(s))
				return PlayerPrefs.GetInt(s);
			return default_value;
		}

		public float LocalGetFloat(string s, float default_value) {
			if (PlayerPrefs.HasKey(s))
				return PlayerPrefs.GetFloat(s);
			return default_value;
		}
		
		/// <summary>
		/// The string getter hands the default straight to the library instead of checking HasKey.
		/// </summary>
		public string LocalGetString(string s, string default_value) {
			return PlayerPrefs.GetString(s, default_value);
		}

		public bool LocalGetBool(string s, bool default_value) {
			if (PlayerPrefs.HasKey(s))
				return PlayerPrefs.GetBool(s);
			return default_value;
		}

		/// <summary>
		/// Thin pass-throughs to the aliased PlayerPrefs; nothing is written until LocalFlush.
		/// </summary>
		public void LocalSetLong(string s, long new_value) {
			PlayerPrefs.SetLong(s, new_value);
		}

		public void LocalSetInt(string s, int new_value) {
			PlayerPrefs.SetInt(s, new_value);
		}

		public void LocalSetFloat(string s, float new_value) {
			PlayerPrefs.SetFloat(s, new_value);
		}

		public void LocalSetString(string s, string new_value) {
			PlayerPrefs.SetString(s, new_value);
		}
		
		public void LocalSetBool(string s, bool new_value) {
			PlayerPrefs.SetBool(s, new_value);
		}

		/// <summary>
		/// Caches the screen size once; it is not refreshed here if the screen changes later.
		/// </summary>
		public void InitInput() {
			screen_size = new Vector2(Screen.width, Screen.height);
		}
		/// <summary>
		/// In the editor the mouse drives input; on devices the first touch does. mouse_frames and
		/// touch_frames count consecutive held frames, and mouse_up or touch_up is true only on the
		/// single frame a press ends. The hit point on game_manager.box becomes mouse_position,
		/// with its y negated.
		/// </summary>
		public void UpdateInput() {
			if (Application.isEditor) {
				mouse_up = false;
				if (Input.GetMouseButton(0)) {
					mouse_frames++;
				} else {
					if (mouse_frames > 0) {
						mouse_up = true;
                    } else {
						// An idle mouse parks the pointer at (0, 1000), but the raycast below
						// still overwrites it whenever the cursor is over the box, so hovering
						// works in the editor.
						mouse_position = Vector2.up * 1000.0f;
                    }
					mouse_frames = 0;
                }

				if (game_manager.box.Raycast(game_manager.camera_script.the_camera.ScreenPointToRay(Input.mousePosition), out raycast_hit, float.PositiveInfinity)) {
					mouse_position.x = raycast_hit.point.x;
					mouse_position.y = -raycast_hit.point.y;
                }

            } else {
				// On devices, both flags are cleared at the start of each frame, so a release is
				// reported for one frame only.
				touch_up = false;
				if (Input.touchCount > 0) {
					Touch t = Input.GetTouch(0);
					touch_frames++;

					raw_touch_pos = t.position;
				} else {
					if (touch_frames > 0) {
						touch_up = true;
					}

					touch_frames = 0;

					// On the release frame the pointer is parked here, so callers reacting to
					// touch_up see the parked position, while the editor branch keeps the last hit
					// point.
					mouse_position = Vector2.up * 1000.0f;
					raw_touch_pos = Vector2.up * 1000.0f;
				}

				// Raycasts only while a touch is held, so the parked position set on release is
				// not overwritten.
				if (touch_frames > 0 && game_manager.box.Raycast(game_manager.camera_script.the_camera.ScreenPointToRay(raw_touch_pos), out raycast_hit,
					float.PositiveInfinity))
				{
					mouse_position.x = raycast_hit.point.x;
					mouse_position.y = -raycast_hit.point.y;
				}
			}
		}

		/// <summary>
		/// Clears counters and parks the pointer but leaves mouse_up and touch_up alone; they are
		/// cleared on the next UpdateInput.
		/// </summary>
		public void ResetInput() {
			mouse_frames = 0;
			touch_frames = 0;
			mouse_position = Vector2.up * 1000.0f;
			mouse_menu_selection = -1;
			menu_selection = -1;
		}
		
		/// <summary>
		/// On iPhone and Android, highlights show only while a finger is down; on other platforms
		/// they always show.
		/// </summary>
		public bool ShouldHighlight() {
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				return InputPressing();
            } else {
				return true;
            }
        }

		public bool InputPressing() {
			if (mouse_frames > 0 || touch_frames > 0)
				return true;
			return false;
		}

		/// <summary>
		/// True for exactly one frame per press: the first held frame for the mouse, the second for
		/// a touch.
		/// </summary>
		public bool InputPressed() {
			if (mouse_frames == 1 || touch_frames == 2)
				return true;
			return false;
		}

		/// <summary>
		/// Escape counts as a completed press and stores back_index in menu_selection, which by
		/// default is -1.
		/// </summary>
		public bool InputPressComplete(int back_index=-1) {
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				menu_selection = back_index;
				return true;
			}
			if (mouse_up || touch_up)
				return true;
			return false;
		}

		public bool PressingShift()
		{
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				return true;
			return false;
		}

		public bool PressingControl()
		{
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
				return true;
			return false;
		}

		public bool PressingAlt()
		{
			if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
				return true;
			return false;
		}

		public bool PressingEnter()
		{
			if (Input.GetKey(KeyCode.Return))
				return true;
			return false;
		}

		public bool PressingSpace()
		{
			if (Input.GetKey(KeyCode.Space))
				return true;
			return false;
		}

		public bool PressingEscape()
		{
			if (Input.GetKey(KeyCode.Escape))
				return true;
			return false;
		}

		/// <summary>
		/// True only when none of the six keys checked above is held.
		/// </summary>
		public bool PressingNothing()
		{
			if (!PressingShift() && !PressingAlt() && !PressingControl() && !PressingSpace() && !PressingEscape() && !PressingEnter())
				return true;
			return false;
		}

		/// <summary>
		/// ProcessMSP sees the frame value before it is lowered, so an effect created with frame 20
		/// runs with 20 down to 1, and its slot is free again at 0.
		/// </summary>
		public void UpdateMultiStageParticles()
		{
			for (int i = 0; i < MAX_MSP; i++)
			{
				if (msp[i].frame > 0)
				{
					ProcessMSP(msp[i]);
					msp[i].frame--;
				}
			}
		}

		/// <summary>
		/// Takes the first slot whose frame is 0 or less; when all MAX_MSP slots are busy, slot 0
		/// is overwritten. frames is a duration for DELAYED_LOAD and LINE_SPARKLE, but a shape type
		/// stored in special for the two outline types; a duration left at -1 makes the slot count
		/// as free, so nothing runs.
		/// </summary>
		public void CreateMSP(MSPType type, Vector2 pos, Color clr1, Color clr2, int frames=-1)
		{
			int i = 0;
			for (; i < MAX_MSP; i++)
			{
				if (msp[i].frame <= 0)
					break;
			}
			if (i == MAX_MSP)
				i = 0;

			msp[i].type = type;
			msp[i].pos = pos;
			msp[i].c1 = clr1;
			msp[i].c2 = clr2;
			switch (type)
			{
				case MSPType.COLOR_LINE:
					msp[i].frame = 20;
					break;
				case MSPType.BREAKER:
					msp[i].frame = 16;
					break;
				case MSPType.GRAY:
					msp[i].frame = 15;
					break;
				case MSPType.BUSTER:
					msp[i].frame = 30;
					break;
				case MSPType.LOCKED_CREATE:
					msp[i].frame = 15;
					break;
				case MSPType.BLOCK_CREATE:
					msp[i].frame = 10;
					break;
				case MSPType.BREAKER_CREATE:
					msp[i].frame = 12;
					break;
				case MSPType.DELAYED_LOAD:
					msp[i].frame = frames;
					break;
				case MSPType.DROP_OUTLINE:
					msp[i].frame = 15;
					msp[i].special = frames;
					break;
				case MSPType.LOCK_OUTLINE:
					msp[i].frame = 12;
					msp[i].special = frames;
					break;
				case MSPType.LINE_SPARKLE:
					msp[i].special = frames;
					msp[i].frame = frames;
					break;
			}
		}

		public void ProcessMSP(MSParticle mp)
		{
			switch (mp.type)
			{
				case MSPType.COLOR_LINE: ColorLineStep(mp); break;
				case MSPType.BREAKER: BreakerStep(mp); break;
				case MSPType.GRAY: GrayStep(mp); break;
				case MSPType.BUSTER: BusterStep(mp); break;
				case MSPType.LOCKED_CREATE: LockedCreateStep(mp); break;
				case MSPType.BLOCK_CREATE: BlockCreateStep(mp); break;
				case MSPType.BREAKER_CREATE: BreakerCreateStep(mp); break;
				// Emits nothing until the last processed frame, so the frames value given to
				// CreateMSP acts as a delay in updates before one gradient particle appears.
				case MSPType.DELAYED_LOAD:
					if (mp.frame == 1)
                    {
						Vector2 v = Vector2.right * UnityEngine.Random.Range(400.0f, 500.0f) + Vector2.up * 30.0f;
						pm_add.Single2((int)AtlasIndex0.GRADIENT_LR, // particle type
							mp.pos,  // initial position
							Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, // rotation linvel anglevel gravity
							v, // initial size
							Vector2.right * 3.0f, // sizevel,
							mp.c1, mp.c2, UnityEngine.Random.Range(0.5f, 0.55f), UnityEngine.Random.Range(0.8f, 1.1f), false);
                    }
					break;
				case MSPType.DROP_OUTLINE:
					DropOutlineStep(mp);
					break;
				case MSPType.LOCK_OUTLINE:
					LockOutlineStep(mp);
					break;
				case MSPType.LINE_SPARKLE:
					LineSparkleStep(mp);
					break;
			}
		}

		public void DropOutlineStep(MSParticle mp) 
		{
			// sc shrinks from 0 at frame 15 to -0.42 at frame 1. inner_scl goes from 0.65 to -0.33
			// over the same span, and alpha falls with frame/15.
			float sc = -(15 - mp.frame) * 0.03f;
			float inner_scl;
			Color clr = Color.Lerp(mp.c1, mp.c2, UnityEngine.Random.value);
			clr.a = (mp.frame / 15f);
			// This pass keeps fixed scales, so only its alpha changes over the effect.
			DrawBlockOutlineCustom(mp.pos, 0.1f, 0.6f, (ShapeType)mp.special, clr, (int)AtlasIndex0.BOX_SOLID1);
			// The alpha is reset to a random high value, so the second outline flickers instead of
			// fading.
			clr.a = UnityEngine.Random.Range(0.8f, 1f);
			inner_scl = sc + 0.05f + mp.frame * 0.04f;
			DrawBlockOutlineCustom(mp.pos, sc, inner_scl, (ShapeType)mp.special, clr, (int)AtlasIndex0.BOX_GLOW2);
		}

		/// <summary>
		/// Same two outlines as DropOutlineStep over 12 frames: sc runs from 0 at frame 12 to -0.33
		/// at frame 1, and inner_scl from 0.53 to -0.24.
		/// </summary>
		public void LockOutlineStep(MSParticle mp)
		{
			float sc = -(12 - mp.frame) * 0.03f;
			float inner_scl;
			Color clr = Color.Lerp(mp.c1, mp.c2, UnityEngine.Random.value);
			clr.a = (mp.frame / 12f);
			DrawBlockOutlineCustom(mp.pos, 0.1f, 0.6f, (ShapeType)mp.special, clr, (int)AtlasIndex0.BOX_SOLID1);
			clr.a = UnityEngine.Random.Range(0.8f, 1f);
			inner_scl = sc + 0.05f + mp.frame * 0.04f;
			DrawBlockOutlineCustom(mp.pos, sc, inner_scl, (ShapeType)mp.special, clr, (int)AtlasIndex0.BOX_GLOW2);
		}

		/// <summary>
		/// Each step fires streaks at 90 and 270 degrees from a point that swaps sides of pos.y.
		/// The offset grows as frame falls: frame 20 gives +35, frame 19 gives -38, frame 1 gives
		/// -92.
		/// </summary>
		public void ColorLineStep(MSParticle mp)
		{
			Vector2 pos = mp.pos; 
			Vector2 vel;
			vel.x = 2.0f;
			vel.y = 400.0f + mp.frame * 3.0f;

			pos.y += (mp.frame % 2 == 0 ? 1.0f : -1.0f) * (95.0f - mp.frame * 3.0f);
			pm_add.DirectionalStreaks2((int)AtlasIndex0.STREAK2,
				pos,
				1, 50.0f, 5.0f, DEGREES_90,
				vel, Vector2.up * 0.1f,
				  2.0f, 6.0f, 0.01f,
				  mp.c1, mp.c2,
				  UnityEngine.Random.Range(0.5f, 0.6f) + (mp.frame * 0.01f), 2.0f, 2.5f, false);

			pm_add.DirectionalStreaks2((int)AtlasIndex0.STREAK2,
				pos,
				1, 50.0f, 5.0f, DEGREES_270,
				vel, Vector2.up * 0.1f,
				  2.0f, 6.0f, 0.01f,
				  mp.c1, mp.c2,
				  UnityEngine.Random.Range(0.5f, 0.6f) + (mp.frame * 0.01f), 2.0f, 2.5f, false);

			// The outline box steps one column per frame at an absolute x that ignores mp.pos.x:
			// column 0 maps to -3.5 GRID_SZ, column 7 to +3.5 GRID_SZ.
			int xp = (mp.frame % COLS);
			pos.x = (xp - 3.5f) * GRID_SZ;
			pos.y = mp.pos.y + UnityEngine.Random.Range(-60.0f, 60.0f);
			vel = Vector2.one * 29.25f;
			vel *= 1.1f;
			pm_add.Single((int)AtlasIndex0.BOX_OUTLINE2, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * -0.1f, mp.c1,
				UnityEngine.Random.Range(0.8f, 0.9f), UnityEngine.Random.Range(3.0f, 4.0f));
		}

		public void LineSparkleStep(MSParticle mp) 
		{
			Vector2 pos, vel = Vector2.one * (GRID_SZ*UnityEngine.Random.Range(0.08f, 0.1f));

			// The sparkle count shrinks as the effect runs, e.g. frame 10 gives 10 sparkles and
			// frame 1 gives 5.
			int i, count = 5 + mp.frame / 2;
			for (i = 0; i < count; i++)
			{
				// The integer Random.Range excludes its upper bound, so the offsets lie in
				// -16..15, shifted by half a step.
				pos.x = GRID_SZ / 4.0f * (UnityEngine.Random.Range(-16, 16) + 0.5f);
				// Range(-2, 2) likewise yields -2..1, so rows lie within 1.5 quarter cells above
				// or below mp.pos.y; x ignores mp.pos.x.
				pos.y = mp.pos.y + GRID_SZ / 4.0f * (UnityEngine.Random.Range(-2, 2) + 0.5f);
				
				
				pm_add.Single((int)AtlasIndex0.BOX_GLOW1, 
					pos, 
					Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f,
					vel, 
					Vector2.one*0.05f, 
					(UnityEngine.Random.value > 0.5f ? mp.c1 : mp.c2) * UnityEngine.Random.Range(1.0f, 1.5f),
					UnityEngine.Random.Range(1.1f, 1.2f),
					UnityEngine.Random.Range(5.0f, 8.0f));
			}
		}

		/// <summary>
		/// Four streaks fire on the diagonals (45, 135, 225 and 315 degrees), and size and offset
		/// shrink with frame, e.g. sz is 10.8 at frame 16 and 6.3 at frame 1.
		/// </summary>
		public void BreakerStep(MSParticle mp) 
		{
			Vector2 pos = mp.pos, vel;
			vel.x = 2.0f;
			vel.y = 100.0f + mp.frame * 2.0f;

			float sz = 6.0f + mp.frame * 0.3f, osz = BOSZ + mp.frame * 0.3f;
			for (int i = 0; i < 4; i++)
			{
				pm_add.DirectionalStreaks2((int)AtlasIndex0.STREAK1,
					pos,
					1, osz, osz, DEGREES_90*i + DEGREES_45,
					vel, Vector2.up * 0.1f,
					  sz, sz*2.0f, 0.005f,
					  mp.c1, mp.c2,
					  UnityEngine.Random.Range(0.7f, 0.8f) + (mp.frame * 0.02f), 2.0f, 2.5f, false);
			}
		}

		public void GrayStep(MSParticle mp) {
			Vector2 pos = mp.pos, vel;
			// down starts at 1 (GRAY starts at frame 15) and grows by one per step, sending two
			// mirrored sparks up and down one cell per frame.
			int down = ROWS - mp.frame;
			pos.y = mp.pos.y + down * GRID_SZ;
			vel = Vector2.one * 29.25f;
			// Each spark is drawn only while it lies within ±520 vertically, so sparks stop at
			// that band.
			if (pos.y < 520.0f) {
				pm_front.Single2((int)AtlasIndex0.BOX_OUTLINE3, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * -0.3f, mp.c1,
					mp.c2,
					UnityEngine.Random.Range(0.6f, 0.8f), UnityEngine.Random.Range(2.0f, 2.5f), false);
					
				pm_add.Single((int)AtlasIndex0.BOX_OUTLINE2, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * -0.1f, mp.c1,
					UnityEngine.Random.Range(0.8f, 0.9f), UnityEngine.Random.Range(2.5f, 3.0f));
			}
			pos.y = mp.pos.y - down * GRID_SZ;
			if (pos.y > -520.0f) {
				pm_front.Single2((int)AtlasIndex0.BOX_OUTLINE3, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * -0.3f, mp.c1,
					mp.c2,
					UnityEngine.Random.Range(0.6f, 0.8f), UnityEngine.Random.Range(2.0f, 2.5f), false);
					
				pm_add.Single((int)AtlasIndex0.BOX_OUTLINE2, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * -0.1f, mp.c1,
					UnityEngine.Random.Range(0.8f, 0.9f), UnityEngine.Random.Range(2.5f, 3.0f));
			}
		}

		/// <summary>
		/// Two outlines per step at a random row 0..frame above pos, the integer upper bound being
		/// exclusive. The fade factor (25 - frame) / 25 rises from 0.4 at frame 15 to 0.96 at frame
		/// 1, so the effect brightens as it ends.
		/// </summary>
		public void LockedCreateStep(MSParticle mp)
		{
			Vector2 pos = mp.pos, vel = Vector2.one * BSZ;

			int up,i;
			float fade;
			for (i = 0; i < 2; i++)
			{
				fade = UnityEngine.Random.Range(0.4f, 0.6f) * ((25 - mp.frame) / 25.0f);
				up = UnityEngine.Random.Range(0, mp.frame + 1);
				pos.y = mp.pos.y + up * GRID_SZ;
				if (pos.y < 520.0f)
				{
					pm_back.Single2((int)AtlasIndex0.BOX_OUTLINE1, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one*-0.2f, C_danger1 * 0.6f, C_danger1, fade, UnityEngine.Random.Range(0.6f, 1.2f), false);
					pm_front.Single2((int)AtlasIndex0.BOX_OUTLINE1, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * 0.05f, C_danger1 * 0.6f, C_danger1, fade, UnityEngine.Random.Range(0.8f, 1.5f), false);

				}
			}
		}

		/// <summary>
		/// Rows reach 0 up to frame + 4 above pos, since the inner Range(1, 6) adds 1 to 5. The
		/// fade factor (25 - frame) / 35 grows from 0.43 at frame 10 to 0.69 at frame 1.
		/// </summary>
		public void BlockCreateStep(MSParticle mp)
		{
			Vector2 pos = mp.pos, vel = Vector2.one * (GRID_SZ * 0.44f);

			int up, i;
			float fade;
			for (i = 0; i < 2; i++)
			{
				fade = UnityEngine.Random.Range(0.4f, 0.5f) * ((25 - mp.frame) / 35.0f);
				up = UnityEngine.Random.Range(0, mp.frame + UnityEngine.Random.Range(1,6));
				pos.y = mp.pos.y + up * GRID_SZ;
				if (pos.y < 520.0f)
				{
					if (i == 0)
						pm_back.Single2((int)AtlasIndex0.BOX_SOLID1, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * -0.05f, mp.c1, mp.c2,
							fade, UnityEngine.Random.Range(0.8f, 1.2f), false);
					else
						pm_back.Single2((int)AtlasIndex0.BOX_SOLID1, pos, Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.one * -0.1f, mp.c1, mp.c2,
							fade, UnityEngine.Random.Range(0.6f, 1.0f), false);
				}
			}
		}

		/// <summary>
		/// Four attempts per step, each emitting two glows at a random breaker_offset entry 0..3,
		/// so that array needs at least four entries. Only the first attempt uses the shorter
		/// lifetime range.
		/// </summary>
		public void BreakerCreateStep(MSParticle mp)
		{
			Vector2 pos = mp.pos, vel = Vector2.one * CZ;

			int up, i;
			float fade;
			for (i = 0; i < 4; i++)
			{
				fade = UnityEngine.Random.Range(0.5f, 0.7f) * ((25 - mp.frame) / 35.0f);
				up = UnityEngine.Random.Range(0, mp.frame + UnityEngine.Random.Range(1, 6));
				pos.y = mp.pos.y + up * GRID_SZ;
				if (pos.y < 520.0f)
				{
					if (i == 0)
					{
						int j,k;
						for (j = 0; j < 2; j++)
						{
							k = UnityEngine.Random.Range(0, 4);
							pm_back.Single2((int)AtlasIndex0.BOX_GLOW1, pos + breaker_offset[k], Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.zero, mp.c1, mp.c2,
								fade*UnityEngine.Random.Range(1.0f, 1.5f), UnityEngine.Random.Range(0.8f, 1.2f), false);
						}
					} else {
						
						int j, k;
						for (j = 0; j < 2; j++)
						{
							k = UnityEngine.Random.Range(0, 4);
							pm_back.Single2((int)AtlasIndex0.BOX_GLOW1, pos + breaker_offset[k], Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f, vel, Vector2.zero, mp.c1, mp.c2,
								fade * UnityEngine.Random.Range(1.0f, 1.5f), UnityEngine.Random.Range(1.0f, 1.5f), false);
						}
					}
				}
			}
		}

		/// <summary>
		/// The spark count falls with frame, e.g. 8 at frame 30 and 1 at frame 1. Each spark lands
		/// up to one row and seven columns from pos, and any outside the ±520 by ±260 box is
		/// dropped.
		/// </summary>
		public void BusterStep(MSParticle mp)
		{

			Vector2 pos = mp.pos, vel = Vector2.one*(GRID_SZ*0.5f);

			int up, i, count = (mp.frame / 4) + 1;
			for (i = 0; i < count; i++)
			{
				up = UnityEngine.Random.Range(-1, 2);
				pos.y = mp.pos.y+up * GRID_SZ;
				int right = UnityEngine.Random.Range(-7, 8);
				pos.x = mp.pos.x+right * GRID_SZ;
				if (pos.y < 520.0f && pos.y > -520.0f && pos.x < 260.0f && pos.x > -260.0f)
				{
					pm_add.Single2((int)AtlasIndex0.BOX_OUTLINE1, pos,
						Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f,
						vel,
						Vector2.one*UnityEngine.Random.Range(0.3f,0.5f), mp.c1, mp.c2,
						UnityEngine.Random.Range(1.0f, 1.5f), UnityEngine.Random.Range(5.0f, 6.0f), false);
					pm_front.Single((int)AtlasIndex0.BOX_OUTLINE2, pos,
						Vector2.up, 0.0f, 0.0f, 0.0f, 0.0f,
						vel * 0.9f,
						Vector2.one * 0.1f, mp.c1,
						UnityEngine.Random.Range(0.8f, 0.9f), UnityEngine.Random.Range(3.0f, 4.0f));
				}
			}
		}

	} // RGame
} // namespace
