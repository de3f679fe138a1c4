/*
 * Drives one on-screen interface element for the game, chosen by type: a menu screen, the HUD, a
 * title or a timed pop-up. Create and its overloads set position, type and text, and Initialize
 * then resets the fade and animation state. Each frame, Update advances alpha, timers and
 * animation phases, and Draw dispatches on type to one screen method. The screen methods lay out
 * rows of items through the SelectAndDraw helpers. Those helpers hit-test the pointer into
 * game.mouse_menu_selection, highlight whatever game.menu_selection names, and draw through the
 * game's quad and string calls. Every piece scales its opacity by alpha, and several screens also
 * read and write shared game state such as flash timers and the popup slot table.
 */
using System;
using UnityEngine;

namespace Ralvelia
{
	public class UIElement
	{
		/// <summary>
		/// Owning game; every draw call, color and most screen state go through it.
		/// </summary>
		private RGame game;
		public int element_num;
		public UIElementType type;
		public int sort;
		/// <summary>
		/// Initialize sets this true, and Update sets it false once a fade-out marked to die
		/// reaches alpha 0. The constructor starts it false, so the element stays inactive until
		/// Create.
		/// </summary>
		public bool alive;
		public bool menu;
		/// <summary>
		/// Anchor point. Most menus keep only part of it and overwrite x or y with fixed layout
		/// values and slide offsets.
		/// </summary>
		public Vector2 position;
		/// <summary>
		/// Pop-up magnitude: it scales the awesome pop-up's size and sounds and the combo pop-up's
		/// bands and text. Initialize resets it to 0, so it has to be set after Create.
		/// </summary>
		public float size_scale;
		/// <summary>
		/// Opacity from 0 to 1, advanced by Update. Draw skips the element entirely at 0, and
		/// Appear and AppearRev turn it into slide offsets.
		/// </summary>
		public float alpha;
		/// <summary>
		/// Direction of the fade: true raises alpha toward 1, false lowers it toward 0.
		/// </summary>
		public bool fade_in;
		/// <summary>
		/// When true, reaching alpha 0 during a fade-out ends the element (alive becomes false) and
		/// frees its popup slot.
		/// </summary>
		public bool fade_die;
		public bool done_fading;
		/// <summary>
		/// Alpha change per unit of RGame.FRAMETIME_ACTUAL. Initialize sets 2, and PostInitialize
		/// raises combo pop-ups to 4.
		/// </summary>
		public float fade_speed;
		/// <summary>
		/// The anim_state values mean different things by type. For score pop-ups, anim_state
		/// counts down and anim_state2 sums elapsed time; for other types, anim_state is a wrapping
		/// phase and anim_state2 a 0–1 sine wave. anim_state4 is the one-shot appear flash in
		/// pop-ups and the ad button slide in the HUD.
		/// </summary>
		public float anim_state;
		public float anim_state2;
		public float anim_state3;
		public float anim_state4;
		/// <summary>
		/// 0–1 progress of the full-screen overlay drawn by DrawAdTransition; Initialize does not
		/// reset it.
		/// </summary>
		public float ad_transition;
		/// <summary>
		/// Up to four text lines. Create clears all of them to empty, and the pop-ups treat an
		/// empty second or third line as absent.
		/// </summary>
		public string display_string;
		public string display_string2;
		public string display_string3;
		public string display_string4;
		/// <summary>
		/// Index into game.popup_slot held by this element, or −1 for none. Create resets it to −1,
		/// and Update clears the slot entry when the element dies.
		/// </summary>
		public int slot_idx;
		/// <summary>
		/// Countdown in FRAMETIME_ACTUAL units; −1, set by Initialize, means no timer.
		/// </summary>
		public float death_timer;
		public bool flash;
		public bool paused;
		public int tex_index;
		/// <summary>
		/// Latch so that AppearDoneFrame reports full visibility only once per Initialize.
		/// </summary>
		public bool done_appearing;
		/// <summary>
		/// Serves both as a slide distance multiplied by Appear/AppearRev and as a width in a few
		/// quads.
		/// </summary>
		public const float DOWNSCREEN = 400f;
		/// <summary>
		/// While true, TestMouseInRect does nothing, so no item of this element takes pointer
		/// hover.
		/// </summary>
		public bool ignore_input;
		private const float MENU_OFFSET_SM = 90f;
		private const float MENU_OFFSET_LG = 120f;
		/// <summary>
		/// Base GIF frame size, scaled by UnityCamera.ui_ratio in DrawShareMenu.
		/// </summary>
		public const float GIF_SIZE = 520f;
		/// <summary>
		/// Width and thickness pairs for the small, large and skinny item styles: the _WIDE values
		/// feed bar lengths, and the _THICK values feed bar heights or x shifts.
		/// </summary>
		public const float SMALL_WIDE = 250f;
		public const float SMALL_THICK = 30f;
		public const float LARGE_WIDE = 450f;
		public const float LARGE_THICK = 45f;
		public const float SKINNY_WIDE = 515f;
		public const float SKINNY_THICK = 15f;
		public const float MINI_WIDE = 30f;
		/// <summary>
		/// Base text sizes multiplied by each call's scale in the DrawString methods: 40 for large
		/// text and 20 for small.
		/// </summary>
		public const float LARGE_STRING = 40f;
		public const float SMALL_STRING = 20f;
		/// <summary>
		/// Per-scale nudges applied to small text; at scale 0.5 the text moves by −1.25 on x and
		/// 1.5 on y.
		/// </summary>
		public const float STRING_OFFSETY = 3f;
		public const float STRING_OFFSETX = -2.5f;
		/// <summary>
		/// Extra factor on the alpha of small-text shadows.
		/// </summary>
		public const float SHADOW_ALPHA = 0.2f;
		/// <summary>
		/// Width used for full-screen bars and for the overlay square.
		/// </summary>
		public float SCREEN_W = 1000f;
		/// <summary>
		/// Inset from the screen edges, used in place of 40 when UnityCamera.TALL is set.
		/// </summary>
		public float IPX_OFFSET = 65f;
		public UIElement( RGame g )
		{
			this.game = g;
			this.alive = false;
		}
		/// <summary>
		/// Creates an element carrying one string and a countdown. The base Create runs first
		/// because its Initialize resets death_timer to −1, which would otherwise overwrite the
		/// timer.
		/// </summary>
		public void CreateTimer( Vector2 pos, int e_num, int s, UIElementType ut, int manager_index, string s1, float timer )
		{
			this.Create( pos, e_num, s, ut, manager_index );
			this.display_string = s1;
			this.death_timer = timer;
		}
		/// <summary>
		/// One-string variant; the string is assigned after the base Create, which clears all four
		/// strings to empty.
		/// </summary>
		public void Create( Vector2 pos, int e_num, int s, UIElementType ut, int manager_index, string s1 )
		{
			this.Create( pos, e_num, s, ut, manager_index );
			this.display_string = s1;
		}
		/// <summary>
		/// Two strings and a timer. For a SCORE_POPUP, a dt of 0 makes the first Update start the
		/// fade-out, while −1 leaves it with no timer.
		/// </summary>
		public void Create( Vector2 pos, int e_num, int s, UIElementType ut, int manager_index, string s1, string s2, float dt )
		{
			this.Create( pos, e_num, s, ut, manager_index );
			this.display_string = s1;
			this.display_string2 = s2;
			this.death_timer = dt;
		}
		/// <summary>
		/// Four-string form. Lines that are not needed can be left empty, which the tutorial and
		/// minor pop-ups treat as absent.
		/// </summary>
		public void Create( Vector2 pos, int e_num, int s, UIElementType ut, int manager_index, string s1, string s2, string s3, string s4, float dt )
		{
			this.Create( pos, e_num, s, ut, manager_index );
			this.display_string = s1;
			this.display_string2 = s2;
			this.display_string3 = s3;
			this.display_string4 = s4;
			this.death_timer = dt;
		}
		/// <summary>
		/// Core setup shared by every overload: it stores placement and type, clears the strings,
		/// sets slot_idx to −1 (no slot) and then resets all fade and animation state through
		/// Initialize.
		/// </summary>
		public void Create( Vector2 pos, int e_num, int s, UIElementType ut, int manager_index )
		{
			this.position = pos;
			this.type = ut;
			this.element_num = e_num;
			this.sort = s;
			this.display_string = string.Empty;
			this.display_string2 = string.Empty;
			this.display_string3 = string.Empty;
			this.display_string4 = string.Empty;
			this.slot_idx = -1;
			this.Initialize();
		}
		/// <summary>
		/// Restarts the element as a fresh fade-in from alpha 0, with size_scale 0 and no death
		/// timer. Position, type, strings and ad_transition are left as they are.
		/// </summary>
		public void Initialize()
		{
			this.alive = true;
			this.menu = false;
			this.alpha = 0f;
			this.fade_in = true;
			this.fade_die = false;
			this.done_fading = false;
			this.flash = false;
			this.paused = true;
			this.done_appearing = false;
			this.fade_speed = 2f;
			this.anim_state = 0f;
			this.anim_state2 = 0f;
			this.anim_state3 = 0f;
			this.anim_state4 = 0f;
			this.size_scale = 0f;
			this.death_timer = -1f;
		}
		/// <summary>
		/// Must run after Create, since Initialize puts fade_speed back to 2. Combo pop-ups then
		/// fade at 4 and reach full alpha in half the time.
		/// </summary>
		public void PostInitialize()
		{
			if ( this.type == UIElementType.COMBO_POPUP )
			{
				this.fade_speed = 4f;
			}
		}
		/// <summary>
		/// Advances one frame. The fade step always runs first; score pop-ups then take their own
		/// timer branch and return, while every other type advances its animation phases and
		/// optional death timer.
		/// </summary>
		public void Update()
		{
			if ( this.fade_in )
			{
				// Alpha rises by fade_speed × frame time and is capped at 1; at the default speed
				// of 2, a fade-in from 0 takes 0.5 of accumulated frame time.
				if ( this.alpha < 1f )
				{
					this.alpha = Mathf.Min( 1f, this.alpha + this.fade_speed * RGame.FRAMETIME_ACTUAL );
				}
			}
			else
			{
				if ( this.alpha > 0f )
				{
					this.alpha = Mathf.Max( 0f, this.alpha - this.fade_speed * RGame.FRAMETIME_ACTUAL );
				}
				else
				{
					// Death only happens here, once alpha is already 0, so the fade-out is always
					// seen in full first. A plain fade-out without fade_die stops at 0 and the
					// element stays alive.
					if ( this.fade_die && this.alive )
					{
						this.alive = false;
						if ( this.slot_idx > -1 )
						{
							// Frees the shared slot so another pop-up can take it.
							this.game.popup_slot[ this.slot_idx ] = false;
							this.slot_idx = -1;
						}
					}
				}
			}
			if ( this.type == UIElementType.SCORE_POPUP )
			{
				// A score pop-up created without a timer skips its timer and animation steps but
				// still fades normally.
				if ( this.death_timer <= -1f )
				{
					return;
				}
				this.death_timer = Mathf.Max( 0f, this.death_timer - RGame.FRAMETIME_ACTUAL );
				if ( this.death_timer <= 0f )
				{
					this.FadeAndDie();
				}
				else
				{
					// While the timer runs, the slot is marked as taken again on every frame.
					if ( this.slot_idx > -1 )
					{
						this.game.popup_slot[ this.slot_idx ] = true;
					}
				}
				// For score pop-ups, anim_state2 sums elapsed time and anim_state counts down to
				// 0.
				this.anim_state2 += RGame.FRAMETIME_ACTUAL;
				if ( this.anim_state > 0f )
				{
					this.anim_state = Mathf.Max( 0f, this.anim_state - RGame.FRAMETIME_ACTUAL );
				}
				return;
			}
			// anim_state advances 0.1 per unit of frame ratio and wraps at RGame.DEGREES_360;
			// anim_state2 maps its sine to 0–1, so phase 0 gives 0.5.
			this.anim_state = ( this.anim_state + 0.1f * RGame.FRAMETIME_RATIO ) % RGame.DEGREES_360;
			this.anim_state2 = 0.5f + Mathf.Sin( this.anim_state ) * 0.5f;
			this.anim_state3 = Mathf.Max( 0f, this.anim_state3 - RGame.FRAMETIME_ACTUAL );
			// Only a positive timer counts down, so both −1 and 0 mean no timer for these types.
			if ( this.death_timer > 0f )
			{
				this.death_timer = Mathf.Max( 0f, this.death_timer - RGame.FRAMETIME_ACTUAL );
				if ( this.death_timer <= 0f )
				{
					this.FadeAndDie();
					return;
				}
			}
		}
		/// <summary>
		/// Starts the fade-out and marks it as fatal; Update ends the element once alpha reaches 0.
		/// </summary>
		public void FadeAndDie()
		{
			this.fade_die = true;
			this.fade_in = false;
		}
		/// <summary>
		/// Dispatches to one screen per type. Nothing is drawn at alpha 0, so a new element stays
		/// invisible until an Update has raised alpha; types not listed in either switch draw
		/// nothing.
		/// </summary>
		public void Draw()
		{
			if ( this.alpha <= 0f )
			{
				return;
			}
			UIElementType uIElementType = this.type;
			switch ( uIElementType )
			{
				case UIElementType.BASIC_TEXT:
				{
					this.DrawBasicText();
					break;
				}
				case UIElementType.MAIN_MENU:
				{
					this.DrawMainMenu();
					break;
				}
				case UIElementType.GAME_OVER_MENU:
				{
					this.DrawGameOverMenu();
					break;
				}
				case UIElementType.MORE_INFO_MENU:
				{
					this.DrawMoreInfoMenu();
					break;
				}
				default:
				{
					switch ( uIElementType )
					{
						case UIElementType.SCORE_ADVANCE_MENU:
						{
							this.DrawScoreAdvanceMenu();
							break;
						}
						case UIElementType.SHARE_MENU:
						{
							this.DrawShareMenu();
							break;
						}
						case UIElementType.HIGH_SCORE_MENU:
						{
							this.DrawHighScoreMenu();
							break;
						}
						case UIElementType.OPTIONS_MENU:
						{
							this.DrawOptionsMenu();
							break;
						}
						case UIElementType.GAME_TITLE:
						{
							this.DrawGameTitle();
							break;
						}
						case UIElementType.GAME_OVER_POPUP:
						{
							this.DrawGameOverPopup();
							break;
						}
						case UIElementType.AWESOME_POPUP:
						{
							this.DrawAwesomePopup();
							break;
						}
						case UIElementType.MINOR_POPUP:
						{
							this.DrawMinorPopup();
							break;
						}
						case UIElementType.TUTORIAL_POPUP:
						{
							this.DrawTutorialPopup();
							break;
						}
						case UIElementType.SCORE_POPUP:
						{
							this.DrawScorePopup();
							break;
						}
						case UIElementType.COMBO_POPUP:
						{
							this.DrawPopupCombo();
							break;
						}
						case UIElementType.HUD:
						{
							this.DrawHUD();
							break;
						}
						case UIElementType.AD_MENU:
						{
							this.DrawAdMenu();
							break;
						}
					}
					break;
				}
			}
		}
		/// <summary>
		/// Returns true on exactly one call: the first one after alpha reaches 1 while fading in.
		/// Pop-up draws use it to start their flash, so the flash is tied to drawing rather than to
		/// Update.
		/// </summary>
		public bool AppearDoneFrame()
		{
			if ( !this.done_appearing && this.fade_in && this.alpha >= 1f )
			{
				this.done_appearing = true;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Slide factor: the square of Coserp at 1 − alpha, which is never negative. It is positive
		/// while fading in and negated while fading out, so an element multiplied by a distance
		/// enters from one side and leaves toward the other.
		/// </summary>
		public float Appear()
		{
			if ( this.fade_in )
			{
				return Mathfx.Coserp( 0f, 1f, 1f - this.alpha ) * Mathfx.Coserp( 0f, 1f, 1f - this.alpha );
			}
			return -Mathfx.Coserp( 0f, 1f, 1f - this.alpha ) * Mathfx.Coserp( 0f, 1f, 1f - this.alpha );
		}
		/// <summary>
		/// Same magnitude as Appear but never negated, so elements using it leave on the side they
		/// came from.
		/// </summary>
		public float AppearRev()
		{
			return Mathfx.Coserp( 0f, 1f, 1f - this.alpha ) * Mathfx.Coserp( 0f, 1f, 1f - this.alpha );
		}
		/// <summary>
		/// Draws a filled bar 5 smaller at 80% of alpha, then an outline at full alpha; line_thick
		/// steps from BOX_OUTLINE1 to a neighboring atlas entry.
		/// </summary>
		public void DrawBackdrop( Vector2 pos, float h, float middle, Color c1, Color c2, int line_thick )
		{
			c1.a = this.alpha * 0.8f;
			this.game.DrawQuadBarHorizontal( pos, h - 5f, h - 5f, middle, c1, (int)AtlasIndex0.BOX_SOLID1 );
			c2.a = this.alpha;
			this.game.DrawQuadBarHorizontal( pos, h, h, middle, c2, (int)AtlasIndex0.BOX_OUTLINE1 + line_thick );
		}
		/// <summary>
		/// Fill only, at 80% of the element's alpha; the color's own alpha is replaced.
		/// </summary>
		public void DrawSimpleBackdrop( Vector2 pos, float h, float middle, Color c )
		{
			c.a = this.alpha * 0.8f;
			this.game.DrawQuadBarHorizontal( pos, h, h, middle, c, (int)AtlasIndex0.BOX_SOLID1 );
		}
		/// <summary>
		/// Outline only, at the element's full alpha.
		/// </summary>
		public void DrawOutlineBackdrop( Vector2 pos, float h, float middle, Color c, int line_thick )
		{
			c.a = this.alpha;
			this.game.DrawQuadBarHorizontal( pos, h, h, middle, c, (int)AtlasIndex0.BOX_OUTLINE1 + line_thick );
		}
		/// <summary>
		/// Draws the in-play overlay: title or score, the danger warning, the corner icon buttons
		/// (0 options, 3 drop, 1 share, 2 ad countdown) and the ad overlay. It also decays
		/// game.share_flash and steps anim_state4 and ad_transition, so those only move while this
		/// element is drawn.
		/// </summary>
		public void DrawHUD()
		{
			// While the game is paused, every hit test made in this draw is skipped.
			if ( this.game.paused )
			{
				this.ignore_input = true;
			}
			Vector2 pos = this.position;
			pos.y = -555f;
			pos.x = this.AppearRev() * 600f;
			Color c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 1f ) );
			this.game.DrawSpriteUI( pos, 0.13f, 0.13f, this.game.C_hi3, this.alpha, (int)AtlasIndex0.TITLE1 );
			this.game.DrawSpriteUI( pos, 0.13f, 0.13f, this.game.C_ui1, this.alpha * 0.7f, (int)AtlasIndex0.TITLE2 );
			pos.y = RGame.UI_BOTTOM - 30f;
			pos.x = this.AppearRev() * 500f;
			// Before the tutorial passes COLOR_LINE, the title and "HOW TO PLAY" show in place of the
			// score and rank.
			if ( this.game.tutorial_state <= TutorialState.COLOR_LINE )
			{
				this.DrawTitleMedium( pos, "SLYDRIS 2", string.Empty, 0.8f );
				pos.y -= 32f;
				pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
				this.DrawStringSmall( "HOW TO PLAY", pos, 0.5f, StringOffset.CENTER, this.game.C_ui1, 1f );
			}
			else
			{
				Color c2 = Color.Lerp( this.game.C_hi1, this.game.C_hi3, this.game.score_flash );
				this.game.DrawQuadUI( pos, 900f, 22f, c2, this.alpha, (int)AtlasIndex0.GRADIENT_LR );
				// The score text grows linearly up to a flash of 1 and by square root beyond it:
				// score_flash 0.5 gives 0.9, and 4 gives 1.2.
				float scl = 0.8f + ( ( this.game.score_flash <= 1f ) ? ( this.game.score_flash * 0.2f ) : ( Mathf.Sqrt( this.game.score_flash ) * 0.2f ) );
				this.DrawTitleMedium( pos, RUtility.ConvertToScore( this.game.game_score ), string.Empty, scl );
				this.game.DrawQuadUI( pos, 400f, 18f, this.game.C_hi4, this.game.score_flash * this.alpha * 0.7f, (int)AtlasIndex0.GRADIENT_LR );
				pos.y -= 33f;
				pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
				this.DrawStringSmall( this.game.game_rank.ToString(), pos, 0.5f, StringOffset.CENTER, this.game.C_ui1, 1f );
			}
			pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
			pos.y = -487.5f;
			// Both warning boxes flicker through random alpha and pulse_out2, all scaled by
			// danger_fade.
			if ( this.game.danger_fade > 0f )
			{
				this.DrawWideBox( pos, 227.5f, 34.449997f, this.game.C_danger2, this.game.danger_fade * ( UnityEngine.Random.Range( 0.2f, 0.25f ) + this.game.pulse_out2 * 0.3f ) * this.alpha, (int)AtlasIndex0.BLOCK_POISON1 );
				this.DrawWideBox( pos, 227.5f, 29.25f, this.game.C_danger1, this.game.danger_fade * UnityEngine.Random.Range( 0.2f, 0.25f ) * this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.DrawStringSmall( "DANGER!", pos, 1f, StringOffset.CENTER, this.game.C_danger2, UnityEngine.Random.Range( 0.9f, 0.95f ) * this.game.danger_fade );
			}
			// The options button sits in the top-left corner, inset by IPX_OFFSET on tall screens,
			// and slides up to 200 further out as AppearRev grows.
			pos.y = RGame.UI_TOP + ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f );
			pos.x = RGame.UI_LEFT + ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f ) - this.AppearRev() * 200f;
			this.SelectAndDrawIconItem( pos, 0, this.game.tutorial_state <= TutorialState.COLOR_LINE, (int)AtlasIndex0.ICON_OPTIONS1, false );
			// The drop button slides up to 150 to the left as drop_button_fade goes from 1 to 0.
			if ( this.game.drop_button_fade > 0f )
			{
				if ( UnityCamera.TALL )
				{
					pos.y = RGame.UI_BOTTOM - 94f;
					pos.x = RGame.UI_LEFT + this.IPX_OFFSET - ( ( 1f - this.game.drop_button_fade ) * 150f ) - this.AppearRev() * 200f;
				}
				else
				{
					pos.y = 0f;
					pos.x = RGame.UI_LEFT + 40f - ( ( 1f - this.game.drop_button_fade ) * 150f ) - this.AppearRev() * 200f;
				}
				this.SelectAndDrawIconItem( pos, 3, false, (int)AtlasIndex0.ICON_DROP1, false );
				pos.y += ( UnityCamera.TALL ) ? 64f : 45f;
				this.DrawStringSmall( "DROP", pos, 0.4f, StringOffset.CENTER, this.game.C_hi2, 1f );
			}
			if ( !this.game.speed_mode )
			{
				pos.y = RGame.UI_TOP + ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f );
				pos.x = RGame.UI_RIGHT - ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f ) + this.AppearRev() * 200f;
				// Share stays faded, and so is not hit-tested, until the tutorial is past
				// COLOR_LINE and a GIF can be shared.
				bool can_share = this.game.tutorial_state > TutorialState.COLOR_LINE && this.game.game_manager.CanShareGIF();
				this.SelectAndDrawIconItem( pos, 1, !can_share, (int)AtlasIndex0.ICON_SHARE1, true );
				if ( can_share && ( this.game.share_flash > 0f || this.game.share_flashing ) )
				{
					c = Color.Lerp( this.game.C_hi4, this.game.C_hi5, UnityEngine.Random.value );
					// The outline strength eases out with a cube: share_flash 0.5 gives 1 − 0.125
					// = 0.875, plus pulse_out2 while share_flashing is set.
					float a = 1f - ( 1f - this.game.share_flash ) * ( 1f - this.game.share_flash ) * ( 1f - this.game.share_flash ) + ( ( this.game.share_flashing ) ? this.game.pulse_out2 : 0f );
					this.DrawWideBox( pos + Vector2.right * 30f, 30f, 38f, c, a * this.alpha, (int)AtlasIndex0.BOX_OUTLINE2 );
					if ( this.game.share_flashing && !this.game.tut_shown[ (int)TutType.REPLAY ] )
					{
						pos.y += 45f;
						this.DrawStringSmall( "REPLAY!", pos, 0.4f, StringOffset.CENTER, c, this.game.pulse_out2 + 0.5f );
					}
					// The flash decays here at 0.4 per unit of frame time, and only while share is
					// shown and available.
					this.game.share_flash = Mathf.Max( 0f, this.game.share_flash - RGame.FRAMETIME_ACTUAL * 0.4f );
				}
			}
			// anim_state4 follows whether the ad button is wanted, moving 2 per unit of frame time
			// toward 1 or 0.
			if ( this.game.countdown_showing || this.game.ad_after_timer > 0f )
			{
				this.anim_state4 = Mathf.Min( 1f, this.anim_state4 + RGame.FRAMETIME_ACTUAL * 2f );
			}
			else
			{
				this.anim_state4 = Mathf.Max( 0f, this.anim_state4 - RGame.FRAMETIME_ACTUAL * 2f );
			}
			// Cubic slide offset: anim_state4 at 0 puts the button 200 off its spot, 0.5 gives 25,
			// and 1 gives 0.
			float ad_button_slide = 200f * ( 1f - this.anim_state4 ) * ( 1f - this.anim_state4 ) * ( 1f - this.anim_state4 );
			if ( UnityCamera.TALL )
			{
				pos.y = RGame.UI_BOTTOM - 94f;
				pos.x = RGame.UI_RIGHT - this.IPX_OFFSET + this.AppearRev() * 200f + ad_button_slide;
			}
			else
			{
				pos.y = 0f;
				pos.x = RGame.UI_RIGHT - 40f + this.AppearRev() * 200f + ad_button_slide;
			}
			this.SelectAndDrawIconItem( pos, 2, false, (int)AtlasIndex0.ICON_ADCOUNTDOWN1, true );
			if ( this.game.game_skips <= 0 )
			{
				// Pulsing outline once no skips remain; more countdown moves dim it. For example,
				// 1 move with pulse_out 0.5 gives 0.6.
				float a2 = 0.3f + this.game.pulse_out - this.game.ad_countdown_moves * 0.2f;
				this.DrawWideBox( pos + Vector2.right * 30f, 30f, 38f, this.game.C_hi4, a2 * this.alpha, (int)AtlasIndex0.BOX_OUTLINE2 );
			}
			this.game.DrawQuadUI( pos, 50f, 50f, this.game.C_hi5, this.alpha * this.game.ad_flash * this.game.ad_flash, (int)AtlasIndex0.BOX_GLOW1 );
			// Shows "?" during the after-ad timer and the moves left otherwise; the text color
			// switches while selection 2 is highlighted.
			string s = ( this.game.ad_after_timer > 0f ) ? "?" : this.game.ad_countdown_moves.ToString();
			this.DrawStringSmall( s, pos - Vector2.right * 2f, 0.6f, StringOffset.CENTER, ( this.game.menu_selection != 2 ) ? this.game.C_hi5 : this.game.C_ui0, 1f );
			if ( this.game.game_skips > 0 || this.game.skip_flash > 0f )
			{
				pos.y += ( UnityCamera.TALL ) ? 64f : 48f;
				c = Color.Lerp( this.game.C_ui1, this.game.C_hi2, this.game.skip_flash );
				this.game.DrawQuadUI( pos, 120f, 13f, c, this.alpha * 0.95f, (int)AtlasIndex0.GRADIENT_RIGHT );
				if ( this.game.game_skips > 0 )
				{
					c = Color.Lerp( this.game.C_hi3, this.game.C_hi5, this.game.skip_flash );
					this.DrawStringSmall( "SKIPS: " + this.game.game_skips, pos, 0.4f, StringOffset.CENTER, c, 1f );
				}
			}
			// Cleared here so later hit tests are not blocked; if the game is still paused, the
			// check at the top sets it again on the next draw.
			this.ignore_input = false;
			// ad_transition rises at 2 per unit of frame time once menu_state passes 5 and falls
			// at 1, so the overlay fades in twice as fast as it fades out.
			if ( this.game.menu_state > 5 )
			{
				this.ad_transition = Mathf.Min( 1f, this.ad_transition + RGame.FRAMETIME_ACTUAL * 2f );
			}
			else
			{
				this.ad_transition = Mathf.Max( 0f, this.ad_transition - RGame.FRAMETIME_ACTUAL );
			}
			this.DrawAdTransition();
		}
		/// <summary>
		/// Ad options screen: a rewarded-ad button (selection 1), an ultimate-mode purchase
		/// (selection 2) and BACK. It sets game.ui_bg on each draw and runs the same overlay timing
		/// as the HUD.
		/// </summary>
		public void DrawAdMenu()
		{
			this.game.ui_bg = true;
			Vector2 pos = this.position;
			pos.x = this.AppearRev() * 600f;
			pos.y = -198f;
			this.game.DrawQuadUI( pos - Vector2.up * 30f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.DrawMinorHeader( pos, "ADVERTISEMENTS SUPPORT RALVELIA" );
			pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
			pos.y += 90f;
			// Watching is disabled when ads are not ready, or when no more skips can be gained
			// (ultimate mode, or skips at the limit) and gem bonuses are also at their limit.
			bool watch_disabled = !this.game.AreAdsReady();
			if ( !watch_disabled )
			{
				watch_disabled = ( ( this.game.ultimate_mode || this.game.game_skips >= RGame.AD_SKIP_LIMIT ) && this.game.ad_bonuses >= RGame.AD_BONUS_LIMIT );
			}
			this.SelectAndDrawItem( "WATCH NOW", pos, 1, watch_disabled, (int)AtlasIndex0.ICON_WATCH1, 0.75f );
			if ( this.game.game_skips > 0 )
			{
				this.DrawStringSmall( "SKIPS: " + this.game.game_skips, pos - Vector2.up * 45f, 0.5f, StringOffset.CENTER, this.game.C_ui3, 1f );
			}
			pos.y += 50f;
			int skip_count = this.game.WatchSkipCount();
			string s = string.Empty;
			if ( this.game.ultimate_mode )
			{
				s = "COLLECT " + RGame.ULTIMATE_GEMS.ToString() + " GEMS";
			}
			else
			{
				// The built text pluralizes AD and adds the gem clause only while bonuses are
				// below their limit; one skip gives "SKIP 1 AD" followed by that clause.
				s = string.Concat( new object[]
				{
					"SKIP ",
					skip_count,
					" AD",
					( skip_count != 1 ) ? "S" : string.Empty,
					( this.game.ad_bonuses < RGame.AD_BONUS_LIMIT ) ? ( " AND COLLECT " + RGame.NORMAL_GEMS.ToString() + " GEMS" ) : string.Empty
				} );
			}
			if ( watch_disabled )
			{
				s = "REWARDED ADS INACTIVE";
			}
			this.DrawTitleSmall( pos, s, this.game.menu_selection == 1 );
			pos.y += 120f;
			if ( this.game.ultimate_mode )
			{
				this.DrawStringSmall( "ACTIVATED!", pos - Vector2.up * 45f, 0.5f, StringOffset.CENTER, this.game.C_hi3, 1f );
			}
			// The purchase item is faded, and so not hit-tested, once ultimate mode is on.
			this.SelectAndDrawItem( "ULTIMATE MODE", pos, 2, this.game.ultimate_mode, (int)AtlasIndex0.ICON_COLORS1, 0.75f );
			pos.y += 50f;
			// If the price lookup throws, the label falls back to text without a price.
			try
			{
				s = "NO ADS FOR " + this.game.game_manager.iap_manager.GetIAPCost( IAPName.ULTIMATE );
			}
			catch
			{
				s = "NO ADS";
			}
			// Both description lines highlight together with selection 2.
			this.DrawTitleSmall( pos, s, this.game.menu_selection == 2 );
			pos.y += 35f;
			s = "UNLOCK ALL SONGS + COLORS";
			this.DrawTitleSmall( pos, s, this.game.menu_selection == 2 );
			this.game.DrawQuadUI( pos + Vector2.up * 30f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			if ( !this.game.ultimate_mode )
			{
				this.DrawStringSmall( "NORMAL ADS SHOW ONCE IN A WHILE", pos + Vector2.up * 60f, 0.5f, StringOffset.CENTER, this.game.C_ui3, 1f );
				this.DrawStringSmall( "WATCH A REWARDED AD TO SKIP A FEW", pos + Vector2.up * 85f, 0.5f, StringOffset.CENTER, this.game.C_ui3, 1f );
			}
			pos.y = RGame.UI_BOTTOM - 80f;
			pos.x = -this.AppearRev() * UIElement.DOWNSCREEN;
			this.SelectAndDrawItem( "BACK", pos, RGame.BACK_INDEX, false, (int)AtlasIndex0.ICON_BACK1, 0.75f );
			if ( this.game.menu_state > 5 )
			{
				this.ad_transition = Mathf.Min( 1f, this.ad_transition + RGame.FRAMETIME_ACTUAL * 2f );
			}
			else
			{
				this.ad_transition = Mathf.Max( 0f, this.ad_transition - RGame.FRAMETIME_ACTUAL );
			}
			this.DrawAdTransition();
		}
		/// <summary>
		/// Large celebration pop-up. size_scale sets both its size and the volume and choice of
		/// the sounds played on the frame it becomes fully visible.
		/// </summary>
		public void DrawAwesomePopup()
		{
			Vector2 position = this.position;
			Color c;
			if ( this.AppearDoneFrame() )
			{
				this.anim_state4 = 1f;
				// The first cue's second argument tracks size_scale directly, so a size_scale of 1
				// gives 0.6.
				this.game.audio.PlayCue( (int)SoundEffect.row_destroy1, 0.6f * this.size_scale, 0f );
				// Below a size_scale of 1.195, combo_rock_low plays in place of combo_rocks. The second
				// argument is derived from size_scale each time.
				if ( this.size_scale < 1.195f )
				{
					this.game.audio.PlayCue( (int)SoundEffect.combo_rock_low, 1.1f * this.size_scale - 1f, 0f );
				}
				else
				{
					this.game.audio.PlayCue( (int)SoundEffect.combo_rocks, 1.1f * this.size_scale - 1f, 0f );
				}
				// Its second argument is 0 at size_scale 1 and grows by 1.5 per unit above it, so
				// size_scale 1.2 gives 0.3.
				this.game.audio.PlayCue( (int)SoundEffect.combo_rocks, 1.5f * this.size_scale - 1.5f, -0.5f );
			}
			else
			{
				// After the appear frame, the flash drops from 1 to 0 over half a unit of frame
				// time.
				this.anim_state4 = Mathf.Max( 0f, this.anim_state4 - RGame.FRAMETIME_ACTUAL * 2f );
			}
			// Size factor during fade-in is (2 - alpha²) × size_scale: twice the size at alpha 0,
			// shrinking to size_scale at full alpha. At alpha 0.5 with size_scale 1 it is 1.75.
			float size = ( ( this.fade_in ) ? ( 2f - this.alpha * this.alpha ) : 1f ) * this.size_scale;
			c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 0.5f ) );
			// The base color flickers between two highlights and is pulled toward C_hi5 by the
			// decaying flash.
			c = Color.Lerp( c, this.game.C_hi5, this.anim_state4 );
			if ( this.anim_state4 > 0f )
			{
				this.game.DrawQuadUI( position, this.SCREEN_W, 80f * size, this.game.C_hi5, this.alpha * this.anim_state4, (int)AtlasIndex0.GRADIENT_UD );
			}
			this.game.DrawQuadUI( position, this.SCREEN_W, 38f * size, c, this.alpha * 0.8f, (int)AtlasIndex0.BOX_OUTLINE1 );
			this.game.DrawQuadUI( position, this.SCREEN_W, 30f * size, c, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID0 );
			c = Color.Lerp( this.game.C_ui0, this.game.C_ui1, UnityEngine.Random.Range( 0f, 0.5f ) );
			this.DrawStringSmall( this.display_string, position, 1.2f * size, StringOffset.CENTER, c, 1f );
		}
		/// <summary>
		/// Game-over banner showing the final score and a label. Both slide with Appear, over 600
		/// and DOWNSCREEN respectively, so they move at different speeds.
		/// </summary>
		public void DrawGameOverPopup()
		{
			Vector2 position = this.position;
			Color c;
			if ( this.AppearDoneFrame() )
			{
				this.anim_state4 = 1f;
			}
			else
			{
				this.anim_state4 = Mathf.Max( 0f, this.anim_state4 - RGame.FRAMETIME_ACTUAL * 2f );
			}
			c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 0.5f ) );
			c = Color.Lerp( c, this.game.C_hi5, this.anim_state4 );
			if ( this.anim_state4 > 0f )
			{
				this.game.DrawQuadUI( position, this.SCREEN_W, 80f, this.game.C_hi5, this.alpha * this.anim_state4, (int)AtlasIndex0.GRADIENT_UD );
			}
			this.game.DrawQuadUI( position, this.SCREEN_W, 38f, c, this.alpha * 0.8f, (int)AtlasIndex0.BOX_OUTLINE1 );
			this.game.DrawQuadUI( position, this.SCREEN_W, 30f, c, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID0 );
			Vector2 a = Vector2.right * ( this.Appear() * 600f );
			c = Color.Lerp( this.game.C_ui0, this.game.C_ui1, UnityEngine.Random.Range( 0f, 0.5f ) );
			this.DrawStringSmall( RUtility.ConvertToScore( this.game.game_score ), position + a, 1.2f, StringOffset.CENTER, c, 1f );
			a = Vector2.right * ( this.Appear() * UIElement.DOWNSCREEN );
			this.DrawTitleSmallBright( position - Vector2.up * 55f + a, "GAME OVER!" );
		}
		/// <summary>
		/// End-of-game screen: best score or new-best notice, rank, gems earned this session, then
		/// SHARE (1), PLAY AGAIN (2), an optional RATE item (3) and a top-right menu icon
		/// (BACK_INDEX).
		/// </summary>
		public void DrawGameOverMenu()
		{
			this.game.ui_bg = true;
			Vector2 pos = this.position;
			pos.x = this.AppearRev() * 600f;
			pos.y = -405f;
			if ( this.game.new_best_score )
			{
				this.DrawTitleMedium( pos, "NEW BEST SCORE!", string.Empty, 0.8f );
			}
			else
			{
				// The best score shown is the one for the mode just played.
				int best_score = this.game.speed_mode ? this.game.best_score_speed : this.game.best_score_normal;
				this.DrawTitleMedium( pos, "BEST SCORE: " + RUtility.ConvertToScore( best_score ), string.Empty, 0.8f );
			}
			pos.x = this.position.x + this.AppearRev() * 300f;
			pos.y += 40f;
			this.DrawMinorHeader( pos, this.game.game_rank.ToString() );
			pos.y = -45f;
			pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
			float half_w = UIElement.SMALL_WIDE;
			// Ultimate mode drops the double-gems item and uses a shorter layout: 65 instead of
			// 185 before the gem total.
			if ( this.game.ultimate_mode )
			{
				this.game.DrawQuadUI( pos - Vector2.up * 45f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.game.DrawQuadUI( pos, this.SCREEN_W, 40f, this.game.C_ui0, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID1 );
				this.DrawWideBox( pos, half_w, 23f, this.game.C_ui3, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				Color c = ( this.game.menu_selection != 0 ) ? this.game.C_ui5 : this.game.C_hi4;
				this.DrawWideBox( pos, half_w, 28f, c, this.alpha, (int)AtlasIndex0.BOX_OUTLINE2 );
				// Session gems are shown doubled once gems_doubled is set.
				this.DrawGems( pos + Vector2.right * half_w, ( ( this.game.gems_doubled ) ? 2 : 1 ) * this.game.game_session_gems, 1.25f, 1 );
				this.DrawStringSmall( "GEMS EARNED", pos - Vector2.right * ( half_w + 10f ), 0.9f, StringOffset.LEFT, this.game.C_hi3, 1f );
				this.game.DrawQuadUI( pos + Vector2.up * 45f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				pos.y += 65f;
			}
			else
			{
				this.game.DrawQuadUI( pos - Vector2.up * 45f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.game.DrawQuadUI( pos + Vector2.up * 61f, this.SCREEN_W, 97f, this.game.C_ui0, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID1 );
				this.DrawWideBox( pos, half_w, 23f, this.game.C_ui3, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				Color c2 = ( this.game.menu_selection != 0 ) ? this.game.C_ui5 : this.game.C_hi4;
				this.DrawWideBox( pos, half_w, 28f, c2, this.alpha, (int)AtlasIndex0.BOX_OUTLINE2 );
				this.DrawGems( pos + Vector2.right * half_w, ( ( this.game.gems_doubled ) ? 2 : 1 ) * this.game.game_session_gems, 1.25f, 1 );
				this.DrawStringSmall( "GEMS EARNED", pos - Vector2.right * ( half_w + 10f ), 0.9f, StringOffset.LEFT, this.game.C_hi3, 1f );
				pos.y += 90f;
				// The double-gems item is selection 0; it is faded once used, which also stops its
				// hit test.
				this.SelectAndDrawLargeItem( (this.game.gems_doubled)?"GEMS DOUBLED!":"DOUBLE GEMS", pos, 0, this.game.gems_doubled, (int)AtlasIndex0.ICON_WATCH1 );
				this.game.DrawQuadUI( pos + Vector2.up * 75f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				pos.y += 95f;
			}
			pos.x += RGame.UI_RIGHT - 25f;
			this.DrawGems( pos, this.game.game_gems, 1f, 0 );
			pos.x = this.AppearRev() * 500f;
			pos.y += 180f;
			this.game.DrawQuadUI( pos - Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.SelectAndDrawItem( "SHARE", pos, 1, !this.game.game_manager.CanShareGIF(), (int)AtlasIndex0.ICON_SHARE1, 0.75f );
			pos.y += 90f;
			this.SelectAndDrawItem( "PLAY AGAIN", pos, 2, false, (int)AtlasIndex0.ICON_PLAY1, 0.75f );
			if ( this.game.show_game_over_rate )
			{
				pos.y += 90f;
				this.SelectAndDrawItem( "RATE SLYDRIS 2", pos, 3, false, (int)AtlasIndex0.ICON_TITLE1, 0.75f );
			}
			else
			{
				// The unlock hint only shows when nothing has been unlocked yet, cp_cost[1] is
				// affordable and ultimate mode is off.
				if ( !this.game.has_unlocked_something && this.game.game_gems >= this.game.cp_cost[ 1 ]&& !this.game.ultimate_mode)
				{
					this.DrawStringSmall( "USE GEMS TO UNLOCK NEW MUSIC, COLORS, AND RANKS", pos + Vector2.up * 85f, 0.5f, StringOffset.CENTER, this.game.C_ui3, 1f );
					this.DrawStringSmall( "ALL UNLOCKS FOUND IN THE OPTIONS MENU", pos + Vector2.up * 110f, 0.5f, StringOffset.CENTER, this.game.C_ui3, 1f );
				}
			}
			this.game.DrawQuadUI( pos + Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			pos.y = RGame.UI_TOP + ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f );
			pos.x = RGame.UI_RIGHT - ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f ) + this.AppearRev() * 200f;
			this.SelectAndDrawIconItem( pos, RGame.BACK_INDEX, false, (int)AtlasIndex0.ICON_MENU1, true );
			// Unlike the HUD and the ad screen, this overlay starts once menu_state passes 1.
			if ( this.game.menu_state > 1 )
			{
				this.ad_transition = Mathf.Min( 1f, this.ad_transition + RGame.FRAMETIME_ACTUAL * 2f );
			}
			else
			{
				this.ad_transition = Mathf.Max( 0f, this.ad_transition - RGame.FRAMETIME_ACTUAL );
			}
			this.DrawAdTransition();
		}
		/// <summary>
		/// Title-screen banner whose rules swell with the second audio volume band, plus a credit
		/// line, the rank and the gem total; the banner is placed from UI_TOP rather than from
		/// position.
		/// </summary>
		public void DrawGameTitle()
		{
			Vector2 position;
			position.y = RGame.UI_TOP + ( ( UnityCamera.TALL ) ? 160f : 150f );
			position.x = RGame.SCREEN_CENTER.x;
			Color c;
			if ( this.AppearDoneFrame() )
			{
				this.anim_state4 = 1f;
			}
			else
			{
				this.anim_state4 = Mathf.Max( 0f, this.anim_state4 - RGame.FRAMETIME_ACTUAL * 2f );
			}
			this.game.DrawQuadUI( position, this.SCREEN_W, 65f, this.game.C_ui1, this.alpha * 0.5f, (int)AtlasIndex0.BOX_SOLID0 );
			c = Color.Lerp( this.game.C_ui2, this.game.C_ui3, this.anim_state4 );
			if ( this.anim_state4 > 0f )
			{
				this.game.DrawQuadUI( position, this.SCREEN_W, 100f, this.game.C_ui3, this.alpha * this.anim_state4, (int)AtlasIndex0.GRADIENT_UD );
			}
			this.game.DrawQuadUI( position, this.SCREEN_W, 50f, c, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID0 );
			// The title sprite slides by up to 800.
			Vector2 b = Vector2.right * ( this.Appear() * 800f );
			// A band value of 0.25 gives band_pulse = 1: the rules move 3 units further out and thicken
			// from 2 to 5.
			float band_pulse = this.game.audio.vol_bands[ 1 ] * 4f;
			c = Color.Lerp( this.game.C_ui2, this.game.C_hi5, band_pulse );
			float rule_offset = 60f + band_pulse * 3f;
			this.game.DrawQuadUI( position + Vector2.up * rule_offset, this.SCREEN_W, 2f + band_pulse * 3f, c, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.game.DrawQuadUI( position - Vector2.up * rule_offset, this.SCREEN_W, 2f + band_pulse * 3f, c, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 1f ) );
			this.game.DrawQuadUI( position + Vector2.up * 53f, this.SCREEN_W, 1.3f, c, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.game.DrawQuadUI( position - Vector2.up * 53f, this.SCREEN_W, 1.3f, c, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			// These two glows take a random alpha that is not multiplied by the element's alpha.
			this.game.DrawQuadUI( position, 500f, 70f, this.game.C_hi2, UnityEngine.Random.Range( 0.45f, 0.5f ), (int)AtlasIndex0.GRADIENT_UD );
			this.game.DrawQuadUI( position + b, 700f, 50f, this.game.C_hi5, UnityEngine.Random.Range( 0.45f, 0.5f ) + band_pulse * 0.2f, (int)AtlasIndex0.DOT_GLOW2 );
			this.game.DrawSpriteUI( position + b, 0.3f, 0.3f, this.game.C_hi5, this.alpha, (int)AtlasIndex0.TITLE2 );
			this.game.DrawSpriteUI( position + b, 0.3f, 0.3f, this.game.C_ui2, this.alpha * 0.9f, (int)AtlasIndex0.TITLE1 );
			position.x = this.position.x;
			position.x -= this.Appear() * 500f;
			position.y -= ( UnityCamera.TALL ) ? 90f : 100f;
			this.DrawStringSmall( "DEVELOPED BY RALVELIA", position, 0.5f, StringOffset.CENTER, this.game.C_ui0, 1f );
			position.x = this.position.x + this.AppearRev() * 300f;
			position.y = RGame.UI_BOTTOM - 20f;
			this.DrawMinorHeader( position, this.game.game_rank.ToString() );
			position.y -= 35f;
			position.x += RGame.UI_RIGHT - ( ( UnityCamera.TALL ) ? 45f : 25f );
			this.DrawGems( position, this.game.game_gems, 1f, 0 );
		}
		/// <summary>
		/// Thin header band with 1-unit rules 15 to either side and centered small text.
		/// </summary>
		public void DrawMinorHeader( Vector2 pos, string s )
		{
			this.game.DrawQuadUI( pos, this.SCREEN_W, 12f, this.game.C_ui0, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.game.DrawQuadUI( pos + Vector2.up * 15f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.game.DrawQuadUI( pos - Vector2.up * 15f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.DrawStringSmall( s, pos, 0.5f, StringOffset.CENTER, this.game.C_ui3, 1f );
		}
		/// <summary>
		/// General pop-up with a flash on full appearance and an optional second line, drawn as a
		/// small title 37 units away.
		/// </summary>
		public void DrawMinorPopup()
		{
			Vector2 position = this.position;
			Color c;
			if ( this.AppearDoneFrame() )
			{
				this.anim_state4 = 1f;
			}
			else
			{
				this.anim_state4 = Mathf.Max( 0f, this.anim_state4 - RGame.FRAMETIME_ACTUAL * 2f );
			}
			// Optional wide backing gradient in the background color, switched by
			// game.popup_shadow.
			if ( this.game.popup_shadow )
			{
				this.game.DrawQuadUI( position, this.SCREEN_W, 120f, this.game.C_bg, this.alpha, (int)AtlasIndex0.GRADIENT_UD );
			}
			c = Color.Lerp( this.game.C_ui2, this.game.C_hi2, this.anim_state4 );
			if ( this.anim_state4 > 0f )
			{
				this.game.DrawQuadUI( position, this.SCREEN_W, 50f, this.game.C_ui1, this.alpha * this.anim_state4, (int)AtlasIndex0.GRADIENT_UD );
			}
			this.game.DrawQuadUI( position, this.SCREEN_W, 20f, c, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID0 );
			this.game.DrawQuadUI( position, this.SCREEN_W, 20f, this.game.C_ui4, this.alpha * 0.9f, (int)AtlasIndex0.BOX_OUTLINE2 );
			Vector2 a = Vector2.right * ( this.Appear() * 800f );
			c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 1f ) );
			this.DrawStringSmall( this.display_string, position + a, 0.8f, StringOffset.CENTER, c, 1f );
			if ( this.display_string2 != string.Empty )
			{
				a = Vector2.right * ( this.Appear() * 600f );
				position.y -= 37f;
				this.DrawTitleSmall( position + a, this.display_string2, false );
			}
		}
		/// <summary>
		/// Tutorial message of up to three lines; a line whose string is empty is skipped. The
		/// slide distances of 800, 700 and 600 give each lower line a smaller offset.
		/// </summary>
		public void DrawTutorialPopup()
		{
			Vector2 position = this.position;
			Color c = this.game.C_ui1;
			this.game.DrawQuadUI( position, this.SCREEN_W, 20f, c, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID0 );
			this.game.DrawQuadUI( position, this.SCREEN_W, 20f, this.game.C_ui4, this.alpha * 0.9f, (int)AtlasIndex0.BOX_OUTLINE2 );
			Vector2 a = Vector2.right * ( this.Appear() * 800f );
			this.DrawStringSmall( this.display_string, position + a, 0.8f, StringOffset.CENTER, this.game.C_hi3, 1f );
			c = this.game.C_ui3;
			if ( this.display_string2 != string.Empty )
			{
				a = Vector2.right * ( this.Appear() * 700f );
				position.y += 40f;
				this.game.DrawQuadUI( position, 400f, 15f, this.game.C_ui0, this.alpha * 0.8f, (int)AtlasIndex0.GRADIENT_LR );
				this.DrawStringSmall( this.display_string2, position + a, 0.6f, StringOffset.CENTER, c, 1f );
			}
			if ( this.display_string3 != string.Empty )
			{
				a = Vector2.right * ( this.Appear() * 600f );
				position.y += 35f;
				this.game.DrawQuadUI( position, 400f, 15f, this.game.C_ui0, this.alpha * 0.8f, (int)AtlasIndex0.GRADIENT_LR );
				this.DrawStringSmall( this.display_string3, position + a, 0.6f, StringOffset.CENTER, c, 1f );
			}
		}
		/// <summary>
		/// Score pop-up, 300 wide. The flash stripe sweeps from x + 600 to x − 600 as anim_state4
		/// decays from 1 to 0 over 0.4 s.
		/// </summary>
		public void DrawScorePopup()
		{
			Vector2 position = this.position;
			float wide = 300f;
			if ( this.AppearDoneFrame() )
			{
				this.anim_state4 = 1f;
			}
			else
			{
				this.anim_state4 = Mathf.Max( 0f, this.anim_state4 - RGame.FRAMETIME_ACTUAL * 2.5f );
			}
			Color c = Color.Lerp( this.game.C_ui0, this.game.C_hi1, this.anim_state4 );
			float rule_offset = 14f;
			// The rules 14 to either side brighten from 0.5 to 1.2 times alpha with the flash.
			this.game.DrawQuadUI( position + Vector2.up * rule_offset, wide, 1.5f, this.game.C_hi2, this.alpha * ( 0.5f + this.anim_state4 * 0.7f ), (int)AtlasIndex0.GRADIENT_LR );
			this.game.DrawQuadUI( position - Vector2.up * rule_offset, wide, 1.5f, this.game.C_hi2, this.alpha * ( 0.5f + this.anim_state4 * 0.7f ), (int)AtlasIndex0.GRADIENT_LR );
			this.game.DrawQuadUI( position, wide, 12f, c, this.alpha * 0.9f, (int)AtlasIndex0.GRADIENT_LR );
			if ( this.anim_state4 > 0f )
			{
				// At anim_state4 0.5 the stripe offset is 600 − 600 = 0, so the stripe crosses the
				// center halfway through the flash.
				this.game.DrawQuadUI( position - Vector2.right * ( 600f - this.anim_state4 * 1200f ), UIElement.DOWNSCREEN, 12f, this.game.C_hi5, this.alpha, (int)AtlasIndex0.GRADIENT_LR );
			}
			// Color.Lerp clamps its factor, so while the flash is strong the text stays fully at
			// C_hi4.
			c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 1f ) + this.anim_state4 );
			this.DrawStringSmall( this.display_string, position, 0.5f + this.anim_state4 * 0.05f, StringOffset.CENTER, c, 1f );
		}
		/// <summary>
		/// Combo pop-up. size_scale scales its height, stripe width and text size; for example,
		/// size_scale 1 gives a band of 25 units and a text scale of 1.5.
		/// </summary>
		public void DrawPopupCombo()
		{
			Vector2 position = this.position;
			if ( this.AppearDoneFrame() )
			{
				this.anim_state4 = 1f;
			}
			else
			{
				this.anim_state4 = Mathf.Max( 0f, this.anim_state4 - RGame.FRAMETIME_ACTUAL * 2.5f );
			}
			Color c = Color.Lerp( this.game.C_ui2, this.game.C_hi2, this.anim_state4 );
			// A size_scale of 1 puts the rules 28 from the center; the rules thicken from 1.5 to
			// 2.5 with the flash.
			float rule_offset = 16f + this.size_scale * 12f;
			this.game.DrawQuadUI( position + Vector2.up * rule_offset, this.SCREEN_W, 1.5f + this.anim_state4, this.game.C_hi3, this.alpha * ( 0.7f + this.anim_state4 * 0.3f ), (int)AtlasIndex0.GRADIENT_LR );
			this.game.DrawQuadUI( position - Vector2.up * rule_offset, this.SCREEN_W, 1.5f + this.anim_state4, this.game.C_hi3, this.alpha * ( 0.7f + this.anim_state4 * 0.3f ), (int)AtlasIndex0.GRADIENT_LR );
			this.game.DrawQuadUI( position, this.SCREEN_W, 13f + this.size_scale * 12f, c, this.alpha * 0.4f, (int)AtlasIndex0.GRADIENT_LR );
			if ( this.anim_state4 > 0f )
			{
				// The sweeping stripe widens with size_scale: a size_scale of 1 gives 400 + 2000 =
				// 2400.
				this.game.DrawQuadUI( position - Vector2.right * ( 800f - this.anim_state4 * 1600f ), UIElement.DOWNSCREEN + this.size_scale * 2000f, 13f + this.size_scale * 12f, this.game.C_hi5, this.alpha, (int)AtlasIndex0.GRADIENT_LR );
			}
			Vector2 a = Vector2.right * ( this.Appear() * 800f );
			c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 1f ) + this.anim_state4 );
			// Text scale is 0.5 + size_scale, plus up to 0.05 from the flash.
			this.DrawStringSmall( this.display_string, position + a, 0.5f + this.size_scale + this.anim_state4 * 0.05f, StringOffset.CENTER, c, 1f );
		}
		/// <summary>
		/// Title band with flickering main text. s1 is drawn even when empty, and s2 appears below
		/// as a small title only when it is not empty.
		/// </summary>
		public void DrawTitleMedium( Vector2 pos, string s1, string s2, float scl = 0.8f )
		{
			this.game.DrawQuadUI( pos, this.SCREEN_W, 20f, this.game.C_ui2, this.alpha * 0.8f, (int)AtlasIndex0.BOX_SOLID0 );
			this.game.DrawQuadUI( pos, this.SCREEN_W, 20f, this.game.C_ui4, this.alpha * 0.9f, (int)AtlasIndex0.BOX_OUTLINE2 );
			Color c = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 1f ) );
			this.DrawStringSmall( s1, pos, scl, StringOffset.CENTER, c, 1f );
			if ( s2 != string.Empty )
			{
				pos.y -= 37f;
				this.DrawTitleSmall( pos, s2, false );
			}
		}
		/// <summary>
		/// Alpha is passed again as alpha_mod and DrawStringSmall multiplies by alpha, so the text
		/// fades as alpha squared: alpha 0.5 gives 0.25.
		/// </summary>
		public void DrawTitleSmall( Vector2 pos, string s, bool highlight = false )
		{
			Color color = ( !highlight ) ? this.game.C_ui2 : this.game.C_hi2;
			this.DrawOutlineBackdrop( pos, UIElement.SKINNY_THICK, 285f, color, 1 );
			this.DrawStringSmall( s, pos, 0.5f, StringOffset.CENTER, color, this.alpha );
		}
		/// <summary>
		/// Outlined skinny bar SKINNY_WIDE long with bright text; the text alpha is alpha squared,
		/// as in DrawTitleSmall.
		/// </summary>
		public void DrawTitleSmallBright( Vector2 pos, string s )
		{
			this.DrawOutlineBackdrop( pos, UIElement.SKINNY_THICK, UIElement.SKINNY_WIDE, this.game.C_ui3, 1 );
			this.DrawStringSmall( s, pos, 0.5f, StringOffset.CENTER, this.game.C_ui4, this.alpha );
		}
		/// <summary>
		/// w is a half-width and the bar spans w × 2, so DrawWideBox(pos, 30, 38, …) draws a bar 60
		/// wide and 38 thick. The color's alpha is replaced by a.
		/// </summary>
		public void DrawWideBox( Vector2 pos, float w, float h, Color c, float a, int tex )
		{
			c.a = a;
			this.game.DrawQuadBarHorizontal( pos, h, h, w * 2f, c, tex );
		}
		/// <summary>
		/// Options screen: volume rows (0 and 1), five color schemes (10–14), five music tracks
		/// (20–24), five ranks (31–35), MORE OPTIONS (7) and back or resume. When paused it adds
		/// the gem total and a menu icon (6).
		/// </summary>
		public void DrawOptionsMenu()
		{
			if ( this.game.paused )
			{
				this.game.ui_bg = true;
			}
			Vector2 pos = this.position;
			pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
			pos.y -= 180f;
			this.DrawMinorHeader( pos - Vector2.up * 80f, "OPTIONS" );
			this.game.DrawQuadUI( pos - Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.SelectAndDrawScaleOptionItem( "SOUND FX", pos, 0, this.game.option_volume_sfx, (int)AtlasIndex0.ICON_SFX1 );
			pos.y += 90f;
			this.SelectAndDrawScaleOptionItem( "MUSIC", pos, 1, this.game.option_volume_music, (int)AtlasIndex0.ICON_MUSIC1 );
			pos.y += 120f;
			Vector2 a = Vector2.zero;
			int unlocked_count = 0;
			// Items sit 110 apart, centered on pos.x: i from 0 to 4 gives x offsets from −220 to
			// 220.
			for ( int i = 0; i < 5; i++ )
			{
				a.x = ( -2f + i ) * 110f;
				// item_active is shared static state read by DrawMiniItem, so it has to be set
				// before each mini item is drawn.
				UIElement.item_active = ( this.game.cp_active == i );
				bool unlocked = this.game.cp_unlocked[ i ] || this.game.ultimate_mode;
				unlocked_count += ( ( unlocked ) ? 1 : 0 );
				// Unlocked items pass cost 0, which shows READY or ACTIVE in place of a price.
				this.SelectAndDrawMiniItem( this.game.GetColorName( i ), pos + a, 10 + i, false, ( !unlocked ) ? this.game.cp_cost[ i ] : 0, ( this.game.cp_active != i ) ? "READY" : "ACTIVE" );
				if ( UIElement.item_active )
				{
					this.DrawWideBox( pos + a, UIElement.SKINNY_THICK, UIElement.LARGE_STRING, this.game.C_hi3, this.alpha, (int)AtlasIndex0.BOX_OUTLINE1 );
				}
			}
			// The randomize toggle is only selectable once all five entries are unlocked;
			// otherwise a plain label is shown.
			if ( unlocked_count == 5 )
			{
				this.SelectAndDrawSkinnyItem( "COLOR SCHEME", "SINGLE", "RANDOMIZED", pos - Vector2.up * 55f, 2, false, this.game.randomize_colors );
			}
			else
			{
				this.DrawTitleSmallBright( pos - Vector2.up * 55f, "COLOR SCHEME" + ( (this.game.randomize_colors)?" (RANDOMIZED)":string.Empty) );
			}
			pos.y += 120f;
			unlocked_count = 0;
			for ( int j = 0; j < 5; j++ )
			{
				a.x = ( -2f + j ) * 110f;
				UIElement.item_active = ( this.game.mt_active == j );
				bool unlocked = this.game.mt_unlocked[ j ] || this.game.ultimate_mode;
				unlocked_count += ( ( unlocked ) ? 1 : 0 );
				this.SelectAndDrawMiniItem( this.game.GetTrackName( j ), pos + a, 20 + j, false, ( !unlocked ) ? this.game.mt_cost[ j ] : 0, ( this.game.mt_active != j ) ? "READY" : "ACTIVE" );
				if ( UIElement.item_active )
				{
					this.DrawWideBox( pos + a, UIElement.SKINNY_THICK, UIElement.LARGE_STRING, this.game.C_hi3, this.alpha, (int)AtlasIndex0.BOX_OUTLINE1 );
				}
			}
			if ( unlocked_count == 5 )
			{
				this.SelectAndDrawSkinnyItem( "MUSIC TRACK", "SINGLE", "RANDOMIZED", pos - Vector2.up * 55f, 3, false, this.game.randomize_tracks );
			}
			else
			{
				this.DrawTitleSmallBright( pos - Vector2.up * 55f, "MUSIC TRACK" );
			}
			pos.y += 120f;
			this.DrawTitleSmallBright( pos - Vector2.up * 55f, "EXPERIENCE: " + this.game.game_rank.ToString() );
			for ( int k = 1; k < 6; k++ )
			{
				// k runs from 1 to 5, so the offsets are again −220 to 220.
				a.x = ( -3f + k ) * 110f;
				UIElement.item_active = ( this.game.game_rank == ( GameRank )k );
				// A rank is faded and not hit-tested when it is more than one step past the
				// current rank, and its cost shows while it is above the current rank. At rank 2,
				// ranks 4 and 5 are faded and rank 3 shows a cost.
				this.SelectAndDrawMiniItem( ( ( GameRank )k ).ToString(), pos + a, 30 + k, (int)this.game.game_rank<k - 1, ( (int)this.game.game_rank>=k) ? 0 : this.game.rank_cost[ k ], ( this.game.game_rank != ( GameRank )k ) ? string.Empty : "CURRENT" );
				if ( UIElement.item_active )
				{
					this.DrawWideBox( pos + a, UIElement.SKINNY_THICK, UIElement.LARGE_STRING, this.game.C_hi3, this.alpha, (int)AtlasIndex0.BOX_OUTLINE1 );
				}
			}
			this.game.DrawQuadUI( pos + Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			pos.y += 100f;
			pos.x = this.AppearRev() * 600f;
			this.SelectAndDrawItem( "MORE OPTIONS", pos, 7, false, (int)AtlasIndex0.ICON_MOREINFO2, 0.75f );
			if ( this.game.paused )
			{
				pos.x += RGame.UI_RIGHT - 25f;
				pos.y -= 20f;
				this.DrawGems( pos, this.game.game_gems, 1f, 0 );
			}
			pos.y = RGame.UI_BOTTOM - 80f;
			pos.x = -this.AppearRev() * UIElement.DOWNSCREEN;
			if ( this.game.paused )
			{
				this.SelectAndDrawItem( "RESUME PLAY", pos, RGame.BACK_INDEX, false, (int)AtlasIndex0.ICON_PLAY1, 0.75f );
			}
			else
			{
				this.SelectAndDrawItem( "BACK", pos, RGame.BACK_INDEX, false, (int)AtlasIndex0.ICON_BACK1, 0.75f );
			}
			if ( this.game.paused )
			{
				pos.y = RGame.UI_TOP + ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f );
				pos.x = RGame.UI_RIGHT - ( ( UnityCamera.TALL ) ? this.IPX_OFFSET : 40f ) + this.AppearRev() * 200f;
				this.SelectAndDrawIconItem( pos, 6, false, (int)AtlasIndex0.ICON_MENU1, true );
			}
		}
		/// <summary>
		/// Menu item with a four-pip level gauge 109 to its right. amt sets how many pips are
		/// filled: 2 fills the first two, and any value of 4 or more fills all of them.
		/// </summary>
		public void SelectAndDrawScaleOptionItem( string s, Vector2 pos, int selection, int amt, int tex )
		{
			this.SelectAndDrawItem( s, pos, selection, false, tex, 0.75f );
			Color color;
			if ( selection == this.game.menu_selection )
			{
				color = this.game.C_ui0;
			}
			else
			{
				color = this.game.C_hi3;
			}
			pos.x += 109f;
			this.DrawOutlineBackdrop( pos, 12f, 48f, color, 1 );
			for ( int i = 0; i < 4; i++ )
			{
				tex = ( ( amt > i ) ? (int)AtlasIndex0.BOX_SOLID1 : (int)AtlasIndex0.BOX_OUTLINE2 );
				// Pips sit 16 apart, at offsets −24, −8, 8 and 24 from the gauge center.
				this.game.DrawQuadUI( pos - Vector2.right * ( ( 1.5f - i ) * 16f ), 8f, 8f, color, this.alpha, tex );
			}
		}
		/// <summary>
		/// Main menu: large PLAY (0), optional speed mode (1), OPTIONS (4) and HIGH SCORES (5).
		/// Unlocking speed mode starts the stack 60 higher to make room.
		/// </summary>
		public void DrawMainMenu()
		{
			Vector2 position = this.position;
			position.x = this.AppearRev() * UIElement.DOWNSCREEN;
			position.y += 50f;
			position.y -= ( this.game.speed_unlocked ) ? 150f : 90f;
			this.game.DrawQuadUI( position - Vector2.up * 70f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.SelectAndDrawLargeItem( "PLAY SLYDRIS 2", position, 0, false, (int)AtlasIndex0.ICON_PLAY1 );
			if ( this.game.speed_unlocked )
			{
				position.y += 105f;
				this.SelectAndDrawItem( "PLAY SPEED MODE", position, 1, false, (int)AtlasIndex0.ICON_PLAY1, 0.75f );
				this.game.DrawQuadUI( position + Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				position.y += 180f;
			}
			else
			{
				this.game.DrawQuadUI( position + Vector2.up * 70f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				position.y += 240f;
			}
			position.x = this.position.x - this.AppearRev() * UIElement.DOWNSCREEN;
			this.game.DrawQuadUI( position - Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.SelectAndDrawItem( "OPTIONS", position, 4, false, (int)AtlasIndex0.ICON_OPTIONS1, 0.75f );
			position.y += 90f;
			this.SelectAndDrawItem( "HIGH SCORES", position, 5, false, (int)AtlasIndex0.ICON_LEADERBOARDS1, 0.75f );
			this.game.DrawQuadUI( position + Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
		}
		/// <summary>
		/// Full-screen overlay scaled by ad_transition t. At t 0.5 the dark layer has alpha 0.45 ×
		/// alpha and the gradient 0.25 × alpha, the bar is half the screen width, and the text sits
		/// 400 × 0.125 = 50 to the right.
		/// </summary>
		public void DrawAdTransition()
		{
			if ( this.ad_transition <= 0f )
			{
				return;
			}
			float t = this.ad_transition;
			this.game.DrawQuadUI( this.position, this.SCREEN_W, this.SCREEN_W, this.game.C_ui0, t * 0.9f * this.alpha, (int)AtlasIndex0.BOX_SOLID0 );
			this.game.DrawQuadUI( this.position, this.SCREEN_W, this.SCREEN_W, this.game.C_ui3, this.alpha * t * t, (int)AtlasIndex0.GRADIENT_UD );
			this.game.DrawQuadUI( this.position, this.SCREEN_W * t, 22f, this.game.C_ui1, t * this.alpha, (int)AtlasIndex0.GRADIENT_LR );
			this.DrawStringSmall( "THANKS FOR SUPPORTING SLYDRIS 2", this.position + Vector2.right * ( 400f * ( 1f - t ) * ( 1f - t ) * ( 1f - t ) ), 0.75f, StringOffset.CENTER, this.game.C_hi2, t );
		}
		/// <summary>
		/// Gem counter: a diamond icon with a glow at pos and the number right-aligned to its left.
		/// display_type 0 is a total that reacts to game.gem_flash, 1 prefixes "+" and 2 prefixes
		/// "-"; types 0 and 1 use the wider backing.
		/// </summary>
		public void DrawGems( Vector2 pos, int gems, float scl, int display_type )
		{
			Color color = this.game.C_ui1;
			float backing_w = ( ( display_type <= 1 ) ? 80f : 60f ) * scl;
			// Glow strength comes from two audio bands, clamped to 0–1: 0.1 in each gives 0.2 +
			// 0.3 = 0.5, and so a glow of (15 + 7.5) × scl.
			float t = Mathf.Clamp01( this.game.audio.vol_bands[ 1 ]*2f + this.game.audio.vol_bands[6] * 3f );
			if ( display_type == 0 )
			{
				t += this.game.gem_flash * 0.3f;
				color = Color.Lerp( this.game.C_ui1, this.game.C_hi4, this.game.gem_flash * 0.7f );
			}
			// The backing gradient sits one backing width to the left of the icon.
			this.game.DrawQuadUI( pos - Vector2.right * backing_w, backing_w, 14f * scl, color, this.alpha * 0.8f, (int)AtlasIndex0.GRADIENT_RIGHT );
			this.game.DrawQuadUI( pos, 26f * scl, 26f * scl, this.game.C_ui1, this.alpha * UnityEngine.Random.Range( 0.8f, 0.85f ), (int)AtlasIndex0.DIAMOND_GLOW2 );
			color = Color.Lerp( this.game.C_ui3, this.game.C_hi3, t );
			this.game.DrawQuadUI( pos, 16f * scl, 16f * scl, color, this.alpha, (int)AtlasIndex0.DIAMOND_OUTLINE1 );
			color = Color.Lerp( this.game.C_hi3, this.game.C_hi5, t );
			this.game.DrawQuadUI( pos, 12f * scl, 12f * scl, color, this.alpha, (int)AtlasIndex0.DIAMOND4 );
			float glow_size = ( 15f + t * 15f ) * scl;
			this.game.DrawQuadUI( pos, glow_size, glow_size, this.game.C_hi5, this.alpha * t, (int)AtlasIndex0.DOT_GLOW1 );
			pos.x -= 22f * scl;
			string s = RUtility.ConvertToScore( gems );
			switch ( display_type )
			{
				case 1:
				{
					s = "+" + s;
					break;
				}
				case 2:
				{
					s = "-" + s;
					break;
				}
			}
			// The number's color flickers slightly and moves toward C_hi5 with gem_flash.
			color = Color.Lerp( this.game.C_hi2, this.game.C_hi5, UnityEngine.Random.Range( 0f, 0.2f ) + this.game.gem_flash );
			this.DrawStringSmall( s, pos, scl * 0.5f, StringOffset.RIGHT, color, 1f );
		}
		/// <summary>
		/// Draws eight volume-band bars 64 apart, at x −224 to 224, and 512 one-unit spectrum
		/// columns starting at x −256. Only pos.y from the argument is kept, and the heights are
		/// the values × 500 and × 800.
		/// </summary>
		public void DrawAudioData( Vector2 pos )
		{
			for ( int i = 0; i < 8; i++ )
			{
				pos.x = (-3.5f + i) * 64f;
				float bar_h = this.game.audio.vol_bands[ i ];
				bar_h *= 500f;
				this.game.DrawQuadUI( pos - Vector2.up * bar_h, 30f, bar_h, this.game.C_ui1, this.alpha * 0.5f, (int)AtlasIndex0.BOX_SOLID1 );
			}
			for ( int j = 0; j < 512; j++ )
			{
				pos.x = -256f + j;
				float bar_h = this.game.audio.spect_samples[ j ];
				bar_h *= 800f;
				this.game.DrawQuadUI( pos - Vector2.up * bar_h, 1f, bar_h, this.game.C_ui4, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			}
		}
		/// <summary>
		/// Info screen: two credit titles, REPLAY TUTORIAL (0) with a warning line, a power-save
		/// toggle (4) outlined while on, then items 1 to 3 and BACK.
		/// </summary>
		public void DrawMoreInfoMenu()
		{
			if ( this.game.paused )
			{
				this.game.ui_bg = true;
			}
			Vector2 pos = this.position;
			pos.x = this.AppearRev() * 600f;
			pos.y = -190f;
			this.DrawTitleMedium( pos, "RALVELIA", "SLYDRIS 2 CREATED BY", 0.8f );
			pos.y += 90f;
			this.DrawTitleMedium( pos, "JORDAN PARKER", "ART/MUSIC/CODE/DESIGN", 0.8f );
			pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
			pos.y += 100f;
			this.game.DrawQuadUI( pos - Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			this.SelectAndDrawItem( "REPLAY TUTORIAL", pos, 0, false, (int)AtlasIndex0.ICON_PLAY1, 0.75f );
			pos.y += 50f;
			this.DrawTitleSmall( pos, "IN-PROGRESS GAME WILL BE LOST", this.game.menu_selection == 0 );
			pos.y += 70f;
			this.SelectAndDrawItem( "POWER SAVE: " + ( ( this.game.low_power_mode ) ? "ON" : "OFF" ), pos, 4, false, (int)AtlasIndex0.ICON_TRACK1, 0.75f );
			if ( this.game.low_power_mode )
			{
				this.DrawWideBox( pos + Vector2.right * 30f, 95f, 25f, this.game.C_hi2, this.alpha, (int)AtlasIndex0.BOX_OUTLINE1 );
			}
			pos.y += 90f;
			this.SelectAndDrawItem( "RATE SLYDRIS 2", pos, 1, false, (int)AtlasIndex0.ICON_TITLE1, 0.75f );
			pos.y += 90f;
			this.SelectAndDrawItem( "MORE GAMES", pos, 2, false, (int)AtlasIndex0.ICON_MOREGAMES1, 0.75f );
			pos.y += 90f;
			this.SelectAndDrawItem( "NEWSLETTER", pos, 3, false, (int)AtlasIndex0.ICON_NEWSLETTER1, 0.75f );
			this.game.DrawQuadUI( pos + Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			pos.y = RGame.UI_BOTTOM - 80f;
			pos.x = -this.AppearRev() * UIElement.DOWNSCREEN;
			this.SelectAndDrawItem( "BACK", pos, RGame.BACK_INDEX, false, (int)AtlasIndex0.ICON_BACK1, 0.75f );
		}
		/// <summary>
		/// Picks a starting difficulty. Each row's index serves as the menu selection, as the index
		/// into advance_start_diff and advance_start_score, and as the rank needed to unlock it.
		/// </summary>
		public void DrawScoreAdvanceMenu()
		{
			Vector2 pos = this.position;
			pos.x = this.AppearRev() * 600f;
			pos.y = -315f;
			this.DrawTitleMedium( pos, "STARTING DIFFICULTY", ( !this.game.speed_mode ) ? "NORMAL MODE" : "SPEED MODE", 0.8f );
			pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
			// Normal mode lists four rows starting higher (−180); speed mode lists three starting
			// at −120.
			pos.y = -120f * ( ( !this.game.speed_mode ) ? 1.5f : 1f );
			this.game.DrawQuadUI( pos - Vector2.up * 60f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			Color color;
			int row_count = ( !this.game.speed_mode ) ? 4 : 3;
			for ( int i = 0; i < row_count; i++ )
			{
				// Normal mode maps i 0..3 to rows 0, 1, 3 and 5; speed mode maps i 0..2 to rows 0,
				// 2 and 4.
				int row = ( !this.game.speed_mode ) ? Mathf.Max( 0, i * 2 - 1 ) : ( i * 2 );
				bool selected = this.game.menu_selection == row;
				// Locked rows draw at 30% alpha and show the rank that unlocks them in place of a
				// score.
				bool unlocked = this.game.game_rank >= ( GameRank )row;
				color = ( ( !selected ) ? this.game.C_ui3 : this.game.C_hi4 );
				this.DrawWideBox( pos, 500f, 43f, ( !selected ) ? this.game.C_ui0 : this.game.C_ui2, this.alpha * ( ( !unlocked ) ? 0.3f : 1f ), (int)AtlasIndex0.BOX_SOLID1 );
				this.DrawWideBox( pos, 500f, UIElement.LARGE_STRING, color, this.alpha * ( ( !unlocked ) ? 0.3f : 1f ), (int)AtlasIndex0.BOX_OUTLINE1 );
				// Locked rows pass fade true, so they are not hit-tested.
				this.SelectAndDrawItem( this.game.advance_start_diff[ row ] + " DIFFICULTY", pos - Vector2.right * 120f, row, !unlocked, (int)AtlasIndex0.ICON_PLAY1, 0.6f );
				if ( unlocked )
				{
					this.DrawStringSmall( "STARTING SCORE", pos + Vector2.right * 250f - Vector2.up * UIElement.SKINNY_THICK, 0.4f, StringOffset.RIGHT, color, 0.8f );
					this.DrawStringSmall( RUtility.ConvertToScore( this.game.advance_start_score[ row ] ), pos + Vector2.right * 245f + Vector2.up * 10f, 0.6f, StringOffset.RIGHT, color, 1f );
				}
				else
				{
					this.DrawStringSmall( "UNLOCKED AT " + (GameRank)row, pos + Vector2.right * UIElement.SMALL_WIDE, 0.5f, StringOffset.RIGHT, this.game.C_ui2, 1f );
				}
				pos.y += 120f;
			}
			// Undoes the last step so the closing rule sits just past the final row.
			pos.y -= 120f;
			this.game.DrawQuadUI( pos + Vector2.up * 60f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			pos.y = RGame.UI_BOTTOM - 80f;
			pos.x = -this.AppearRev() * 600f;
			this.SelectAndDrawItem( "BACK", pos, RGame.BACK_INDEX, false, (int)AtlasIndex0.ICON_BACK1, 0.75f );
		}
		/// <summary>
		/// GIF sharing screen. It sets game.gif_fade to alpha squared on each draw, frames the GIF
		/// area, and shows export and upload buttons with a status line chosen from the game
		/// manager's flags.
		/// </summary>
		public void DrawShareMenu()
		{
			this.game.ui_bg = true;
			this.game.gif_fade = this.alpha * this.alpha;
			Vector2 pos = this.position;
			pos.x = this.AppearRev() * 600f;
			pos.y = -485f;
			this.DrawTitleMedium( pos, "SHARE THE AWESOMENESS", "SLYDRIS 2 GIF SHARING", 0.8f );
			pos.x = 0f;
			pos.y = -185f;
			// The frame width follows the camera's UI ratio times GIF_SIZE, minus 20.
			float gif_w = UnityCamera.ui_ratio * UIElement.GIF_SIZE;
			Color c = this.game.C_ui4;
			c.a = this.alpha;
			this.game.DrawFrameFullCenter( pos, UIElement.SKINNY_THICK, UIElement.SKINNY_THICK, gif_w - UIElement.SMALL_STRING, 500f, c, (int)AtlasIndex0.BOX_OUTLINE3 );
			pos.x = this.AppearRev() * UIElement.DOWNSCREEN;
			pos.y = 150f;
			this.game.DrawQuadUI( pos - Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			// EXPORT is faded once export has started, and the second share item until the upload
			// completes; faded items are not hit-tested.
			this.SelectAndDrawItem( "EXPORT & UPLOAD", pos, 1, this.game.gif_export_started, (int)AtlasIndex0.ICON_EXPORT1, 0.75f );
			pos.y += 90f;
			this.SelectAndDrawItem( "SHARE GIPHY", pos, 2, !this.game.game_manager.gif_upload_complete, (int)AtlasIndex0.ICON_GIPHY1, 0.75f );
			float icon_size = 28f;
			this.game.DrawQuadUI( pos - Vector2.right * 125f, icon_size, icon_size, this.game.C_white, this.alpha * ( ( !this.game.game_manager.gif_upload_complete ) ? 0.3f : 1f ), (int)AtlasIndex0.ICON_GIPHY2 );
			this.game.DrawQuadUI( pos + Vector2.up * 50f, this.SCREEN_W, 1f, this.game.C_ui1, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
			pos.y += 95f;
			// Bar alpha ramps with progress and is full from 20 on; for example, progress 10 gives
			// 0.5.
			float t = Mathf.Clamp01( this.game.game_manager.gif_progress * 0.05f );
			// An error takes precedence over completion, which takes precedence over the export or
			// upload progress.
			if ( this.game.game_manager.gif_upload_error )
			{
				this.DrawTitleSmall( pos, "UPLOAD ERROR", false );
				this.DrawStringSmall( this.game.game_manager.gif_upload_err_msg, pos + Vector2.up * 30f, 0.4f, StringOffset.CENTER, this.game.C_ui2, 1f );
			}
			else
			{
				if ( this.game.game_manager.gif_upload_complete )
				{
					this.DrawTitleSmall( pos, "UPLOAD COMPLETE", false );
				}
				else
				{
					if ( this.game.game_manager.gif_export_complete )
					{
						// DrawWideBox takes a half-width, so the bar is 285 wide at progress 100
						// and 114 wide at 40.
						this.DrawWideBox( pos, 285f * ( this.game.game_manager.gif_progress * 0.005f ), 12f, this.game.C_hi3, t * this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
						this.DrawTitleSmall( pos, "UPLOAD PROGRESS: " + this.game.game_manager.gif_progress + "%", false );
					}
					else
					{
						this.DrawWideBox( pos, 285f * ( this.game.game_manager.gif_progress * 0.005f ), 12f, this.game.C_hi3, t * this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
						this.DrawTitleSmall( pos, "EXPORT PROGRESS: " + this.game.game_manager.gif_progress + "%", false );
					}
				}
			}
			pos.y = RGame.UI_BOTTOM - 80f;
			pos.x = -this.AppearRev() * UIElement.DOWNSCREEN;
			// BACK is disabled while an export is in progress.
			this.SelectAndDrawItem( "BACK", pos, RGame.BACK_INDEX, this.game.game_manager.gif_export_in_progress, (int)AtlasIndex0.ICON_BACK1, 0.75f );
		}
		/// <summary>
		/// Local score table, in two columns once speed mode is unlocked. It ends with BACK and a
		/// services item (1), which is faded while game services are inactive.
		/// </summary>
		public void DrawHighScoreMenu()
		{
			if ( this.game.paused )
			{
				this.game.ui_bg = true;
			}
			Vector2 pos = this.position;
			pos.x = this.AppearRev() * 600f;
			pos.y = -307.5f;
			this.DrawTitleMedium( pos, string.Empty, "HIGH SCORES", 0.8f );
			if ( this.game.speed_unlocked )
			{
				// With speed mode unlocked, two column headers sit 200 to either side; otherwise a
				// single centered header is shown.
				this.DrawStringLarge( "NORMAL MODE", pos - Vector2.right * 200f, 0.4f, StringOffset.CENTER, this.game.C_hi2, 1f );
				this.DrawStringLarge( "SPEED MODE", pos + Vector2.right * 200f, 0.4f, StringOffset.CENTER, this.game.C_hi2, 1f );
			}
			else
			{
				this.DrawStringLarge( "LOCAL SCOREBOARD", pos, 0.4f, StringOffset.CENTER, this.game.C_hi2, 1f );
			}
			// Only the first normal-mode score decides between the empty message and the table.
			if ( this.game.scores_nrml[ 0 ] <= 0 )
			{
				pos.y = 0f;
				pos.x = this.Appear() * UIElement.DOWNSCREEN;
				this.DrawTitleSmallBright( pos, "NO SCORES YET" );
			}
			else
			{
				pos.y += 47.5f;
				for ( int i = 0; i < RGame.MAX_SCORES; i++ )
				{
					// A row's backing appears when either mode has a score at that place,
					// alternating between 0.6 and 0.8 opacity by row parity.
					if ( this.game.scores_nrml[ i ] > 0 || this.game.scores_spd[ i ] > 0 )
					{
						this.game.DrawQuadUI( pos, UIElement.DOWNSCREEN, UIElement.SKINNY_THICK, this.game.C_bg, ( ( i % 2 != 1 ) ? 0.6f : 0.8f ) * this.alpha, (int)AtlasIndex0.GRADIENT_LR );
					}
					if ( this.game.speed_unlocked )
					{
						if ( this.game.scores_nrml[ i ] > 0 )
						{
							this.DrawStringLarge( RUtility.ConvertToScore( this.game.scores_nrml[ i ] ), pos - Vector2.right * 200f, 0.3f, StringOffset.CENTER, this.game.C_ui5, 1f );
						}
						if ( this.game.scores_spd[ i ] > 0 )
						{
							this.DrawStringLarge( RUtility.ConvertToScore( this.game.scores_spd[ i ] ), pos + Vector2.right * 200f, 0.3f, StringOffset.CENTER, this.game.C_ui5, 1f );
						}
					}
					else
					{
						if ( this.game.scores_nrml[ i ] > 0 )
						{
							this.DrawStringLarge( RUtility.ConvertToScore( this.game.scores_nrml[ i ] ), pos, 0.3f, StringOffset.CENTER, this.game.C_ui5, 1f );
						}
					}
					// Rows are 32.5 apart, starting 47.5 past the title.
					pos.y += 32.5f;
				}
			}
			pos.y = RGame.UI_BOTTOM - 80f;
			pos.x = -this.AppearRev() * UIElement.DOWNSCREEN;
			this.SelectAndDrawItem( "BACK", pos, RGame.BACK_INDEX, false, (int)AtlasIndex0.ICON_BACK1, 0.75f );
			pos.y -= 90f;
			pos.x = -this.AppearRev() * 500f;
			this.SelectAndDrawItem("GOOGLE PLAY", pos, 1, !this.game.GameServicesActive(), (int)AtlasIndex0.ICON_LEADERBOARDS2, 0.75f);
		}
		/// <summary>
		/// Shared across all instances: DrawOptionsMenu sets it before each mini item, and
		/// DrawMiniItem reads it to color the no-cost label.
		/// </summary>
		public static bool item_active = false;
		/// <summary>
		/// Draws the item highlighted when game.menu_selection equals selection. Hover only writes
		/// mouse_menu_selection and does not change the highlight directly.
		/// </summary>
		public void SelectAndDrawItem( string s, Vector2 pos, int selection, bool fade, int tex = -1, float tsz = 0.75f )
		{
			if ( !fade && !this.fade_die )
			{
				// Faded items and dying elements skip the hit test, so a fading menu cannot take
				// hover.
				this.TestMouseInRect( pos, 155f, 35f, selection );
			}
			bool highlight = this.game.menu_selection == selection;
			this.DrawSmallItem( s, pos, highlight, fade, tex, tsz );
		}
		/// <summary>
		/// Small item layout relative to pos: a 250-wide outline, an icon box at −125, a 190-long
		/// bar shifted +30, and left-aligned text starting at −85 (30 − 115).
		/// </summary>
		public void DrawSmallItem( string s, Vector2 pos, bool highlight, bool fade, int tex = -1, float tsz = 0.75f )
		{
			float wide = UIElement.SMALL_WIDE;
			Color color, color2;
			float boxd = 28f;
			if ( highlight )
			{
				color2 = Color.Lerp( this.game.C_hi4, this.game.C_hi5, UnityEngine.Random.Range( 0f, 1f ) );
				color2.a = this.alpha;
				this.game.DrawQuadBarHorizontal( pos, 35f, 35f, UIElement.SMALL_WIDE, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				this.game.DrawQuadUI( pos - Vector2.right * 125f, boxd, boxd, this.game.C_hi4, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				if ( tex > -1 )
				{
					this.game.DrawQuadUI( pos - Vector2.right * 125f, boxd, boxd, this.game.C_ui0, this.alpha, tex );
					// The colors icon gets three extra stripes 16.5 apart, tinted by the
					// low-frequency volume average: low_vol_avg 0.1 gives a factor of 0.4 when
					// highlighted and 0.5 otherwise.
					if ( tex == (int)AtlasIndex0.ICON_COLORS1 )
					{
						Vector2 a = pos-Vector2.right * 125f;
						a.x -= 16.5f;
						color = Color.Lerp( this.game.C_bg, this.game.C_hi2, Mathf.Clamp01( this.game.audio.low_vol_avg * 4f ) );
						for ( int i = 0; i < 3; i++ )
						{
							this.game.DrawQuadUI( a, 4f, 22f, color, this.alpha * 0.9f, (int)AtlasIndex0.BOX_SOLID1 );
							a.x += 16.5f;
						}
					}
				}
				pos.x += UIElement.SMALL_THICK;
				color = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 0.5f ) );
				color.a = this.alpha;
				this.game.DrawQuadBarHorizontal( pos, UIElement.SMALL_THICK, UIElement.SMALL_THICK, 190f, color, (int)AtlasIndex0.BOX_SOLID1 );
				color2 = this.game.C_ui0;
			}
			else
			{
				color2 = this.game.C_ui5;
				color2.a = this.alpha * ( ( !fade ) ? 1f : 0.5f );
				this.game.DrawQuadBarHorizontal( pos, 35f, 35f, wide, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				color2 = Color.Lerp( this.game.C_hi2, this.game.C_hi3, UnityEngine.Random.Range( 0f, 0.2f ) );
				if ( tex > -1 )
				{
					this.game.DrawQuadUI( pos - Vector2.right * 125f, boxd, boxd, color2, this.alpha * ( ( !fade ) ? 1f : 0.5f ), tex );
					if ( tex == (int)AtlasIndex0.ICON_COLORS1 )
					{
						Vector2 a = pos-Vector2.right * 125f;
						a.x -= 16.5f;
						color = Color.Lerp( this.game.C_hi1, this.game.C_hi5, Mathf.Clamp01( this.game.audio.low_vol_avg * 5f ) );
						for ( int i = 0; i < 3; i++ )
						{
							this.game.DrawQuadUI( a, 4f, 22f, color, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
							a.x += 16.5f;
						}
					}
				}
				pos.x += UIElement.SMALL_THICK;
				color = this.game.C_ui1;
				color.a = this.alpha * ( ( !fade ) ? 1f : 0.3f );
				this.game.DrawQuadBarHorizontal( pos, UIElement.SMALL_THICK, UIElement.SMALL_THICK, 190f, color, (int)AtlasIndex0.BOX_SOLID1 );
			}
			pos.x -= 115f;
			this.DrawStringSmall( s, pos, tsz, StringOffset.LEFT, color2, ( !fade ) ? 1f : 0.5f );
		}
		/// <summary>
		/// Square hit box with a half-extent of 35 around the icon.
		/// </summary>
		public void SelectAndDrawIconItem( Vector2 pos, int selection, bool fade, int tex = -1, bool right_aligned = false )
		{
			if ( !fade && !this.fade_die )
			{
				this.TestMouseInRect( pos, 35f, 35f, selection );
			}
			bool highlight = this.game.menu_selection == selection;
			this.DrawIconItem( pos, highlight, fade, tex, right_aligned );
		}
		/// <summary>
		/// Icon in a 28 box at pos, with a 60-wide frame offset 30 to the right when right_aligned
		/// and 30 to the left otherwise.
		/// </summary>
		public void DrawIconItem( Vector2 pos, bool highlight, bool fade, int tex = -1, bool right_aligned = false )
		{
			float wide = 60f;
			float boxd = 28f;
			float x = (right_aligned)?wide * 0.5f : -wide * 0.5f;
			Color color2;
			if ( highlight )
			{
				color2 = Color.Lerp( this.game.C_hi4, this.game.C_hi5, UnityEngine.Random.Range( 0f, 1f ) );
				color2.a = this.alpha;
				this.DrawWideBox( pos + Vector2.right * x, wide * 0.5f, 37f, this.game.C_ui1, 0.9f * this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.game.DrawQuadBarHorizontal( pos + Vector2.right * x, 35f, 35f, wide, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				this.game.DrawQuadUI( pos, boxd, boxd, this.game.C_hi4, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				if ( tex > -1 )
				{
					this.game.DrawQuadUI( pos, boxd, boxd, this.game.C_ui0, this.alpha, tex );
				}
			}
			else
			{
				color2 = this.game.C_ui5;
				color2.a = this.alpha * ( ( !fade ) ? 1f : 0.5f );
				this.DrawWideBox( pos + Vector2.right * x, wide * 0.5f, 37f, this.game.C_ui0, ( (!fade)?0.9f : 0.5f) * this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.game.DrawQuadBarHorizontal( pos + Vector2.right * x, 35f, 35f, wide, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				color2 = Color.Lerp( this.game.C_hi2, this.game.C_hi3, UnityEngine.Random.Range( 0f, 0.2f ) );
				if ( tex > -1 )
				{
					this.game.DrawQuadUI( pos, boxd, boxd, color2, this.alpha * ( ( !fade ) ? 1f : 0.5f ), tex );
				}
			}
		}
		/// <summary>
		/// The hit area has half-extents of 272.5 by 20 and covers the full SKINNY_WIDE bar.
		/// </summary>
		public void SelectAndDrawSkinnyItem( string s, string s2, string s3, Vector2 pos, int selection, bool fade, bool active2 )
		{
			if ( !fade && !this.fade_die )
			{
				this.TestMouseInRect( pos, 272.5f, UIElement.SMALL_STRING, selection );
			}
			bool highlight = this.game.menu_selection == selection;
			this.DrawSkinnyItem( s, s2, s3, pos, highlight, fade, active2 );
		}
		/// <summary>
		/// Toggle row with the label at the left edge (pos.x − 257.5) and two choices at +39.375
		/// (s2) and +193.125 (s3) from pos.x. The active choice gets an outline in the main text
		/// color; the other gets a dark fill and muted text.
		/// </summary>
		public void DrawSkinnyItem( string s, string s2, string s3, Vector2 pos, bool highlight, bool fade, bool active2 )
		{
			float wide = UIElement.SKINNY_WIDE;
			Color color, color2;
			if ( highlight )
			{
				color2 = Color.Lerp( this.game.C_hi4, this.game.C_hi5, UnityEngine.Random.Range( 0f, 1f ) );
				color2.a = this.alpha;
				this.game.DrawQuadBarHorizontal( pos, 17f, 17f, UIElement.SKINNY_WIDE, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				color = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 0.5f ) );
				color.a = this.alpha;
				color2 = this.game.C_ui0;
			}
			else
			{
				color2 = this.game.C_ui5;
				color2.a = this.alpha * ( ( !fade ) ? 1f : 0.5f );
				this.game.DrawQuadBarHorizontal( pos, 17f, 17f, wide, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				color = this.game.C_ui1;
				color.a = this.alpha * ( ( !fade ) ? 1f : 0.3f );
			}
			this.game.DrawQuadBarHorizontal( pos, 13f, 13f, wide, color, (int)AtlasIndex0.BOX_SOLID1 );
			pos.x -= wide * 0.5f;
			this.DrawStringSmall( s, pos, 0.5f, StringOffset.LEFT, color2, ( !fade ) ? 1f : 0.5f );
			pos.x += wide * 0.75f;
			wide *= 0.125f;
			if ( active2 )
			{
				this.game.DrawQuadBarHorizontal( pos + Vector2.right * wide, 12f, 12f, wide * 2f, color2, (int)AtlasIndex0.BOX_OUTLINE2 );
				this.DrawStringSmall( s3, pos + Vector2.right * wide, 0.45f, StringOffset.CENTER, color2, ( !fade ) ? 1f : 0.5f );
				color = this.game.C_ui0;
				color.a = this.alpha * ( ( !fade ) ? 0.8f : 0.3f );
				this.game.DrawQuadBarHorizontal( pos - Vector2.right * ( wide + 25f ), 12f, 12f, wide * 2f, color, (int)AtlasIndex0.BOX_SOLID1 );
				this.DrawStringSmall( s2, pos - Vector2.right * ( wide + 25f ), 0.45f, StringOffset.CENTER, ( !highlight ) ? this.game.C_ui1 : this.game.C_ui4, ( !fade ) ? 1f : 0.5f );
			}
			else
			{
				this.game.DrawQuadBarHorizontal( pos - Vector2.right * ( wide + 25f ), 12f, 12f, wide * 2f, color2, (int)AtlasIndex0.BOX_OUTLINE2 );
				this.DrawStringSmall( s2, pos - Vector2.right * ( wide + 25f ), 0.45f, StringOffset.CENTER, color2, ( !fade ) ? 1f : 0.5f );
				color = this.game.C_ui0;
				color.a = this.alpha * ( ( !fade ) ? 0.8f : 0.3f );
				this.game.DrawQuadBarHorizontal( pos + Vector2.right * wide, 12f, 12f, wide * 2f, color, (int)AtlasIndex0.BOX_SOLID1 );
				this.DrawStringSmall( s3, pos + Vector2.right * wide, 0.45f, StringOffset.CENTER, ( !highlight ) ? this.game.C_ui1 : this.game.C_ui4, ( !fade ) ? 1f : 0.5f );
			}
		}
		/// <summary>
		/// The hit area has half-extents of 45 by 35.
		/// </summary>
		public void SelectAndDrawMiniItem( string s, Vector2 pos, int selection, bool fade, int cost, string no_cost )
		{
			if ( !fade && !this.fade_die )
			{
				this.TestMouseInRect( pos, UIElement.LARGE_THICK, 35f, selection );
			}
			bool highlight = this.game.menu_selection == selection;
			this.DrawMiniItem( s, pos, highlight, fade, cost, no_cost );
		}
		public void DrawMiniItem( string s, Vector2 pos, bool highlight, bool fade, int cost, string no_cost )
		{
			Color color, color2;
			if ( highlight )
			{
				color2 = Color.Lerp( this.game.C_hi4, this.game.C_hi5, UnityEngine.Random.Range( 0f, 1f ) );
				color2.a = this.alpha;
				this.game.DrawQuadBarHorizontal( pos, 35f, 35f, MINI_WIDE, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				pos.y -= 15f;
				color = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 0.5f ) );
				color.a = this.alpha;
				this.game.DrawQuadBarHorizontal( pos, 15f, 15f, MINI_WIDE+30f, color, (int)AtlasIndex0.BOX_SOLID1 );
				color2 = this.game.C_ui0;
			}
			else
			{
				color2 = this.game.C_ui5;
				color2.a = this.alpha * ( ( !fade ) ? 1f : 0.5f );
				this.game.DrawQuadBarHorizontal( pos, 35f, 35f, MINI_WIDE, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				pos.y -= 15f;
				color = this.game.C_ui1;
				color.a = this.alpha * ( ( !fade ) ? 1f : 0.3f );
				this.game.DrawQuadBarHorizontal( pos, 15f, 15f, MINI_WIDE + 30f, color, (int)AtlasIndex0.BOX_SOLID1 );
			}
			this.DrawStringSmall( s, pos, 0.5f, StringOffset.CENTER, color2, ( !fade ) ? 1f : 0.5f );
			pos.y += 30f;
			if ( highlight )
			{
				this.game.DrawQuadBarHorizontal( pos, 15f, 15f, MINI_WIDE + 30f, color, (int)AtlasIndex0.BOX_OUTLINE2 );
			}
			// When the item is active, a positive cost shows as a "-" gem count offset 30 to the
			// right; when faded, it shows as a plain number at half alpha. A cost of 0 shows
			// no_cost instead.
			if ( cost > 0 )
			{
				if ( !fade )
				{
					pos.x += 30f;
					this.DrawGems( pos, cost, 0.75f, 2 );
				}
				else
				{
					this.DrawStringSmall( RUtility.ConvertToScore( cost ), pos, 0.375f, StringOffset.CENTER, this.game.C_ui1, 0.5f );
				}
			}
			else
			{
				// The no_cost text uses C_hi3 while item_active is set.
				color = (UIElement.item_active) ? this.game.C_hi3 : this.game.C_ui3;
				this.DrawStringSmall( no_cost, pos, 0.5f, StringOffset.CENTER, color, ( !fade ) ? 1f : 0.5f );
			}
		}
		/// <summary>
		/// The hit area has half-extents of 270 by 50.
		/// </summary>
		public void SelectAndDrawLargeItem( string s, Vector2 pos, int selection, bool fade, int tex = -1 )
		{
			if ( !fade && !this.fade_die )
			{
				this.TestMouseInRect( pos, 270f, 50f, selection );
			}
			bool highlight = this.game.menu_selection == selection;
			this.DrawLargeItem( s, pos, highlight, fade, tex );
		}
		/// <summary>
		/// Large item: an 800-wide translucent backing, rules 51 to either side, an icon at −225, a
		/// 360-long bar shifted +45, and text at scale 1.2 starting 165 left of pos.
		/// </summary>
		public void DrawLargeItem( string s, Vector2 pos, bool highlight, bool fade, int tex = -1 )
		{
			float bar_len = 360f;
			float wide = UIElement.LARGE_WIDE;
			float boxd = 43f;
			float rule_offset = 51f;
			Color color = this.game.C_ui1;
			color.a = 0.5f * this.alpha;
			this.game.DrawQuadBarHorizontal( pos, 63f, 63f, 800f, color, (int)AtlasIndex0.BOX_SOLID1 );
			Color color2;
			if ( highlight )
			{
				color2 = Color.Lerp( this.game.C_hi4, this.game.C_hi5, UnityEngine.Random.Range( 0f, 1f ) );
				color2.a = this.alpha;
				this.game.DrawQuadBarHorizontal( pos, 49f, 49f, UIElement.LARGE_WIDE, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				this.game.DrawQuadUI( pos - Vector2.up * rule_offset, 800f, 1.3f, color2, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.game.DrawQuadUI( pos + Vector2.up * rule_offset, 800f, 1.3f, color2, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.game.DrawQuadUI( pos - Vector2.right * 225f, boxd, boxd, this.game.C_hi4, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				if ( tex > -1 )
				{
					this.game.DrawQuadUI( pos - Vector2.right * 225f, boxd, boxd, this.game.C_ui0, this.alpha, tex );
				}
				pos.x += UIElement.LARGE_THICK;
				color = Color.Lerp( this.game.C_hi3, this.game.C_hi4, UnityEngine.Random.Range( 0f, 0.5f ) );
				color.a = this.alpha;
				this.game.DrawQuadBarHorizontal( pos, UIElement.LARGE_THICK, UIElement.LARGE_THICK, bar_len, color, (int)AtlasIndex0.BOX_SOLID1 );
				color2 = this.game.C_ui0;
			}
			else
			{
				color2 = this.game.C_ui5;
				color2.a = this.alpha * ( ( !fade ) ? 1f : 0.5f );
				this.game.DrawQuadBarHorizontal( pos, 50f, 50f, wide, color2, (int)AtlasIndex0.BOX_OUTLINE1 );
				this.game.DrawQuadUI( pos - Vector2.up * rule_offset, 800f, 1.3f, color2, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				this.game.DrawQuadUI( pos + Vector2.up * rule_offset, 800f, 1.3f, color2, this.alpha, (int)AtlasIndex0.BOX_SOLID1 );
				color2 = Color.Lerp( this.game.C_hi2, this.game.C_hi3, UnityEngine.Random.Range( 0f, 0.2f ) );
				if ( tex > -1 )
				{
					this.game.DrawQuadUI( pos - Vector2.right * 225f, boxd, boxd, color2, this.alpha * ( ( !fade ) ? 1f : 0.5f ), tex );
				}
				pos.x += UIElement.LARGE_THICK;
				color = this.game.C_ui1;
				color.a = this.alpha * ( ( !fade ) ? 1f : 0.3f );
				this.game.DrawQuadBarHorizontal( pos, UIElement.LARGE_THICK, UIElement.LARGE_THICK, bar_len, color, (int)AtlasIndex0.BOX_SOLID1 );
			}
			pos.x -= 210f;
			this.DrawStringSmall( s, pos, 1.2f, StringOffset.LEFT, color2, ( !fade ) ? 1f : 0.5f );
		}
		/// <summary>
		/// Grows the half-extents by UI_TOUCH_BUFFER and tests the mouse position; with a buffer B,
		/// a small item covers pos.x ± (155 + B). Each hit overwrites mouse_menu_selection, so the
		/// last matching item drawn wins. Nothing happens while ignore_input or
		/// game.mouse_highlighting is set.
		/// </summary>
		public void TestMouseInRect( Vector2 pos, float x, float y, int selection )
		{
			if ( this.ignore_input || this.game.mouse_highlighting )
			{
				return;
			}
			x += RGame.UI_TOUCH_BUFFER;
			y += RGame.UI_TOUCH_BUFFER;
			// Rect takes the lower corner and the full size, so it spans pos ± the grown
			// half-extents.
			if ( new Rect( pos.x - x, pos.y - y, x * 2f, y * 2f ).Contains( this.game.mouse_position ) )
			{
				this.game.mouse_menu_selection = selection;
			}
		}
		/// <summary>
		/// Caption in a skinny outline SMALL_WIDE long, using the same color for outline and text.
		/// </summary>
		public void DrawBasicText()
		{
			this.DrawOutlineBackdrop( this.position, UIElement.SKINNY_THICK, UIElement.SMALL_WIDE, this.game.C_ui1, 1 );
			this.DrawStringSmall( this.display_string, this.position, 0.5f, StringOffset.CENTER, this.game.C_ui1, 1f );
		}
		/// <summary>
		/// Large text with a shadow drawn first at +2, +2 so that the main text covers it. The
		/// shadow alpha is alpha_mod × alpha², and the text moves 6 × scale on y.
		/// </summary>
		public void DrawStringLargeShadow( string s, Vector2 pos, float scale, StringOffset so, Color c1, Color c2, float alpha_mod )
		{
			c1.a = alpha_mod * this.alpha;
			c2.a = alpha_mod * this.alpha * this.alpha;
			pos.y += 6f * scale;
			switch ( so )
			{
				case StringOffset.CENTER:
				{
					this.game.DrawStringAlignCenter( s, pos + Vector2.one * 2f, UIElement.LARGE_STRING * scale, c2 );
					this.game.DrawStringAlignCenter( s, pos, UIElement.LARGE_STRING * scale, c1 );
					break;
				}
				case StringOffset.RIGHT:
				{
					this.game.DrawStringAlignRight( s, pos + Vector2.one * 2f, UIElement.LARGE_STRING * scale, c2 );
					this.game.DrawStringAlignRight( s, pos, UIElement.LARGE_STRING * scale, c1 );
					break;
				}
				case StringOffset.LEFT:
				{
					this.game.DrawStringAlignLeft( s, pos + Vector2.one * 2f, UIElement.LARGE_STRING * scale, c2 );
					this.game.DrawStringAlignLeft( s, pos, UIElement.LARGE_STRING * scale, c1 );
					break;
				}
			}
		}
		/// <summary>
		/// Large text at 40 × scale; a StringOffset value other than the three handled cases draws
		/// nothing.
		/// </summary>
		public void DrawStringLarge( string s, Vector2 pos, float scale, StringOffset so, Color c1, float alpha_mod )
		{
			c1.a = alpha_mod * this.alpha;
			pos.y += 6f * scale;
			switch ( so )
			{
				case StringOffset.CENTER:
				{
					this.game.DrawStringAlignCenter( s, pos, UIElement.LARGE_STRING * scale, c1 );
					break;
				}
				case StringOffset.RIGHT:
				{
					this.game.DrawStringAlignRight( s, pos, UIElement.LARGE_STRING * scale, c1 );
					break;
				}
				case StringOffset.LEFT:
				{
					this.game.DrawStringAlignLeft( s, pos, UIElement.LARGE_STRING * scale, c1 );
					break;
				}
			}
		}
		/// <summary>
		/// Like the large shadow variant, but at 20 × scale with a y shift of 3 × scale and the
		/// shadow alpha further multiplied by 0.2.
		/// </summary>
		public void DrawStringSmallShadow( string s, Vector2 pos, float scale, StringOffset so, Color c1, Color c2, float alpha_mod )
		{
			c1.a = alpha_mod * this.alpha;
			c2.a = alpha_mod * this.alpha * this.alpha * UIElement.SHADOW_ALPHA;
			pos.y += UIElement.STRING_OFFSETY * scale;
			switch ( so )
			{
				case StringOffset.CENTER:
				{
					this.game.DrawStringAlignCenter( s, pos + Vector2.one * 2f, UIElement.SMALL_STRING * scale, c2 );
					this.game.DrawStringAlignCenter( s, pos, UIElement.SMALL_STRING * scale, c1 );
					break;
				}
				case StringOffset.RIGHT:
				{
					this.game.DrawStringAlignRight( s, pos + Vector2.one * 2f, UIElement.SMALL_STRING * scale, c2 );
					this.game.DrawStringAlignRight( s, pos, UIElement.SMALL_STRING * scale, c1 );
					break;
				}
				case StringOffset.LEFT:
				{
					this.game.DrawStringAlignLeft( s, pos + Vector2.one * 2f, UIElement.SMALL_STRING * scale, c2 );
					this.game.DrawStringAlignLeft( s, pos, UIElement.SMALL_STRING * scale, c1 );
					break;
				}
			}
		}
		/// <summary>
		/// All small strings go through here: size 20 × scale and a −2.5, +3 nudge per unit of
		/// scale, so scale 0.5 gives size 10. The color's alpha becomes alpha_mod × alpha.
		/// </summary>
		public void DrawStringSmall( string s, Vector2 pos, float scale, StringOffset so, Color c1, float alpha_mod )
		{
			c1.a = alpha_mod * this.alpha;
			pos.x += UIElement.STRING_OFFSETX * scale;
			pos.y += UIElement.STRING_OFFSETY * scale;
			switch ( so )
			{
				case StringOffset.CENTER:
				{
					this.game.DrawStringAlignCenter( s, pos, UIElement.SMALL_STRING * scale, c1 );
					break;
				}
				case StringOffset.RIGHT:
				{
					this.game.DrawStringAlignRight( s, pos, UIElement.SMALL_STRING * scale, c1 );
					break;
				}
				case StringOffset.LEFT:
				{
					this.game.DrawStringAlignLeft( s, pos, UIElement.SMALL_STRING * scale, c1 );
					break;
				}
			}
		}
	}
}
