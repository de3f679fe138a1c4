/*
 * Draws the playfield as a stream of quads: the grid frame and cells, the blocks on it, and three
 * particle layers. DrawGrid, DrawBlocks, DrawBlocksAdd and the DrawParticles wrappers read shared
 * game state (grid, audio volumes, grid_vol, flash values). Several fields are eased on every
 * call, by x*0.9 or x*0.9+0.1, so they step once per call rather than per second. Many methods
 * record quadIndex before drawing and afterwards pass that index with a fade value to
 * PreviousQuadsAlpha.
 */
using UnityEngine;

namespace Ralvelia {

public partial class RGame {

public void DrawGrid(float fade) {
	UpdateGridVol ();
	UpdateRowFlash ();

	float sz = GRID_SZ;

	Vector2 vtop;
	Color cfx;


	// Side gradients sit 5.5 cells out in speed mode and 5.05 otherwise. Row r is centred at
	// y=(7.5-r)*sz, so each row is sz lower than the one before and r=0 sits at 7.5*sz.
	float flash_offset = GRID_SZ*(speed_mode ? 5.5f : 5.05f);
	for (int r=0; r<ROWS; r++) {

		vtop.y = (7.5f - r)*sz;
		vtop.x = flash_offset;
		// Each quad takes a new random factor of 0.7–0.9 on every call, so a lit row flickers. The
		// quad at +offset uses GRADIENT_LEFT and the mirrored one uses GRADIENT_RIGHT.
		DrawQuadUI (vtop, sz, sz*0.45f, C_ui1, row_flash[r]*Random.Range(0.7f,0.9f), (int)AtlasIndex0.GRADIENT_LEFT);
		vtop.x = -flash_offset;
		DrawQuadUI (vtop, sz, sz*0.45f, C_ui1, row_flash[r]*Random.Range(0.7f,0.9f), (int)AtlasIndex0.GRADIENT_RIGHT);
	
	}




	// spd_fade eases toward 1 only while all three conditions hold. Starting from 0 it reads 0.1,
	// then 0.19, then 0.271, which is 1-0.9^n after n calls. Otherwise it decays by 10% per call.
	if (speed_mode && gameplay_state < GameplayState.GAMEOVER_INIT && game_state == GameState.GS_GAMEPLAY) {
		
		spd_fade = spd_fade*0.9f + 0.1f;

	} else {

		spd_fade = spd_fade*0.9f;


		if (!speed_mode) {

			// The combo frame lives in the else branch, so it is never drawn while speed mode is
			// easing in during gameplay.
			if (combo_flash > 0) {
				// Outline combo mode
				cfx = Color.Lerp (C_ui2, C_ui4, Random.value);
				// t is combo_flash²*0.25, so combo_flash 1 pulls 25% toward C_hi5 and 2 pulls all
				// the way. Color.Lerp clamps t at 1.
				cfx = Color.Lerp (cfx, C_hi5, combo_flash*combo_flash*0.25f);
				cfx.a = fade*combo_flash;
				// The frame is the same 7*sz by 15*sz as the standard outline, but its first two
				// size arguments are 0.66 instead of 0.6.
				DrawFrameEmptyCenter(Vector2.zero, sz*0.66f, sz*0.66f, 7*sz, 15*sz, cfx, (int)AtlasIndex0.BOX_OUTLINE1);
			}

		}


	}

	if (game_state == GameState.GS_GAMEPLAY) {
		outline_fade = outline_fade*0.9f + 0.1f;
	} else {
		outline_fade = outline_fade*0.9f;
	}

	// Outline standard
	cfx = Color.Lerp (C_ui0, C_ui2, outline_fade);
	// The colour goes from C_ui0 to C_ui2 as outline_fade rises, then is pulled toward C_hi2 by
	// bg_flash.
	cfx = Color.Lerp (cfx, C_hi2, bg_flash);
	cfx.a = fade;
	DrawFrameEmptyCenter(Vector2.zero, sz*0.6f, sz*0.6f, 7*sz, 15*sz, cfx, (int)AtlasIndex0.BOX_OUTLINE1);



	if (spd_fade > 0) {
		// The start index covers only the two side bars, so spd_fade is applied to them alone at
		// the end of this block.
		int qc = quadIndex;

		
		var bc = move_timer / 10f;
		bc = Mathf.Clamp01 (bc);
		// prev_td follows rises in bc slowly and falls at once. From prev_td 0.2, bc 0.8 gives
		// 0.26; bc 0.1 sets it straight to 0.1.
		if (bc > prev_td) {
			prev_td = prev_td*0.9f + bc*0.1f;
		} else {
			prev_td = bc;
		}

		Color cb, cp, cdf;
		float max_sz = 1020f;
		Vector2 sz2;
		sz2.x = 8f;
		// Both values come from a 1036 span: sz2.y is 518*prev_td and fill_offset is
		// 518*(1-prev_td). Their sum is always 518; prev_td 0.5 gives 259 for each.
		sz2.y = (max_sz+16f)*prev_td*0.5f;

		float fill_offset = (max_sz+16f)*(1f-prev_td)*0.5f;


	
		vtop.x = 282.75f;
		vtop.y = 0f;

		// Once bc reaches 0.4, t is 0 or less, so cb stays pure C_ui2. At bc 0 it is C_hi3. cp
		// saturates at C_ui4 from bc 2/3 up.
		cb = Color.Lerp (C_ui2, C_hi3, 1f-bc*2.5f);
		cp = Color.Lerp (C_ui4, C_hi5, 1f-bc*1.5f);
		cdf = Color.Lerp (C_ui3, C_ui4, Random.value*bc);
		// Alpha runs from 1 at move_timer 0 down to 0 at 5. The glow is drawn only below 5, so it
		// is never fully transparent when it is drawn.
		cdf.a = 1f - move_timer / 5f;






		if (move_timer < 5) {
			DrawQuadBarVertical (vtop, 25f, 25f, max_sz, cdf, (int)AtlasIndex0.BOX_GLOW1);
		}
		DrawQuadBarVertical (vtop, 15f, 15f, max_sz, cb, (int)AtlasIndex0.BOX_OUTLINE3);
		DrawQuadPartialY (vtop + Vector2.up*fill_offset, sz2, cp, 0.1f, (int)AtlasIndex0.BOX_SOLID1, false);

		// The left bar mirrors the right one at the same distance from the centre.
		vtop.x = -282.75f;
		if (move_timer < 5) {
			DrawQuadBarVertical (vtop, 25f, 25f, max_sz, cdf, (int)AtlasIndex0.BOX_GLOW1);
		}
		DrawQuadBarVertical (vtop, 15f, 15f, max_sz, cb, (int)AtlasIndex0.BOX_OUTLINE3);
		DrawQuadPartialY (vtop + Vector2.up*fill_offset, sz2, cp, 0.1f, (int)AtlasIndex0.BOX_SOLID1, false);

		
		PreviousQuadsAlpha (qc, spd_fade);
	}


	





	cfx = C_ui1;

	for (int i=0; i<COLS; i++) {
	for (int j=0; j<ROWS; j++) {
		// grid_vol is one flat array holding ROWS entries per column, so cell (i,j) is at
		// i*ROWS+j.
		vtop.x = (i-3.5f)*sz;
		vtop.y = (7.5f-j)*sz;




		// Draw the little dots like glitch

		DrawQuadUI (vtop, sz*0.45f, sz*0.45f, cfx, fade*0.5f, (int)AtlasIndex0.BOX_OUTLINE1);

		if (grid_vol[i*ROWS + j] > 0.005f) {
			// Volumes above 1 are capped at 1. The solid fill is skipped at 0.005 or below.
			DrawQuadUI (vtop, sz*0.35f, sz*0.35f, C_ui0, fade*((grid_vol[i*ROWS + j]>1 ? 1f : grid_vol[i*ROWS + j]))*Random.Range(0.6f,0.7f), (int)AtlasIndex0.BOX_SOLID1);
		}
	}
	}


	// Buster beam
	vtop.x = 0f;
	// The beam runs along the row-0 line at y=-7.5*sz. The danger bars below reuse that y.
	vtop.y = -7.5f*sz;
	
	Color cbb = C_ui2;
	cbb.a = fade*Random.Range (0.25f, 0.3f);
	DrawQuadBarHorizontal (vtop, sz*0.5f, sz*0.5f, 7f*sz, cbb, (int)AtlasIndex0.BOX_SOLID1);

	// Danger
	if (danger_fade > 0) {
		// Multiplying a Color scales alpha as well, so alpha is set again on the next line.
		cbb = C_danger1*0.7f;
		cbb.a = danger_fade*Random.Range (0.35f,0.4f);

		DrawQuadBarHorizontal (vtop, sz*0.5f, sz, 7f*sz, cbb, (int)AtlasIndex0.GRADIENT_UD);
		// The second gradient is centred four cells above the first.
		vtop.y += GRID_SZ*4f;
		DrawQuadBarHorizontal (vtop, sz*0.5f, sz*4.5f, 7f*sz, cbb, (int)AtlasIndex0.GRADIENT_UP);
	}

}
























// Draw all the blocks and their related gfx	
public void DrawBlocks() {
	// Outside speed mode pause_speed_fade always rises. In speed mode it falls whenever the game
	// is paused or not in gameplay.
	if (speed_mode) {
		if (!paused && game_state == GameState.GS_GAMEPLAY) {
			pause_speed_fade = pause_speed_fade*0.9f + 0.1f;
		} else {
			pause_speed_fade = pause_speed_fade*0.9f;
		}

	} else {
		pause_speed_fade = pause_speed_fade*0.9f + 0.1f;
	}
	int backfill = -1;
	// Starting from 0, the fade first exceeds 0.999 on the 66th rising call, because 0.9^66 is
	// about 0.00095. Until then every quad drawn below is passed back through PreviousQuadsAlpha.
	if (pause_speed_fade < 0.999f) {
		backfill = quadIndex;
	}

	// 1st Pass: Draw block highlights
	for (int i=0; i<COLS; i++) {
	// Highlights go first, so their quads come before the block bodies drawn by the second pass.
	for (int j=0; j<ROWS; j++) {
		if (grid.blocks[i,j].alive && grid.blocks[i,j].highlight) {
			DrawSoloBlockHighlight(grid.blocks[i,j]);
		}
	}
	}
	
	// 2st Pass: Draw color block outlines
	for (int i=0; i<COLS; i++) {
	for (int j=0; j<ROWS; j++) {
		if (grid.blocks[i,j].alive) {
			DrawSoloBlock(grid.blocks[i,j]);
		}
	}
	}





	if (tutorial_state < TutorialState.DONE) {
		// tutorial_cycle sets both the pulse phase and how far the arrows slide. It grows by 0.08
		// per call and wraps at DEGREES_360, so the arrows jump back each cycle.
		tutorial_cycle = (tutorial_cycle + 0.08f) % DEGREES_360;

		Vector2 vtop;
		float create_fade = 0f;

		for (int i=0; i<COLS; i++) {
		for (int j=0; j<ROWS; j++) {
			if (grid.blocks[i,j].alive) {
				if (grid.blocks[i,j].can_move) {

					Block b = grid.blocks[i,j];
					if (b.shape_type == ShapeType._1x1 && tutorial_state < TutorialState.DONE) {
						// The break leaves only the inner j loop, so the rest of this column is
						// not checked. The outer loop goes on to the next column.
						break;
					}
					// The arrow fade is capped by the highest create_fade of the movable blocks, so
					// arrows cannot appear before one of them has faded in.
					create_fade = Mathf.Max (create_fade, b.create_fade);

					// At fall_amt 1 the block is drawn at its own row. At 0 it is one GRID_SZ
					// lower in y, which is where row+1 sits.
					var doffset = b.dropping ? ((grid.fall_amt-1f)*GRID_SZ) : 0;
					// Cell centre: column 0 maps to -3.5*GRID_SZ and row 0 to +7.5*GRID_SZ,
					// centring an 8-column grid with row 0 at the bottom.
					vtop.x = (b.col-3.5f)*GRID_SZ;
					vtop.y = (7.5f - b.row)*GRID_SZ + doffset;
					
					// cyba ranges from 0.1 to 1.1. It uses last call's tutorial_arrow_fade,
					// because the fade is updated only after the loop.
					float cyba = 0.6f + 0.5f*Mathf.Sin (tutorial_cycle+DEGREES_90);
					Color cyb;
					if (b.color == BlockColor.RED) {
						cyb = Color.Lerp (C_alt5, C_alt7, Random.value);
					} else {
						cyb = Color.Lerp (C_ui5, C_ui7, Random.value);
					}
					cyb.a = cyba*tutorial_arrow_fade;
					DrawBlockOutlineCustom(vtop, -0.6f, -0.3f, b.shape_type, cyb, (int)AtlasIndex0.BOX_SOLID2);

					//// Arrows
					// Left+right
					if (tutorial_state < TutorialState.DONE) {
						Color aarrow;
						if (b.color == BlockColor.RED) {
							 aarrow = C_alt3;
						} else {
							aarrow = C_ui3;
						}

						// Shapes other than 2x1 get their arrows half a cell higher.
						if (b.shape_type != ShapeType._2x1) {
							vtop.y -= GRID_SZ*0.5f;
						}
						vtop.x -= GRID_SZ;

		
						// cybh ranges from 0 to 1.2. The outer arrow uses cybh² (0 to 1.44), so it
						// swells and vanishes more sharply than the inner one.
						float cybh = 0.6f + 0.6f*Mathf.Sin (tutorial_cycle+DEGREES_270);

						DrawQuadUIRotatedInner(vtop - Vector2.right*(tutorial_cycle*10f+1f), 24, 30, DEGREES_180, cyb, tutorial_arrow_fade*cybh*cybh, (int)AtlasIndex0.ICON_PLAY1, 0.9f);
						DrawQuadUIRotatedInner(vtop - Vector2.right*(tutorial_cycle*10f), 20, 25, DEGREES_180, aarrow, tutorial_arrow_fade*cybh, (int)AtlasIndex0.ICON_PLAY1, 0.9f);
						// The left arrows are one cell left of the anchor. This step puts the
						// right arrows 195 units to the right of that.
						vtop.x += 195f;
						DrawQuadUIRotatedInner(vtop + Vector2.right*(tutorial_cycle*10f+1f), 24, 30, 0, cyb, tutorial_arrow_fade*cybh*cybh, (int)AtlasIndex0.ICON_PLAY1, 0.9f);
						DrawQuadUIRotatedInner(vtop + Vector2.right*(tutorial_cycle*10f), 20, 25, 0, aarrow, tutorial_arrow_fade*cybh, (int)AtlasIndex0.ICON_PLAY1, 0.9f);
					}
				}
			}
		}
		}

		if (grid.state != GridState.READY) {
			tutorial_arrow_fade = Mathf.Max(0, tutorial_arrow_fade - 0.1f);
		} else {
			// The fade climbs 0.1 per call but never passes the largest create_fade seen in the
			// loop. For example, 0.3 with a cap of 0.35 becomes 0.35. With no movable block the
			// cap is 0, so the fade stays at 0.
			tutorial_arrow_fade = Mathf.Min (tutorial_arrow_fade + 0.1f, create_fade);
		}

	}


	if (backfill > -1) {
		PreviousQuadsAlpha (backfill, pause_speed_fade);
	}
	
	
}







// Draws the additive parts of blocks and their related gfx	
public void DrawBlocksAdd() {

	// 3rd Pass: Draw the block stuff

	for (int i=0; i<COLS; i++) {
	for (int j=0; j<ROWS; j++) {
		if (grid.blocks[i,j].alive) {
			// The additive pass draws only alive cells and delegates each one to DrawSoloBlockAdd.
			DrawSoloBlockAdd(grid.blocks[i,j]);

		}
	}
	}
	

}







public void DrawSoloBlockHighlight(Block b) {
	
	Color cdb;
	Color cfa;
	switch (b.color) {
	case BlockColor.BLUE:
		cdb = C_ui1;
		cfa = C_ui5;
		break;
	case BlockColor.RED:
		cdb = C_alt1;
		cfa = C_alt5;
		break;
	default:
	case BlockColor.NONE:
		cdb = C_hi1;
		cfa = C_hi3;
		break;
	}

	var doffset = b.dropping ? ((grid.fall_amt-1f)*GRID_SZ) : 0;
	Vector2 vtop;
	vtop.x = (b.col-3.5f)*GRID_SZ;
	vtop.y = (7.5f - b.row)*GRID_SZ + doffset;

	if (b.type == BlockType.GRAY) {
		// Gray blocks scale the audio term by 0.2 instead of 0.55. With a volume sum of 0.5, a
		// gray block gets 0.3 and any other block gets 0.825.
		cdb.a = 0.2f + (audio.low_vol_avg+audio.high_vol_avg)*0.2f;
	} else {
		cdb.a = 0.55f + (audio.low_vol_avg+audio.high_vol_avg)*0.55f;
	}
	

	DrawBlockOutlineCustom(vtop, -1.2f, 0.2f, b.shape_type, cdb, (int)AtlasIndex0.GRADIENT_UP);
	
	float edge_alpha = 0.4f;
	switch (b.shape_type) {
	case ShapeType._1x1:
	case ShapeType._1x2:
	case ShapeType._1x3:
	

		// Single-column shapes get a beam centred on the anchor column, with 2-unit edge lines at
		// ±0.48 cell. The inner fill is re-centred at y=0.
		DrawQuadUI(vtop, GRID_SZ*0.48f, GRID_SZ*10f, cdb, 0.6f, (int)AtlasIndex0.GRADIENT_UD);
	
		DrawQuadUI(vtop + Vector2.right*(GRID_SZ*0.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);
		DrawQuadUI(vtop - Vector2.right*(GRID_SZ*0.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);
	

		vtop.y = 0;
		DrawQuadUIInner(vtop, GRID_SZ*0.46f, GRID_SZ*8f, cdb, 0.3f, (int)AtlasIndex0.BOX_SOLID0, 0.5f);
		break;
	case ShapeType._3x1:
	
		DrawQuadUI(vtop, GRID_SZ*1.48f, GRID_SZ*10f, cdb, 0.6f, (int)AtlasIndex0.GRADIENT_UD);
	
		DrawQuadUI(vtop + Vector2.right*(GRID_SZ*1.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);
		DrawQuadUI(vtop - Vector2.right*(GRID_SZ*1.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);

		vtop.y = 0;
		DrawQuadUIInner(vtop, GRID_SZ*1.46f, GRID_SZ*8f, cdb, 0.3f, (int)AtlasIndex0.BOX_SOLID0, 0.5f);
		break;
	case ShapeType._2x1:
	case ShapeType._2x2:
	case ShapeType._L2_BR:
	case ShapeType._L4_TR:
		
		// These shapes extend one column to the right of the anchor, so the beam shifts half a
		// cell right. Its edges sit at -0.48 and +1.48 cells.
		DrawQuadUI(vtop + Vector2.right*(GRID_SZ*0.5f), GRID_SZ*0.98f, GRID_SZ*10f, cdb, 0.6f, (int)AtlasIndex0.GRADIENT_UD);
	
		DrawQuadUI(vtop + Vector2.right*(GRID_SZ*1.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);
		DrawQuadUI(vtop - Vector2.right*(GRID_SZ*0.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);

		vtop.y = 0;
		DrawQuadUIInner(vtop + Vector2.right*(GRID_SZ*0.5f), GRID_SZ*0.96f, GRID_SZ*8f, cdb, 0.3f, (int)AtlasIndex0.BOX_SOLID0, 0.5f);
		break;
	case ShapeType._L1_BL:
	case ShapeType._L3_TL:
		// These shapes extend one column to the left, so everything is mirrored around the anchor.
		DrawQuadUI(vtop - Vector2.right*(GRID_SZ*0.5f), GRID_SZ*0.98f, GRID_SZ*10f, cdb, 0.6f, (int)AtlasIndex0.GRADIENT_UD);
	
		DrawQuadUI(vtop + Vector2.right*(GRID_SZ*0.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);
		DrawQuadUI(vtop - Vector2.right*(GRID_SZ*1.48f), 2f, 715f, cfa, edge_alpha, (int)AtlasIndex0.GRADIENT_UD);

		vtop.y = 0;
		DrawQuadUIInner(vtop - Vector2.right*(GRID_SZ*0.5f), GRID_SZ*0.96f, GRID_SZ*8f, cdb, 0.3f, (int)AtlasIndex0.BOX_SOLID0, 0.5f);
		break;
	}

}




public void DrawSoloBlockAdd(Block b) {
	// An unhighlighted NORMAL block with almost no landing glow or outline boost has nothing
	// additive to show, so it is skipped.
	if (!b.highlight) {
		if (b.type == BlockType.NORMAL && b.landing_glow < 0.01f && b.outline_boost < 0.01f) {
			return;
		}
	}

	Color cfa;
	Color cfx;
	switch (b.color) {
	case BlockColor.BLUE:
		cfa = C_ui5;
		cfx = C_ui7;
		break;
	case BlockColor.RED:
		cfa = C_alt5;
		cfx = C_alt7;
		break;
	default:
	case BlockColor.NONE:
		cfa = C_hi3;
		cfx = C_hi4;
		break;
	}
	
	var doffset = b.dropping ? ((grid.fall_amt-1f)*GRID_SZ) : 0;
	Vector2 vtop;
	vtop.x = (b.col-3.5f)*GRID_SZ;
	vtop.y = (7.5f - b.row)*GRID_SZ + doffset;
	float audsum = (b.highlight)? (audio.low_vol_avg+audio.high_vol_avg) : 0;
	// Below row 14 the landing pulse follows create_fade; from row 14 up it is doubled instead.
	float landing_pulse = b.landing_glow*(b.row < 14 ? b.create_fade : 2f);
	audsum += landing_pulse;

	// Movable blocks weight the boost by 1.5. pause_speed_fade dims the boost while speed mode is
	// paused.
	audsum += b.outline_boost*(b.can_move ? 1.5f : 1f)* pause_speed_fade;
	cfa.a = Random.Range(0.4f,0.6f) + audsum*0.5f;
	// Multiplying by the Color scales the alpha set above as well. For an unhighlighted block with
	// audsum 0.5, the whole colour is scaled by 0.75.
	DrawBlockOutlineCustom(vtop, 0.05f - audsum*0.1f, 0.4f + audsum*0.1f, b.shape_type, cfa*((b.highlight ? 1f : 0.25f) + audsum), (int)AtlasIndex0.DOT_GLOW1);

	



		// This start index is taken after the glow outline, so create_fade is applied only to the
		// per-cell effects.
		int qc = quadIndex;

		float p_sz = GRID_SZ*0.4f;
		float p_sza = p_sz*0.32f;
		float p_szb = p_sz*((b.type == BlockType.BREAKER) ? 0.33f : 0.225f);
		Vector2 gta;

		for (int i=0; i<3; i++) {
		for (int j=0; j<3; j++) {



			// shape is a 3x3 mask centred on the anchor: i and j of 0, 1, 2 map to offsets -1, 0,
			// +1 in column and row.
			if (!b.shape[i,j]) {
				continue;
			}
			vtop.x = (b.col+(i-1)-3.5f)*GRID_SZ;
			vtop.y = (7.5f - (b.row+(j-1)))*GRID_SZ + doffset;


			
			switch (b.type) {
			case BlockType.NORMAL:

				break;
			case BlockType.LOCKED:

				// Indexes grid_vol with the cell's own column and row, so every set shape cell
				// must lie on the grid. This per-cell value replaces the block-wide audsum from
				// here on.
				audsum = grid_vol[(b.col+(i-1))*ROWS + (b.row+(j-1))];
				audsum = (audsum > 0 ? audsum : 0) + b.landing_glow;
	
				//// Draw the locks
				// Compute con-fill colors
				Color cgx = C_danger1;
				Color cgxd = C_danger2;
				cgx.a = 0.6f + audsum;

				gta = Vector2.right*8f;



				// A cell with i==2 gets a lock on its right side, 8 units out. A 2x1 cell
				// elsewhere, or the i==0 cell of a 3x1, gets one on the left. The middle cell of a
				// 3x1 gets none.
				if (i == 2) {
				DrawQuadUI(vtop + gta, p_sz*0.35f, p_sz*0.8f, cgx, 1f, (int)AtlasIndex0.BOX_GLOW2);
				DrawQuadUI(vtop + gta, p_sz*0.17f, p_sz*2f, cgxd, Random.Range (0.5f,0.7f), (int)AtlasIndex0.GRADIENT_UD);
				DrawQuadBarVertical(vtop + gta, p_sza*0.9f, p_sza*0.9f, p_sza*1.8f, cgx, (int)AtlasIndex0.BOX_OUTLINE3);
				} else if (b.shape_type == ShapeType._2x1 || (b.shape_type == ShapeType._3x1 && i == 0)) {
			
				DrawQuadUI(vtop - gta, p_sz*0.35f, p_sz*0.8f, cgx, 1f, (int)AtlasIndex0.BOX_GLOW2);

				DrawQuadUI(vtop - gta, p_sz*0.17f, p_sz*2f, cgxd, Random.Range (0.5f,0.7f), (int)AtlasIndex0.GRADIENT_UD);
				DrawQuadBarVertical(vtop - gta, p_sza*0.9f, p_sza*0.9f, p_sza*1.8f, cgx, (int)AtlasIndex0.BOX_OUTLINE3);
				}

				break;
			case BlockType.GRAY:

				// Center block and big fill fx
				for (int cx=0; cx<4; cx++) {
				for (int cy=0; cy<4; cy++) {
					// Offsets (1.5-cx)*2.1*p_szb place a 4x4 lattice centred on the cell. Alpha
					// swings between 0.05 and 0.6 once the random term is added.
					gta.x = ((1.5f - cx)*p_szb*2.1f);
					gta.y = (1.5f - cy)*p_szb*2.1f;

					float pulse_alpha = 0.25f + Mathf.Sin ((cx*4.2f + cy*0.9f + i*0.4f + j*1.5f + pulse2))*0.2f;
					DrawQuadUI(vtop + gta, p_szb, p_szb, cfa, pulse_alpha + Random.Range (0f, 0.15f), (int)AtlasIndex0.BOX_SOLID2);
				}
				}
				DrawQuadUI(vtop, p_sz*1.01f, p_sz*1.01f, cfx*(0.7f + audsum), 1f, (int)AtlasIndex0.BOX_OUTLINE1);
				DrawQuadUI(vtop, p_sz*0.99f, p_sz*0.99f, cfa, 0.3f+audsum*0.4f, (int)AtlasIndex0.GRADIENT_DOWN);
				
				break;
			case BlockType.BUSTER:
				
				// Paired glows are drawn 9 units either side of each cell centre.
				Vector2 goffa = Vector2.right*9f;
				DrawQuadUI(vtop - goffa, p_sz*0.4f, p_sz*0.9f, cfa, 1f, (int)AtlasIndex0.BOX_GLOW2);
				DrawQuadUI(vtop + goffa, p_sz*0.4f, p_sz*0.9f, cfa, 1f, (int)AtlasIndex0.BOX_GLOW2);
				DrawQuadUI(vtop - goffa, p_sz*0.2f, p_sz*2.5f, cfx, Random.Range (0.5f,0.7f), (int)AtlasIndex0.GRADIENT_UD);
				DrawQuadUI(vtop + goffa, p_sz*0.2f, p_sz*2.5f, cfx, Random.Range (0.5f,0.7f), (int)AtlasIndex0.GRADIENT_UD);

				audsum = grid_vol[(b.col+(i-1))*ROWS + (b.row+(j-1))];
				audsum = (audsum > 0 ? audsum : 0) + b.landing_glow;
				cfa.a = 0.6f + audsum;
				// Sides always
				DrawQuadBarVertical(vtop - goffa, p_sza, p_sza, p_sza*2f, cfa, (int)AtlasIndex0.BOX_OUTLINE3);
				DrawQuadBarVertical(vtop + goffa, p_sza, p_sza, p_sza*2f, cfa, (int)AtlasIndex0.BOX_OUTLINE3);
				
				break;
			
			case BlockType.BREAKER:
				// Center block and big fill fx
				for (int cx=0; cx<2; cx++) {
				for (int cy=0; cy<2; cy++) {
					// A 2x2 lattice is used here, with the larger p_szb that was picked for
					// breakers.
					gta.x = ((0.5f - cx)*p_szb*2.1f);
					gta.y = (0.5f - cy)*p_szb*2.1f;

					float pulse_alpha = 0.6f + Mathf.Sin ((cx*4f + cy*0.8f + pulse2))*0.4f;
					DrawQuadUI(vtop + gta, p_szb, p_szb, cfa, pulse_alpha + Random.Range (0f, 0.15f), (int)AtlasIndex0.BOX_SOLID2);
				}
				}
				// Blades
				float cmm = Random.Range (0.8f, 0.9f) + (b.highlight ? 0.2f : 0f);
				DrawQuadUIRotated(vtop, p_sz*Random.Range (3.5f, 3.8f), p_sz*0.12f, DEGREES_45, cfx, cmm, (int)AtlasIndex0.DOT_GLOW0);
				DrawQuadUIRotated(vtop, p_sz*Random.Range (3.5f, 3.8f), p_sz*0.12f, DEGREES_135, cfx, cmm, (int)AtlasIndex0.DOT_GLOW0);
				
				p_sz *= 1.05f;
				audsum = grid_vol[(b.col+(i-1))*ROWS + (b.row+(j-1))];
				audsum = (audsum > 0 ? audsum : 0) + b.landing_glow;
				DrawQuadUI(vtop, p_sz, p_sz, cfa*(1f + audsum), Random.Range (0.8f, 0.9f), (int)AtlasIndex0.BOX_OUTLINE2);

				
				break;
			}
		}
		}

		// Only blocks still fading in scale their per-cell quads.
		if (b.create_fade < 1f) {
			PreviousQuadsAlpha(qc, b.create_fade);
		}
}








public void DrawSoloBlock(Block b) {
	// qc is taken before any quad of the block, so the fade at the end covers the whole body. The
	// trail particle is the exception, because it goes into pm_back and not into quads.
	int qc = quadIndex;

	// Colors
	Color co;
	Color cdb;
	Color cb;
	Color cfa;
	Color cfx;
	switch (b.color) {
	case BlockColor.BLUE:
		co = C_ui0;
		cdb = C_ui1;
		cb = C_ui3;
		cfa = C_ui5;
		cfx = C_ui7;
		break;
	case BlockColor.RED:
		co = C_alt0;
		cdb = C_alt1;
		cb = C_alt3;
		cfa = C_alt5;
		cfx = C_alt7;
		break;
	default:
	case BlockColor.NONE:
		co = C_hi1;
		cdb = C_hi1;
		cb = C_hi2;
		cfa = C_hi3;
		cfx = C_hi4;
		break;
	}




	// Draw outline
	var doffset = b.dropping ? ((grid.fall_amt-1f)*GRID_SZ) : 0;
	Vector2 vtop;

	if (b.highlight) {
		// The extra glow is shifted total_movex columns toward negative x and ignores the drop
		// offset. The main position is then computed again below.
		vtop.x = (b.col-3.5f - total_movex)*GRID_SZ;
		vtop.y = (7.5f - b.row)*GRID_SZ;
		cb.a = 0.8f;
		DrawBlockOutlineCustom(vtop, 0.6f, 0.9f, b.shape_type, cb, (int)AtlasIndex0.DOT_GLOW1);
	}
	
	vtop.x = (b.col-3.5f)*GRID_SZ;
	vtop.y = (7.5f - b.row)*GRID_SZ + doffset;
	
	
	// OUTLINE ======================================================
	if (b.highlight) {


		if (b.shape_type == ShapeType._2x2) {
			Vector2 center_offset;
			// A 2x2 anchor is its bottom-left cell; half a cell right and up reaches the centre of
			// the four cells.
			center_offset.x = GRID_SZ*0.5f;
			// y is the negative of x, so the centre is half a cell right and half a cell down in
			// y.
			center_offset.y = -center_offset.x;
			DrawQuadUI(vtop + center_offset, GRID_SZ*0.89f, GRID_SZ*0.89f, cfx*(1f + audio.low_vol_avg + audio.high_vol_avg), 1f, (int)AtlasIndex0.BOX_SOLID1);
		
		} else if (b.color != BlockColor.NONE) {

			DrawBlockOutlineCustom(vtop, 1f, 2.6f, b.shape_type, cfx*(1f + audio.low_vol_avg + audio.high_vol_avg), (int)AtlasIndex0.BOX_SOLID2);
			DrawBlockOutlineCustom(vtop, 0.75f, 0.9f, b.shape_type, cfa, (int)AtlasIndex0.BOX_SOLID2);
		} else {
			DrawQuadUI(vtop, GRID_SZ*0.44f, GRID_SZ*0.44f, cfx*(1f + audio.low_vol_avg + audio.high_vol_avg), 1f, (int)AtlasIndex0.BOX_SOLID1);
		}
		DrawBlockOutlineCustom(vtop, 0.15f, 0.3f, b.shape_type, cfx, (int)AtlasIndex0.BOX_SOLID2);
	} else {

		if (b.shape_type == ShapeType._2x2) {

			Vector2 center_offset;
			center_offset.x = GRID_SZ*0.5f;
			center_offset.y = -center_offset.x;
			DrawQuadUI(vtop + center_offset, GRID_SZ*0.935f, GRID_SZ*0.935f, co, 0.6f, (int)AtlasIndex0.BOX_SOLID1);
			DrawQuadUI(vtop + center_offset, GRID_SZ*0.85f, GRID_SZ*0.85f, cb, 0.4f, (int)AtlasIndex0.BOX_GRAD_OUT2);
		} else if (b.color != BlockColor.NONE) {
			// Both factors scale the Color, alpha included, so a block at create_fade 0 has an
			// invisible outer outline.
			DrawBlockOutlineCustom(vtop, 0.4f, 2.6f, b.shape_type, cdb*(1f + b.landing_glow)*b.create_fade, (int)AtlasIndex0.BOX_SOLID2);
			DrawBlockOutlineCustom(vtop, 0.75f, 0.9f, b.shape_type, b.type == BlockType.LOCKED ? C_danger1 : cfx, (int)AtlasIndex0.BOX_SOLID2);
		} else {
			DrawQuadUI(vtop, GRID_SZ*0.47f, GRID_SZ*0.47f, co*(1f + b.landing_glow), 0.6f, (int)AtlasIndex0.BOX_SOLID1);
		}
		// Only movable blocks brighten their inner outline with wfx_str.
		DrawBlockOutlineCustom(vtop, 0.15f, 0.3f, b.shape_type, b.can_move ? cb*(wfx_str*0.6f + 1f) : cb, (int)AtlasIndex0.BOX_SOLID2);
	}



	if (b.dropping) {

		Vector2 trail_size;
		trail_size.y = GRID_SZ;
		// The trail is half of b.width cells wide and one cell tall. It is shifted 32.5 units per
		// unit of x_offset.
		trail_size.x = GRID_SZ*(b.width*0.5f);

		Vector2 ppa = vtop;
		
		ppa.x += 32.5f * (b.x_offset);
		
		
		// mpp is 0.2 at fall_speed 0 and 0.4 at fall_speed 1. One particle is emitted on each call
		// while the block is dropping.
		float mpp = 0.2f + (grid.fall_speed)*0.2f;
				
				pm_back.Single((int)AtlasIndex0.GRADIENT_UD, ppa, Vector2.up, 0f, 0f, 0f, 0f, trail_size, Vector2.zero, cdb, mpp, 1.2f);
		
			}
	



	float p_sz, grid_audeffect;


	// This fixed 18.2 size is used for every cell of every block.
	p_sz= 18.2f;
	Vector2 gta;
	for (int i=0; i<3; i++) {
	for (int j=0; j<3; j++) {
		if (!b.shape[i,j]) {
			continue;
		}
		
		vtop.x = (b.col+(i-1)-3.5f)*GRID_SZ;
		vtop.y = (7.5f - (b.row+(j-1)))*GRID_SZ + doffset;

		grid_audeffect = grid_vol[(b.col+(i-1))*ROWS + (b.row+(j-1))];
		grid_audeffect = grid_audeffect > 0f ? grid_audeffect : 0f;

		
		
	
		if (b.type != BlockType.GRAY) {
			DrawQuadUI (vtop, p_sz, p_sz, cb, 0.2f + grid_audeffect*0.3f, (int)AtlasIndex0.BOX_OUTLINE2);
		}

		switch (b.type) {
		case BlockType.NORMAL:
		default:
			break;
		case BlockType.LOCKED:
			DrawQuadUI(vtop, p_sz*1.02f, p_sz*1.02f, co, 1f - grid_audeffect*0.3f, (int)AtlasIndex0.BOX_SOLID1);
				break;
		case BlockType.GRAY:
			
			break;
		case BlockType.BUSTER:
			gta = Vector2.right*9f;

			if (b.highlight) {
				// Swapping cfx changes only this local copy, and it holds for the rest of this
				// block's cells.
				cfx = cdb;
			}
			DrawQuadUI(vtop, p_sz*0.7f, p_sz*Random.Range (3f, 3.2f), cfx, Random.Range (0.7f,0.8f), (int)AtlasIndex0.GRADIENT_UD);
			
			DrawQuadUI(vtop - gta, p_sz*0.25f, p_sz*0.65f, cfx, 1f, (int)AtlasIndex0.BOX_SOLID1);
			DrawQuadUI(vtop + gta, p_sz*0.25f, p_sz*0.65f, cfx, 1f, (int)AtlasIndex0.BOX_SOLID1);
			break;


		case BlockType.BREAKER:
				// Blades
			DrawQuadUIRotated(vtop, p_sz*Random.Range (2.5f, 2.8f), p_sz*0.25f, DEGREES_45, cfx, Random.Range (0.7f,0.9f), (int)AtlasIndex0.GRADIENT_LR);
			DrawQuadUIRotated(vtop, p_sz*Random.Range (2.5f, 2.8f), p_sz*0.25f, DEGREES_135, cfx, Random.Range (0.7f,0.9f), (int)AtlasIndex0.GRADIENT_LR);
			
			DrawQuadUI(vtop, p_sz*1.5f, p_sz*1.5f, cfx*Random.Range (1.1f,1.2f), Random.Range (0.3f,0.4f), (int)AtlasIndex0.BOX_SOLID2);
				break;
		}
		
	}
	}

	if (b.debug_state == 1) {
		vtop.x = (b.col-3.5f)*GRID_SZ;
		vtop.y = (7.5f - b.row)*GRID_SZ + doffset;
		// Blocks with debug_state 1 get a marker quad at their anchor cell.
		DrawQuadUI(vtop, p_sz*0.5f, p_sz*0.5f, C_hi5, 1f, (int)AtlasIndex0.BOX_SOLID0);
	}

	if (b.create_fade < 1f) {
		PreviousQuadsAlpha (qc, b.create_fade);
	}

}


public void DrawBlockOutline(Vector2 offset, Block b, Color c, int tex = (int)AtlasIndex0.BOX_GLOW1) {
	// Rectangular shapes share the 1x1 corner data and each L shape has its own. A shape not
	// listed here draws nothing. The count passed is one less than the vertex array length.
	switch (b.shape_type) {
	case ShapeType._1x1:
		DrawLineStripInner(block_verts1x1.Length-1, offset, block_verts1x1, block_corner1x1, c, tex);
		break;
	case ShapeType._2x1:
		DrawLineStripInner(block_verts2x1.Length-1, offset, block_verts2x1, block_corner1x1, c, tex);
		break;
	case ShapeType._3x1:
		DrawLineStripInner(block_verts3x1.Length-1, offset, block_verts3x1, block_corner1x1, c, tex);
		break;
	case ShapeType._1x2:
		DrawLineStripInner(block_verts1x2.Length-1, offset, block_verts1x2, block_corner1x1, c, tex);
		break;
	case ShapeType._1x3:
		DrawLineStripInner(block_verts1x3.Length-1, offset, block_verts1x3, block_corner1x1, c, tex);
		break;
	case ShapeType._2x2:
		DrawLineStripInner(block_verts2x2.Length-1, offset, block_verts2x2, block_corner1x1, c, tex);
		break;


	case ShapeType._L1_BL:
		DrawLineStripInner(block_vertsL1.Length-1, offset, block_vertsL1, block_cornerL1, c, tex);
		break;
	case ShapeType._L2_BR:
		DrawLineStripInner(block_vertsL2.Length-1, offset, block_vertsL2, block_cornerL2, c, tex);
		break;
	case ShapeType._L3_TL:
		DrawLineStripInner(block_vertsL3.Length-1, offset, block_vertsL3, block_cornerL3, c, tex);
		break;
	case ShapeType._L4_TR:
		DrawLineStripInner(block_vertsL4.Length-1, offset, block_vertsL4, block_cornerL4, c, tex);
		break;

	}
}


/// <summary>
/// Works the same way as DrawBlockOutline, but takes the shape directly and forwards the two scale
/// values. Callers use them to grow or shrink the outline, for example (-1.2, 0.2) for highlights.
/// </summary>
public void DrawBlockOutlineCustom(Vector2 offset, float scl1, float scl2, ShapeType st, Color c, int tex = (int)AtlasIndex0.BOX_GLOW1) {
	switch (st) {
	case ShapeType._1x1:
		DrawLineStripInnerCustom(block_verts1x1.Length-1, offset, block_verts1x1, block_corner1x1, scl1, scl2, c, tex);
		break;
	case ShapeType._2x1:
		DrawLineStripInnerCustom(block_verts2x1.Length-1, offset, block_verts2x1, block_corner1x1, scl1, scl2, c, tex);
		break;
	case ShapeType._3x1:
		DrawLineStripInnerCustom(block_verts3x1.Length-1, offset, block_verts3x1, block_corner1x1, scl1, scl2, c, tex);
		break;
	case ShapeType._1x2:
		DrawLineStripInnerCustom(block_verts1x2.Length-1, offset, block_verts1x2, block_corner1x1, scl1, scl2, c, tex);
		break;
	case ShapeType._1x3:
		DrawLineStripInnerCustom(block_verts1x3.Length-1, offset, block_verts1x3, block_corner1x1, scl1, scl2, c, tex);
		break;
	case ShapeType._2x2:
		DrawLineStripInnerCustom(block_verts2x2.Length-1, offset, block_verts2x2, block_corner1x1, scl1, scl2, c, tex);
		break;


	case ShapeType._L1_BL:
		DrawLineStripInnerCustom(block_vertsL1.Length-1, offset, block_vertsL1, block_cornerL1, scl1, scl2, c, tex);
		break;
	case ShapeType._L2_BR:
		DrawLineStripInnerCustom(block_vertsL2.Length-1, offset, block_vertsL2, block_cornerL2, scl1, scl2, c, tex);
		break;
	case ShapeType._L3_TL:
		DrawLineStripInnerCustom(block_vertsL3.Length-1, offset, block_vertsL3, block_cornerL3, scl1, scl2, c, tex);
		break;
	case ShapeType._L4_TR:
		DrawLineStripInnerCustom(block_vertsL4.Length-1, offset, block_vertsL4, block_cornerL4, scl1, scl2, c, tex);
		break;
	}

}


public void DrawParticlesBack() {
	DrawParticles(pm_back);
}

public void DrawParticlesFront() {
	DrawParticles(pm_front);
}

public void DrawParticlesAdd() {
	DrawParticles(pm_add);
}

public void DrawParticles(ParticleManager pm) {

	// Every slot up to MAX_PARTICLES is scanned. Only alive slots are drawn.
	for (int i=0; i<pm.MAX_PARTICLES; i++) {
		if (pm.particle[i].alive) {
			if (pm.particle[i].resize) {
				// For resize particles the alpha is turned into size: alpha 0.5 draws at 0.6 of
				// the scale, fully opaque.
				float cm = pm.particle[i].color.a*1.2f;
				Color clm = pm.particle[i].color;
				clm.a = 1f;
				DrawQuadRotated(pm.particle[i].position, pm.particle[i].scale*cm, pm.particle[i].rotation, 
					clm, pm.particle[i].tex_index, false);
			} else {
				DrawQuadRotated(pm.particle[i].position, pm.particle[i].scale, pm.particle[i].rotation, 
					pm.particle[i].color, pm.particle[i].tex_index, false);
			}
		}
	}
}

}


}
