/*
 * Holds the shared state of the RGame partial class: render layers, fade and timer values, flat
 * per-cell grid arrays, scores, options, unlock and ad counters, colors, and constant outline
 * tables for the block shapes. The constructor stores the UnityManager, sizes the UI, starts game
 * services and takes the manager's audio layer. It then builds the particle and ring managers, the
 * camera, the grid, the breaker particles and the front UI, each given a reference to this
 * instance. Last, it runs InitializeGlobals and clears paused.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Ralvelia;



namespace Ralvelia
{
	public partial class RGame
	{
		public UnityRenderLayer url_base;
		public UnityRenderLayer url_add;
		public UnityRenderLayer url_base2;
		public UnityRenderLayer url_overlay;

		public float main_bg_fade = 1.0f;
		public bool hide_ui = false;
		public float room_glow_fade;
		public bool ui_bg = false;
		public float ui_bg_fade = 0.0f;
		public float gif_fade = 0.0f;
		public int gif_frame = 0;
		public float gif_frame_timer = 0.0f;

		/// <summary>
		/// The size comes from DBG_MAX, which is declared after this field; as a const it is
		/// already 500 here, so the array holds 500 samples.
		/// </summary>
		public float[] dbg_graph = new float[DBG_MAX];
		public const int DBG_MAX = 500;
		public int dbg_counter = 0;

		/// <summary>
		/// The grid is 8 columns by 16 rows with a cell pitch of GRID_SZ = 65 units, so the full
		/// grid spans 8*65 = 520 by 16*65 = 1040 units.
		/// </summary>
		public const int ROWS = 16;
		public const int COLS = 8;
		public const float GRID_SZ = 65.0f;
		/// <summary>
		/// Per-cell arrays are flat, sized COLS*ROWS = 8*16 = 128; the cell index is col*ROWS + row.
		/// </summary>
		public float[] grid_vol = new float[COLS*ROWS];
		/// <summary>
		/// Uses the same flat COLS*ROWS layout and size as grid_vol: 128 entries.
		/// </summary>
		public float[] grid_fade = new float[COLS*ROWS];

		/// <summary>
		/// Holds one entry per row, 16 in all.
		/// </summary>
		public float[] row_flash = new float[ROWS];
		public float prev_td;

		public float spd_fade;
		public float outline_fade;
		float pause_speed_fade = 1.0f;


		float tutorial_arrow_fade;
		float tutorial_cycle;


		/// <summary>
		/// This is half the drawn side of a cell. Two halves give 2*31.85 = 63.7 against a pitch of
		/// 65, leaving a 1.3-unit gap between neighbouring blocks. Multi-cell outlines add GRID_SZ
		/// on each extended side: a 2x1 spans x from -31.85 to 96.85, so it is 128.7 wide, which is
		/// 2*65 - 1.3.
		/// </summary>
		public const float BSZ = 31.85f;  // underlap game blocks a bit
		public const float CZ = 13.0f;
		/// <summary>
		/// Each outline is closed, because the last vertex repeats the first; a 1x1 square
		/// therefore has 5 points for 4 edges. Coordinates are relative to the centre of the
		/// block's origin cell.
		/// </summary>
		public Vector2[] block_verts1x1 = {
			new Vector2(-BSZ,-BSZ),
			new Vector2(-BSZ,+BSZ),
			new Vector2(+BSZ,+BSZ),
			new Vector2(+BSZ,-BSZ),
			new Vector2(-BSZ,-BSZ),
		};
		/// <summary>
		/// Pairs with block_verts1x1 index by index and has the same length. Each offset has the
		/// opposite signs of its vertex; for example, vertex (-BSZ,-BSZ) pairs with (+CZ,+CZ). So
		/// every offset points CZ = 13 units inward on both axes.
		/// </summary>
		public Vector2[] block_corner1x1 = {
			new Vector2(+CZ,+CZ),
			new Vector2(+CZ,-CZ),
			new Vector2(-CZ,-CZ),
			new Vector2(-CZ,+CZ),
			new Vector2(+CZ,+CZ),
		};

		/// <summary>
		/// The origin is the cell at minimum x and maximum y; the square extends one cell toward +x
		/// and one toward -y.
		/// </summary>
		public Vector2[] block_verts2x2 = {
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,+BSZ),
			new Vector2(+(BSZ+GRID_SZ),+BSZ),
			new Vector2(+(BSZ+GRID_SZ),-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
		};

		/// <summary>
		/// The origin is the left cell; the bar extends one cell toward +x.
		/// </summary>
		public Vector2[] block_verts2x1 = {
			new Vector2(-BSZ,-BSZ),
			new Vector2(-BSZ,+BSZ),
			new Vector2(+(BSZ+GRID_SZ),+BSZ),
			new Vector2(+(BSZ+GRID_SZ),-BSZ),
			new Vector2(-BSZ,-BSZ),
		};

		/// <summary>
		/// The origin is the middle cell; the bar extends one cell each way on x, spanning -96.85
		/// to 96.85.
		/// </summary>
		public Vector2[] block_verts3x1 = {
			new Vector2(-(BSZ+GRID_SZ),-BSZ),
			new Vector2(-(BSZ+GRID_SZ),+BSZ),
			new Vector2(+(BSZ+GRID_SZ),+BSZ),
			new Vector2(+(BSZ+GRID_SZ),-BSZ),
			new Vector2(-(BSZ+GRID_SZ),-BSZ),
		};

		/// <summary>
		/// The origin is the top cell; the bar extends one cell toward -y.
		/// </summary>
		public Vector2[] block_verts1x2 = {
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,+BSZ),
			new Vector2(+BSZ,+BSZ),
			new Vector2(+BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
		};

		/// <summary>
		/// The origin is the middle cell; the bar extends one cell each way on y.
		/// </summary>
		public Vector2[] block_verts1x3 = {
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,+(BSZ+GRID_SZ)),
			new Vector2(+BSZ,+(BSZ+GRID_SZ)),
			new Vector2(+BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
		};

		// L blocks

		public Vector2[] block_vertsL1 = {
			new Vector2(-(BSZ+GRID_SZ),-BSZ),
			new Vector2(-(BSZ+GRID_SZ),+BSZ),
			new Vector2(-BSZ,+BSZ),
			new Vector2(-BSZ,+(BSZ+GRID_SZ)),
			new Vector2(+BSZ,+(BSZ+GRID_SZ)),
			new Vector2(+BSZ,-BSZ),
			new Vector2(-(BSZ+GRID_SZ),-BSZ),
		};

		/// <summary>
		/// Has seven points, matching block_vertsL1 index for index. Each L shape covers three
		/// cells, with the origin at the corner cell. L1 adds the cells at -x and +y.
		/// </summary>
		public Vector2[] block_cornerL1 = {
			new Vector2(+CZ,+CZ),
			new Vector2(+CZ,-CZ),
			new Vector2(+CZ,-CZ),
			new Vector2(+CZ,-CZ),
			new Vector2(-CZ,-CZ),
			new Vector2(-CZ,+CZ),
			new Vector2(+CZ,+CZ),
		};

		/// <summary>
		/// L2 adds the cells at +y and +x to the origin cell.
		/// </summary>
		public Vector2[] block_vertsL2 = {
			new Vector2(-BSZ,-BSZ),
			new Vector2(-BSZ,+(BSZ+GRID_SZ)),
			new Vector2(+BSZ,+(BSZ+GRID_SZ)),
			new Vector2(+BSZ,+BSZ),
			new Vector2(+(BSZ+GRID_SZ),+BSZ),
			new Vector2(+(BSZ+GRID_SZ),-BSZ),
			new Vector2(-BSZ,-BSZ),
		};

		public Vector2[] block_cornerL2 = {
			new Vector2(+CZ,+CZ),
			new Vector2(+CZ,-CZ),
			new Vector2(-CZ,-CZ),
			new Vector2(-CZ,-CZ),
			new Vector2(-CZ,-CZ),
			new Vector2(-CZ,+CZ),
			new Vector2(+CZ,+CZ),
		};

		/// <summary>
		/// L3 adds the cells at -x and -y to the origin cell.
		/// </summary>
		public Vector2[] block_vertsL3 = {
			new Vector2(-(BSZ+GRID_SZ),-BSZ),
			new Vector2(-(BSZ+GRID_SZ),+BSZ),
			new Vector2(+BSZ,+BSZ),
			new Vector2(+BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,-BSZ),
			new Vector2(-(BSZ+GRID_SZ),-BSZ),
		};

		public Vector2[] block_cornerL3 = {
			new Vector2(+CZ,+CZ),
			new Vector2(+CZ,-CZ),
			new Vector2(-CZ,-CZ),
			new Vector2(-CZ,+CZ),
			new Vector2(+CZ,+CZ),
			new Vector2(+CZ,+CZ),
			new Vector2(+CZ,+CZ),
		};

		/// <summary>
		/// L4 adds the cells at -y and +x to the origin cell.
		/// </summary>
		public Vector2[] block_vertsL4 = {
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,+BSZ),
			new Vector2(+(BSZ+GRID_SZ),+BSZ),
			new Vector2(+(BSZ+GRID_SZ),-BSZ),
			new Vector2(+BSZ,-BSZ),
			new Vector2(+BSZ,-(BSZ+GRID_SZ)),
			new Vector2(-BSZ,-(BSZ+GRID_SZ)),
		};

		public Vector2[] block_cornerL4 = {
			new Vector2(+CZ,+CZ),
			new Vector2(+CZ,-CZ),
			new Vector2(-CZ,-CZ),
			new Vector2(-CZ,+CZ),
			new Vector2(-CZ,+CZ),
			new Vector2(-CZ,+CZ),
			new Vector2(+CZ,+CZ),
		};



		public GameAtlas[] atlas;
		public GameAtlas cur_atlas;
		const int NUM_ATLASES = 1;

		public FontInfo[] font;
		public FontInfo cur_font;
		const int NUM_FONTS = 1;

		public Vector3[] vertices;
		public Vector2[] UVs;
		public Color[] colors;

		public int numTotalQuads;
		public int quadIndex;
		public float z_offset;
		UnityRenderLayer url_drawing;

		// still need this offset for :|
		const float STRING_OFFSETX = 0.135f;
		const float STRING_OFFSETY = 1.38f;

		/// <summary>
		/// Each of the 32 segments steps 2π/32 ≈ 0.196 rad (11.25°), and a quarter turn takes 32/4
		/// = 8 segments. That is the same count and step as ARC90_SEGMENTS below.
		/// </summary>
		public const int ARC360_SEGMENTS = 32;  // this should be divisible by 4
		public const float DEGREES_ARC360 = Mathf.PI * 2.0f / ARC360_SEGMENTS;
		/// <summary>
		/// Each of the 64 segments steps 2π/64 ≈ 0.098 rad (5.625°), so a quarter turn takes 16
		/// segments.
		/// </summary>
		public const int ARC360_SEGMENTS2 = 64;  // this should be divisible by 4
		public const float DEGREES_ARC3602 = Mathf.PI * 2.0f / ARC360_SEGMENTS2;
		public const int ARC90_SEGMENTS = 8;
		/// <summary>
		/// The step is π/2 divided by 8, which is π/16 ≈ 0.196 rad, equal to DEGREES_ARC360.
		/// </summary>
		public const float DEGREES_ARC90 = Mathf.PI / 2.0f / ARC90_SEGMENTS;

		public bool slow_frametime;  // frametime calculations during debug
		// degree helpers
		// note: counterclockwise
		public const float DEGREES_360 = Mathf.PI * 2.0f;
		/// <summary>
		/// Despite the names, these values are radians: DEGREES_270 = 3π/2 ≈ 4.712. Multiplying a
		/// count of degrees by DEGREES_1 = π/180 ≈ 0.01745 converts it to radians.
		/// </summary>
		public const float DEGREES_270 = Mathf.PI * 3.0f / 2.0f;
		public const float DEGREES_180 = Mathf.PI;
		public const float DEGREES_135 = Mathf.PI * 3.0f / 4.0f;
		public const float DEGREES_120 = Mathf.PI * 2.0f / 3.0f;
		public const float DEGREES_90 = Mathf.PI / 2.0f;
		public const float DEGREES_60 = Mathf.PI / 3.0f;
		public const float DEGREES_45 = Mathf.PI / 4.0f;
		public const float DEGREES_30 = Mathf.PI / 6.0f;
		public const float DEGREES_22_5 = Mathf.PI / 8.0f;
		public const float DEGREES_15 = Mathf.PI / 12.0f;
		public const float DEGREES_1 = Mathf.PI / 180.0f;
		public const float DEGREES_0 = 0.0f;

		public const int MAX_SCORES = 20;
		/// <summary>
		/// scores_nrml and scores_spd each hold MAX_SCORES = 20 entries, all 0 at start.
		/// </summary>
		public int[] scores_nrml = new int[MAX_SCORES];
		public int[] scores_spd = new int[MAX_SCORES];

		public bool mouse_locked;
		public bool mouse_moved;
		public Vector2 mouse_position;
		public RaycastHit raycast_hit;


		// pulses
		public float pulse0;
		public float pulse_out0;
		public float pulse;
		public float pulse_out;
		public float pulse2;
		public float pulse_out2;
		public float pulse4;
		public float pulse_out4;

		public bool pause_hide;



		public bool running_slow;

		public int frame_counter_2;
		public int frame_counter_3;  // timer tick
		public Achievements achievements;
		public bool paused;


		// options
		public int option_volume_sfx;
		public int option_volume_music;
		public int option_brightness;
		public bool music_fade_out;


		// GLOBAL VARS
		public const int COLOR_SWITCH = 2000;
		public const int AD_SKIP_LIMIT = 20;
		public int last_played_doy;
		public float wfx_cycle;
		public float wfx_str;
		public const float WFX_RANGE = 5.0f;





		public ParticleManager pm_back;
		public ParticleManager pm_front;
		public ParticleManager pm_add;

		public RingManager pm_ring;
		public RingManager pm_ring_add;


		public UIManager ui_front;
		public RCamera camera;
		public UnityAudioLayer audio;
		public UnityManager game_manager;
		public Grid grid;

		public const int NUM_MAPS = 1;
		public int cur_map_idx;  // current map choice

		public GameState game_state;
		public GameState next_game_state;


		// menu state
		public int menu_state;

		// misc state
		public float menu_timer;

		// gameplay state
		public bool speed_mode;
		public bool speed_unlocked;
		public bool low_power_mode;

		public bool randomize_colors;
		public bool randomize_tracks;
		public GameplayState gameplay_state;
		public float gameplay_timer;

		public int micro_state;

		// data
		public static float UI_TOP;
		/// <summary>
		/// These four bounds are static, so every RGame instance shares one set of values.
		/// </summary>
		public static float UI_BOTTOM;
		public static float UI_LEFT;
		public static float UI_RIGHT;

		public const float AD_TIMER = 270.0f;
		public const int AD_MOVE_TIMER_MIN = 10;
		public const int AD_MOVE_COUNT = 5;


		public bool slowdown;
		public float slowdown_filter;
		public float slowdown_amount = 1.0f;
		public float slowdown_goal = 0.3f;
		public float slowmo_timer;
		public bool game_over_filter_on;
		public float game_over_filter;



		public int ss_trigger_cnt;
		public bool ss_delayed;
		public string ss_name = string.Empty;
		public bool ss_mode;

		public Texture2D ss_tex;
		public bool purchase_attempt;


		public const int BACK_INDEX = 9;
		public bool gif_export_started;

		/////////////////////
		// game data
		public int last_score_increase;

		public bool was_in_danger2;
		public bool was_in_danger;
		public bool popup_shadow;

		public int advance_blocks;
		public int advance_score;
		public int advance_diff;

		/// <summary>
		/// These four arrays are parallel, six entries each, and read with the same index. Index 3
		/// gives score 2000, 1200 blocks, label "HIGH" and difficulty 2. Indices 1 and 2 share
		/// score, label and difficulty and differ only in blocks, 600 against 700.
		/// </summary>
		public int[] advance_start_score = {0,1000,1000,2000,2000,6000};
		public int[] advance_start_blocks = {0,600,700,1200,1400,4500};
		public string[] advance_start_diff = {"LOW","MEDIUM","MEDIUM","HIGH","HIGH","MAX"};
		public int[] advance_start_difficulty = {0,1,1,2,2,2};

		//
		public int menu_selection;
		public int menu_ui = -1;
		public int mouse_menu_selection;
		public bool menu_use_mouse = true;


		public int save_slot;
		public bool new_game;
		public bool can_continue;

		public bool load_data;  // at the start, try to load game data for current save slot

		public const float FADE_TIME = 0.5f;


		public int ad_bonuses;
		public const int AD_BONUS_LIMIT = 99999;
		public const int ULTIMATE_GEMS = 50;
		public const int NORMAL_GEMS = 10;


		public bool sign_in_tried;


		//
		public int row_step;
		public float pulse_wave;




		// backgrounds
		public int bg_color;



		public float bg_flash;
		public float combo_flash;  // uses altcolor0


		public bool watching_complete;
		public bool watching_skipped;

		/// <summary>
		/// Holds one flag per TutType value below TutType.NUM, all false at start.
		/// </summary>
		public bool[] tut_shown = new bool[(int)TutType.NUM];



		public IAPStatus iap_status;
		public TutorialState tutorial_state;

		public bool opened_newsletter;
		public bool first_share;
		public string share_iOS_string = "#Slydris2 from @ralvelia is available now on iOS: http://itunes.apple.com/us/app/idAPP_ID_PLACEHOLDER?mt=8";
		public bool easy_mode;

		public int lower_line_move_count;
		public int game_score;
		public int best_score_normal;
		public int best_score_speed;
		public bool new_best_score;
		public int prev_score;
		public float score_flash;
		public int game_gems;
		public float gem_flash;
		public int game_skips;
		public float skip_flash;

		public int difficulty;
		public int sub_difficulty;

		public bool danger_of_dying;
		public float danger_fade;
		public bool show_drop_button;
		public float drop_button_fade;


		public float share_flash;
		public bool share_flashing;




		/// <summary>
		/// Both move counters start from the constants above, at 10 and 5.
		/// </summary>
		public int ad_timer_moves = AD_MOVE_TIMER_MIN;
		public int ad_countdown_moves = AD_MOVE_COUNT;
		public float ad_timer;
		public float ad_flash;
		public bool countdown_showing;
		public float ad_after_timer;

		/// <summary>
		/// Holds four flags, all false at start.
		/// </summary>
		public bool [] popup_slot = new bool[4];

		public const float POPUP_OFFSET = -300f;
		public bool ultimate_mode = true;  // show 0 or 1 for challenge mode
		/// <summary>
		/// Holds six entries in ascending order, and index 0 costs nothing.
		/// </summary>
		public int[] rank_cost = {0,500,1200,2500,5000,10000};  // normal ranks
		public GameRank game_rank;
		/// <summary>
		/// cp_unlocked and cp_cost are parallel, with five entries each. Entry 0 starts unlocked at
		/// cost 0; the other four start locked at 200 each. mt_unlocked and mt_cost below follow
		/// the same pattern.
		/// </summary>
		public bool[] cp_unlocked = {true,false,false,false,false};  // color schemes
		public int[] cp_cost = {0, 200, 200, 200, 200};
		public int cp_active;
		public bool[] mt_unlocked = {true,false,false,false,false};  // music tracks
		public int[] mt_cost = {0, 200, 200, 200, 200};
		public int mt_active;

		public bool has_unlocked_something;

		public float particle_fade = 1f;


		// mouse controls
		public int grid_mousex;
		public int grid_mousey;
		public int mouse_diff_posx;
		public bool mouse_highlighting;
		public float mouse_first_posx;
		public int total_movex;



		public bool debug_show_occupied = true;
		public bool loaded_session = false;
		public bool no_particles_effects;

		public bool autoupdate_grid = true;
		public bool start_new_session = true;
		public float move_timer = 7.5f;
		public int move_timer_warning = 10;

		public float mouse_gx;
		public float mouse_gy;
		public int game_session_gems;
		public bool gems_doubled;
		public bool show_game_over_rate;
		public int game_over_rate_count = 2;
		public bool game_over_rate_used;

		int move_count_no_lower;

		// SAVE DATA
		public int save_version;
		public GridSave grid_save_main;
		public GridSave grid_save_speed;

		#region MobileSlydrisTap
		public Vector2 mouse_pos;
		public int mouse_frames;
		public bool mouse_up;
		public Vector2 raw_touch_pos;
		public int touch_frames;
		public bool touch_up;

		public int count_select;
		public bool select_up;
		public Vector2 screen_size;
		#endregion


		public const int MAX_MSP = 40;  // depends on # of breaks
		public const float BOSZ = 10;  // overlap outer bounds
		/// <summary>
		/// This field initializer only allocates 40 null slots. The constructor replaces the array
		/// and fills every slot with a new MSParticle.
		/// </summary>
		public MSParticle[] msp = new MSParticle[MAX_MSP];

		/// <summary>
		/// Holds four corner offsets of ±BOSZ = ±10 on each axis, one per quadrant.
		/// </summary>
		public Vector2[] breaker_offset = {
			new Vector2(-BOSZ,-BOSZ),
			new Vector2(-BOSZ, BOSZ),
			new Vector2( BOSZ,-BOSZ),
			new Vector2( BOSZ, BOSZ),
		};

		// game colors, and a black one that goes last for mesh coloring
		public Color C_red = HSBColor.ConvertToColor (0.0f, 1.0f, 1.0f);
		/// <summary>
		/// Hues use HSBColor's 0 to 1 scale: red at 0, green at 0.33, blue at 0.66, all at full
		/// saturation and brightness. White, gray and black set saturation to 0, with brightness 1,
		/// 0.6 and 0.
		/// </summary>
		public Color C_green = HSBColor.ConvertToColor (0.33f, 1.0f, 1.0f);
		public Color C_blue = HSBColor.ConvertToColor (0.66f, 1.0f, 1.0f);
		public Color C_white = HSBColor.ConvertToColor (0.0f, 0.0f, 1.0f);
		public Color C_gray = HSBColor.ConvertToColor (0.0f, 0.0f, 0.6f);
		public Color C_black = HSBColor.ConvertToColor (0.0f, 0.0f, 0.0f);

		/// <summary>
		/// Every color from here down to C_danger2 starts as black (0,0,0).
		/// </summary>
		public Color C_bg = new Color(0,0,0);
		public Color C_alt0 = new Color(0,0,0);
		public Color C_alt1 = new Color(0,0,0);
		public Color C_alt2 = new Color(0,0,0);
		public Color C_alt3 = new Color(0,0,0);
		public Color C_alt4 = new Color(0,0,0);
		public Color C_alt5 = new Color(0,0,0);
		public Color C_alt6 = new Color(0,0,0);
		public Color C_alt7 = new Color(0,0,0);

		public Color C_ui0 = new Color(0,0,0);
		public Color C_ui1 = new Color(0,0,0);
		public Color C_ui2 = new Color(0,0,0);
		public Color C_ui3 = new Color(0,0,0);
		public Color C_ui4 = new Color(0,0,0);
		public Color C_ui5 = new Color(0,0,0);
		public Color C_ui6 = new Color(0,0,0);
		public Color C_ui7 = new Color(0,0,0);

		public Color C_hi1 = new Color(0,0,0);
		public Color C_hi2 = new Color(0,0,0);
		public Color C_hi3 = new Color(0,0,0);
		public Color C_hi4 = new Color(0,0,0);
		public Color C_hi5 = new Color(0,0,0);

		public Color C_danger1 = new Color(0,0,0);
		public Color C_danger2 = new Color(0,0,0);


		public float music_fade = 1.0f;  // fade this out when players die
		public float music_fade_speed = 2.0f;
		public float music_volume = 1.0f;  // final music volume result
		/// <summary>
		/// Here, as in music_track_next below, -1 lies outside any array index.
		/// </summary>
		public int music_track_playing=-1;  // current song
		public int music_track_next=-1;  // next intro song
		public int last_sample_pos = -1;

		public int target_color_switch_score = 9999999;
		/// <summary>
		/// These four start at -1, which no array index can equal.
		/// </summary>
		public int random_prev_color1 = -1;
		public int random_prev_color2 = -1;
		public int random_prev_track1 = -1;
		public int random_prev_track2 = -1;


		public float TOP_OFFSET = 300;
		public float SIDE_OFFSET = 460;

		public bool autologin;
		public bool lb_debug;

		public bool use_local = true;


		public Vector2 POPUP_CENTER = Vector2.up*20.0f;


		public string[] google_lb = {
			"LEADERBOARD_ID_PLACEHOLDER_1",  // normal
			"LEADERBOARD_ID_PLACEHOLDER_2",  // ultimate
		};

		public string[] google_ach = {
			"ACHIEVEMENT_ID_PLACEHOLDER_1",  // first game
			"ACHIEVEMENT_ID_PLACEHOLDER_2",  // first 10K score
			"ACHIEVEMENT_ID_PLACEHOLDER_3",  // first 20K score
			"ACHIEVEMENT_ID_PLACEHOLDER_4",  // first 30K score
			"ACHIEVEMENT_ID_PLACEHOLDER_5",  // first 50K score
			"ACHIEVEMENT_ID_PLACEHOLDER_6",  // first 80K score
			"ACHIEVEMENT_ID_PLACEHOLDER_7",  // first 100K score
			string.Empty,  // 160K,
			string.Empty,  // 220K
			"ACHIEVEMENT_ID_PLACEHOLDER_8",  // first 280K score
		};

		public GamePlatform platform;
		public bool game_services_active;





		#region RGAME

		//init the game
		public RGame (UnityManager gm)
		{
			// This assignment must come first, because the audio line below reads its layer
			// through game_manager. A null gm throws there at the latest.
			game_manager = gm;

			InitUISizes();

			InitGameServices();

			audio = game_manager.audio_layer_script;

			// particle managers
			pm_back = new ParticleManager(this,500);
			// Capacities are 500 for the back layer and 3000 each for the front and add layers;
			// the two ring managers below take 400 each. Each manager receives this instance.
			pm_front = new ParticleManager(this,3000);
			pm_add = new ParticleManager(this,3000);

			// ring managers
			pm_ring = new RingManager(this,400);
			pm_ring_add = new RingManager(this,400);

			// camera
			camera = new RCamera(this);

			// grid
			grid = new Grid(this);

			// Replaces the 40-slot array from the field initializer. The loop fills every slot
			// from 0 to 39, so each one holds an object once construction ends.
			msp = new MSParticle[MAX_MSP];
			for (int i=0; i<MAX_MSP; ++i) {
				msp[i] = new MSParticle();
			}

			ui_front = new UIManager(this);
			// The front UI is created and initialized with 0 after the grid and camera exist, and
			// before InitializeGlobals runs.
			ui_front.Initialize(0);


			InitializeGlobals();

			paused = false;
		}

		#endregion

		


	}
}
