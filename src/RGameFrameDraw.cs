/*
 * Builds the sprite atlas table and renders each frame in four layered passes, and updates per-row
 * flash values and a per-column volume grid in arrays shared through the partial class. InitAtlas0
 * and InitDrawing set up state before drawing starts: the 124 atlas rectangles and the four cached
 * layer scripts. Draw then runs each frame. It opens and closes each layer in a fixed order (base,
 * add, base2, overlay) and draws into it. AddRowFlash, UpdateRowFlash and UpdateGridVol update the
 * row_flash, grid_vol and grid_fade arrays.
 */
using UnityEngine;


namespace Ralvelia {
	public partial class RGame {
		/// <summary>
		/// Fills a 2048 by 2048 atlas with 124 fixed pixel rectangles, each given as left, top,
		/// width and height. The coordinates array is replaced, so any earlier entries on this
		/// atlas are dropped. Entries are addressed by position, so inserting or reordering lines
		/// shifts every later index that other code refers to by number. Neighbouring rectangles
		/// leave a gap: for example, entry 0 covers columns 1 to 700 and entry 6 starts at 703.
		/// </summary>
		public void InitAtlas0(GameAtlas atlas) {
			atlas.width = 2048;
			atlas.height = 2048;
			// The array length must be the highest index written below plus one; writing entry 124
			// would throw IndexOutOfRangeException.
			atlas.coordinates = new AtlasCoord[124];
			atlas.coordinates[0].left = 1;			atlas.coordinates[0].top = 1;			atlas.coordinates[0].width = 700;			atlas.coordinates[0].height = 700;
			atlas.coordinates[1].left = 737;			atlas.coordinates[1].top = 1304;			atlas.coordinates[1].width = 132;			atlas.coordinates[1].height = 132;
			atlas.coordinates[2].left = 1290;			atlas.coordinates[2].top = 1254;			atlas.coordinates[2].width = 132;			atlas.coordinates[2].height = 132;
			atlas.coordinates[3].left = 1013;			atlas.coordinates[3].top = 1432;			atlas.coordinates[3].width = 132;			atlas.coordinates[3].height = 132;
			atlas.coordinates[4].left = 1824;			atlas.coordinates[4].top = 1636;			atlas.coordinates[4].width = 103;			atlas.coordinates[4].height = 103;
			atlas.coordinates[5].left = 522;			atlas.coordinates[5].top = 1627;			atlas.coordinates[5].width = 103;			atlas.coordinates[5].height = 103;
			atlas.coordinates[6].left = 703;			atlas.coordinates[6].top = 1;			atlas.coordinates[6].width = 299;			atlas.coordinates[6].height = 299;
			atlas.coordinates[7].left = 1004;			atlas.coordinates[7].top = 1;			atlas.coordinates[7].width = 299;			atlas.coordinates[7].height = 299;
			atlas.coordinates[8].left = 1162;			atlas.coordinates[8].top = 1089;			atlas.coordinates[8].width = 163;			atlas.coordinates[8].height = 163;
			atlas.coordinates[9].left = 1;			atlas.coordinates[9].top = 1037;			atlas.coordinates[9].width = 163;			atlas.coordinates[9].height = 163;
			atlas.coordinates[10].left = 502;			atlas.coordinates[10].top = 1035;			atlas.coordinates[10].width = 163;			atlas.coordinates[10].height = 163;
			atlas.coordinates[11].left = 997;			atlas.coordinates[11].top = 997;			atlas.coordinates[11].width = 163;			atlas.coordinates[11].height = 163;
			atlas.coordinates[12].left = 1327;			atlas.coordinates[12].top = 1089;			atlas.coordinates[12].width = 163;			atlas.coordinates[12].height = 163;
			atlas.coordinates[13].left = 331;			atlas.coordinates[13].top = 1037;			atlas.coordinates[13].width = 163;			atlas.coordinates[13].height = 163;
			atlas.coordinates[14].left = 1657;			atlas.coordinates[14].top = 1089;			atlas.coordinates[14].width = 163;			atlas.coordinates[14].height = 163;
			atlas.coordinates[15].left = 1492;			atlas.coordinates[15].top = 1089;			atlas.coordinates[15].width = 163;			atlas.coordinates[15].height = 163;
			atlas.coordinates[16].left = 832;			atlas.coordinates[16].top = 997;			atlas.coordinates[16].width = 163;			atlas.coordinates[16].height = 163;
			atlas.coordinates[17].left = 502;			atlas.coordinates[17].top = 870;			atlas.coordinates[17].width = 163;			atlas.coordinates[17].height = 163;
			atlas.coordinates[18].left = 667;			atlas.coordinates[18].top = 997;			atlas.coordinates[18].width = 163;			atlas.coordinates[18].height = 163;
			atlas.coordinates[19].left = 166;			atlas.coordinates[19].top = 1037;			atlas.coordinates[19].width = 163;			atlas.coordinates[19].height = 163;
			atlas.coordinates[20].left = 1422;			atlas.coordinates[20].top = 1388;			atlas.coordinates[20].width = 132;			atlas.coordinates[20].height = 132;
			atlas.coordinates[21].left = 879;			atlas.coordinates[21].top = 1303;			atlas.coordinates[21].width = 132;			atlas.coordinates[21].height = 132;
			atlas.coordinates[22].left = 417;			atlas.coordinates[22].top = 1627;			atlas.coordinates[22].width = 103;			atlas.coordinates[22].height = 103;
			atlas.coordinates[23].left = 312;			atlas.coordinates[23].top = 1627;			atlas.coordinates[23].width = 103;			atlas.coordinates[23].height = 103;
			atlas.coordinates[24].left = 102;			atlas.coordinates[24].top = 1627;			atlas.coordinates[24].width = 103;			atlas.coordinates[24].height = 103;
			atlas.coordinates[25].left = 671;			atlas.coordinates[25].top = 1572;			atlas.coordinates[25].width = 112;			atlas.coordinates[25].height = 128;
			atlas.coordinates[26].left = 1;			atlas.coordinates[26].top = 1627;			atlas.coordinates[26].width = 99;			atlas.coordinates[26].height = 120;
			atlas.coordinates[27].left = 207;			atlas.coordinates[27].top = 1627;			atlas.coordinates[27].width = 103;			atlas.coordinates[27].height = 103;
			atlas.coordinates[28].left = 897;			atlas.coordinates[28].top = 302;			atlas.coordinates[28].width = 192;			atlas.coordinates[28].height = 192;
			atlas.coordinates[29].left = 1091;			atlas.coordinates[29].top = 302;			atlas.coordinates[29].width = 192;			atlas.coordinates[29].height = 192;
			atlas.coordinates[30].left = 1503;			atlas.coordinates[30].top = 395;			atlas.coordinates[30].width = 192;			atlas.coordinates[30].height = 192;
			atlas.coordinates[31].left = 1538;			atlas.coordinates[31].top = 589;			atlas.coordinates[31].width = 134;			atlas.coordinates[31].height = 134;
			atlas.coordinates[32].left = 879;			atlas.coordinates[32].top = 1162;			atlas.coordinates[32].width = 139;			atlas.coordinates[32].height = 139;
			atlas.coordinates[33].left = 1895;			atlas.coordinates[33].top = 199;			atlas.coordinates[33].width = 151;			atlas.coordinates[33].height = 151;
			atlas.coordinates[34].left = 1824;			atlas.coordinates[34].top = 1503;			atlas.coordinates[34].width = 131;			atlas.coordinates[34].height = 131;
			atlas.coordinates[35].left = 1916;			atlas.coordinates[35].top = 896;			atlas.coordinates[35].width = 131;			atlas.coordinates[35].height = 131;
			atlas.coordinates[36].left = 1280;			atlas.coordinates[36].top = 1522;			atlas.coordinates[36].width = 131;			atlas.coordinates[36].height = 131;
			atlas.coordinates[37].left = 1147;			atlas.coordinates[37].top = 1522;			atlas.coordinates[37].width = 131;			atlas.coordinates[37].height = 131;
			atlas.coordinates[38].left = 805;			atlas.coordinates[38].top = 1571;			atlas.coordinates[38].width = 128;			atlas.coordinates[38].height = 128;
			atlas.coordinates[39].left = 1005;			atlas.coordinates[39].top = 1566;			atlas.coordinates[39].width = 128;			atlas.coordinates[39].height = 128;
			atlas.coordinates[40].left = 1413;			atlas.coordinates[40].top = 1522;			atlas.coordinates[40].width = 128;			atlas.coordinates[40].height = 128;
			atlas.coordinates[41].left = 1543;			atlas.coordinates[41].top = 1522;			atlas.coordinates[41].width = 128;			atlas.coordinates[41].height = 128;
			// Several entries are not square, such as the 16 by 128 strips at 50, 51, 67, 69 and
			// 71 and the 36 by 148 strips at 68, 70 and 72, so width and height must be read
			// separately.
			atlas.coordinates[42].left = 2013;			atlas.coordinates[42].top = 131;			atlas.coordinates[42].width = 16;			atlas.coordinates[42].height = 16;
			atlas.coordinates[43].left = 1968;			atlas.coordinates[43].top = 1095;			atlas.coordinates[43].width = 64;			atlas.coordinates[43].height = 64;
			atlas.coordinates[44].left = 537;			atlas.coordinates[44].top = 1493;			atlas.coordinates[44].width = 132;			atlas.coordinates[44].height = 132;
			atlas.coordinates[45].left = 403;			atlas.coordinates[45].top = 1493;			atlas.coordinates[45].width = 132;			atlas.coordinates[45].height = 132;
			atlas.coordinates[46].left = 1556;			atlas.coordinates[46].top = 1388;			atlas.coordinates[46].width = 132;			atlas.coordinates[46].height = 132;
			atlas.coordinates[47].left = 1288;			atlas.coordinates[47].top = 1388;			atlas.coordinates[47].width = 132;			atlas.coordinates[47].height = 132;
			atlas.coordinates[48].left = 671;			atlas.coordinates[48].top = 1438;			atlas.coordinates[48].width = 132;			atlas.coordinates[48].height = 132;
			atlas.coordinates[49].left = 871;			atlas.coordinates[49].top = 1437;			atlas.coordinates[49].width = 132;			atlas.coordinates[49].height = 132;
			atlas.coordinates[50].left = 2031;			atlas.coordinates[50].top = 1;			atlas.coordinates[50].width = 16;			atlas.coordinates[50].height = 128;
			atlas.coordinates[51].left = 2031;			atlas.coordinates[51].top = 352;			atlas.coordinates[51].width = 16;			atlas.coordinates[51].height = 128;
			atlas.coordinates[52].left = 1305;			atlas.coordinates[52].top = 199;			atlas.coordinates[52].width = 196;			atlas.coordinates[52].height = 196;
			atlas.coordinates[53].left = 1305;			atlas.coordinates[53].top = 1;			atlas.coordinates[53].width = 196;			atlas.coordinates[53].height = 196;
			atlas.coordinates[54].left = 1503;			atlas.coordinates[54].top = 199;			atlas.coordinates[54].width = 194;			atlas.coordinates[54].height = 194;
			atlas.coordinates[55].left = 1701;			atlas.coordinates[55].top = 1;			atlas.coordinates[55].width = 196;			atlas.coordinates[55].height = 196;
			atlas.coordinates[56].left = 1699;			atlas.coordinates[56].top = 199;			atlas.coordinates[56].width = 194;			atlas.coordinates[56].height = 194;
			atlas.coordinates[57].left = 1503;			atlas.coordinates[57].top = 1;			atlas.coordinates[57].width = 196;			atlas.coordinates[57].height = 196;
			atlas.coordinates[58].left = 703;			atlas.coordinates[58].top = 302;			atlas.coordinates[58].width = 192;			atlas.coordinates[58].height = 192;
			atlas.coordinates[59].left = 1692;			atlas.coordinates[59].top = 1254;			atlas.coordinates[59].width = 112;			atlas.coordinates[59].height = 112;
			atlas.coordinates[60].left = 1960;			atlas.coordinates[60].top = 1354;			atlas.coordinates[60].width = 56;			atlas.coordinates[60].height = 56;
			atlas.coordinates[61].left = 1452;			atlas.coordinates[61].top = 527;			atlas.coordinates[61].width = 48;			atlas.coordinates[61].height = 48;
			atlas.coordinates[62].left = 1020;			atlas.coordinates[62].top = 1162;			atlas.coordinates[62].width = 134;			atlas.coordinates[62].height = 134;
			atlas.coordinates[63].left = 1968;			atlas.coordinates[63].top = 1227;			atlas.coordinates[63].width = 64;			atlas.coordinates[63].height = 64;
			atlas.coordinates[64].left = 1968;			atlas.coordinates[64].top = 1161;			atlas.coordinates[64].width = 64;			atlas.coordinates[64].height = 64;
			atlas.coordinates[65].left = 1204;			atlas.coordinates[65].top = 496;			atlas.coordinates[65].width = 64;			atlas.coordinates[65].height = 64;
			atlas.coordinates[66].left = 1968;			atlas.coordinates[66].top = 1029;			atlas.coordinates[66].width = 64;			atlas.coordinates[66].height = 64;
			atlas.coordinates[67].left = 1452;			atlas.coordinates[67].top = 397;			atlas.coordinates[67].width = 16;			atlas.coordinates[67].height = 128;
			atlas.coordinates[68].left = 1937;			atlas.coordinates[68].top = 1;			atlas.coordinates[68].width = 36;			atlas.coordinates[68].height = 148;
			atlas.coordinates[69].left = 2013;			atlas.coordinates[69].top = 1;			atlas.coordinates[69].width = 16;			atlas.coordinates[69].height = 128;
			atlas.coordinates[70].left = 1975;			atlas.coordinates[70].top = 1;			atlas.coordinates[70].width = 36;			atlas.coordinates[70].height = 148;
			atlas.coordinates[71].left = 1470;			atlas.coordinates[71].top = 397;			atlas.coordinates[71].width = 16;			atlas.coordinates[71].height = 128;
			atlas.coordinates[72].left = 1899;			atlas.coordinates[72].top = 1;			atlas.coordinates[72].width = 36;			atlas.coordinates[72].height = 148;
			atlas.coordinates[73].left = 737;			atlas.coordinates[73].top = 1162;			atlas.coordinates[73].width = 140;			atlas.coordinates[73].height = 140;
			atlas.coordinates[74].left = 1822;			atlas.coordinates[74].top = 1089;			atlas.coordinates[74].width = 144;			atlas.coordinates[74].height = 144;
			atlas.coordinates[75].left = 1690;			atlas.coordinates[75].top = 1503;			atlas.coordinates[75].width = 132;			atlas.coordinates[75].height = 132;
			atlas.coordinates[76].left = 1;			atlas.coordinates[76].top = 1493;			atlas.coordinates[76].width = 132;			atlas.coordinates[76].height = 132;
			atlas.coordinates[77].left = 135;			atlas.coordinates[77].top = 1493;			atlas.coordinates[77].width = 132;			atlas.coordinates[77].height = 132;
			atlas.coordinates[78].left = 269;			atlas.coordinates[78].top = 1493;			atlas.coordinates[78].width = 132;			atlas.coordinates[78].height = 132;
			atlas.coordinates[79].left = 1154;			atlas.coordinates[79].top = 1388;			atlas.coordinates[79].width = 132;			atlas.coordinates[79].height = 132;
			atlas.coordinates[80].left = 1558;			atlas.coordinates[80].top = 1254;			atlas.coordinates[80].width = 132;			atlas.coordinates[80].height = 132;
			atlas.coordinates[81].left = 1020;			atlas.coordinates[81].top = 1298;			atlas.coordinates[81].width = 132;			atlas.coordinates[81].height = 132;
			atlas.coordinates[82].left = 269;			atlas.coordinates[82].top = 1359;			atlas.coordinates[82].width = 132;			atlas.coordinates[82].height = 132;
			atlas.coordinates[83].left = 1424;			atlas.coordinates[83].top = 1254;			atlas.coordinates[83].width = 132;			atlas.coordinates[83].height = 132;
			atlas.coordinates[84].left = 1822;			atlas.coordinates[84].top = 1235;			atlas.coordinates[84].width = 132;			atlas.coordinates[84].height = 132;
			atlas.coordinates[85].left = 1156;			atlas.coordinates[85].top = 1254;			atlas.coordinates[85].width = 132;			atlas.coordinates[85].height = 132;
			// Entries 86 and 87 are wide strips, 734 by 155 and 744 by 164, rather than the square
			// tiles around them.
			atlas.coordinates[86].left = 1;			atlas.coordinates[86].top = 1202;			atlas.coordinates[86].width = 734;			atlas.coordinates[86].height = 155;
			atlas.coordinates[87].left = 1170;			atlas.coordinates[87].top = 923;			atlas.coordinates[87].width = 744;			atlas.coordinates[87].height = 164;
			atlas.coordinates[88].left = 537;			atlas.coordinates[88].top = 1359;			atlas.coordinates[88].width = 132;			atlas.coordinates[88].height = 132;
			atlas.coordinates[89].left = 1692;			atlas.coordinates[89].top = 1369;			atlas.coordinates[89].width = 132;			atlas.coordinates[89].height = 132;
			atlas.coordinates[90].left = 1826;			atlas.coordinates[90].top = 1369;			atlas.coordinates[90].width = 132;			atlas.coordinates[90].height = 132;
			atlas.coordinates[91].left = 403;			atlas.coordinates[91].top = 1359;			atlas.coordinates[91].width = 132;			atlas.coordinates[91].height = 132;
			atlas.coordinates[92].left = 1;			atlas.coordinates[92].top = 1359;			atlas.coordinates[92].width = 132;			atlas.coordinates[92].height = 132;
			atlas.coordinates[93].left = 135;			atlas.coordinates[93].top = 1359;			atlas.coordinates[93].width = 132;			atlas.coordinates[93].height = 132;
			atlas.coordinates[94].left = 1956;			atlas.coordinates[94].top = 1293;			atlas.coordinates[94].width = 76;			atlas.coordinates[94].height = 59;
			atlas.coordinates[95].left = 1899;			atlas.coordinates[95].top = 151;			atlas.coordinates[95].width = 60;			atlas.coordinates[95].height = 44;
			atlas.coordinates[96].left = 1371;			atlas.coordinates[96].top = 589;			atlas.coordinates[96].width = 165;			atlas.coordinates[96].height = 165;
			atlas.coordinates[97].left = 1204;			atlas.coordinates[97].top = 564;			atlas.coordinates[97].width = 165;			atlas.coordinates[97].height = 165;
			atlas.coordinates[98].left = 1285;			atlas.coordinates[98].top = 397;			atlas.coordinates[98].width = 165;			atlas.coordinates[98].height = 165;
			atlas.coordinates[99].left = 703;			atlas.coordinates[99].top = 496;			atlas.coordinates[99].width = 165;			atlas.coordinates[99].height = 165;
			atlas.coordinates[100].left = 1697;			atlas.coordinates[100].top = 395;			atlas.coordinates[100].width = 165;			atlas.coordinates[100].height = 165;
			atlas.coordinates[101].left = 1864;			atlas.coordinates[101].top = 395;			atlas.coordinates[101].width = 165;			atlas.coordinates[101].height = 165;
			atlas.coordinates[102].left = 669;			atlas.coordinates[102].top = 830;			atlas.coordinates[102].width = 165;			atlas.coordinates[102].height = 165;
			atlas.coordinates[103].left = 836;			atlas.coordinates[103].top = 830;			atlas.coordinates[103].width = 165;			atlas.coordinates[103].height = 165;
			atlas.coordinates[104].left = 1204;			atlas.coordinates[104].top = 731;			atlas.coordinates[104].width = 165;			atlas.coordinates[104].height = 165;
			atlas.coordinates[105].left = 1697;			atlas.coordinates[105].top = 562;			atlas.coordinates[105].width = 165;			atlas.coordinates[105].height = 165;
			atlas.coordinates[106].left = 168;			atlas.coordinates[106].top = 870;			atlas.coordinates[106].width = 165;			atlas.coordinates[106].height = 165;
			atlas.coordinates[107].left = 335;			atlas.coordinates[107].top = 870;			atlas.coordinates[107].width = 165;			atlas.coordinates[107].height = 165;
			atlas.coordinates[108].left = 1003;			atlas.coordinates[108].top = 830;			atlas.coordinates[108].width = 165;			atlas.coordinates[108].height = 165;
			atlas.coordinates[109].left = 1;			atlas.coordinates[109].top = 870;			atlas.coordinates[109].width = 165;			atlas.coordinates[109].height = 165;
			atlas.coordinates[110].left = 1872;			atlas.coordinates[110].top = 729;			atlas.coordinates[110].width = 165;			atlas.coordinates[110].height = 165;
			atlas.coordinates[111].left = 1;			atlas.coordinates[111].top = 703;			atlas.coordinates[111].width = 165;			atlas.coordinates[111].height = 165;
			atlas.coordinates[112].left = 168;			atlas.coordinates[112].top = 703;			atlas.coordinates[112].width = 165;			atlas.coordinates[112].height = 165;
			atlas.coordinates[113].left = 870;			atlas.coordinates[113].top = 663;			atlas.coordinates[113].width = 165;			atlas.coordinates[113].height = 165;
			atlas.coordinates[114].left = 1037;			atlas.coordinates[114].top = 663;			atlas.coordinates[114].width = 165;			atlas.coordinates[114].height = 165;
			atlas.coordinates[115].left = 1538;			atlas.coordinates[115].top = 729;			atlas.coordinates[115].width = 165;			atlas.coordinates[115].height = 165;
			atlas.coordinates[116].left = 1705;			atlas.coordinates[116].top = 729;			atlas.coordinates[116].width = 165;			atlas.coordinates[116].height = 165;
			atlas.coordinates[117].left = 335;			atlas.coordinates[117].top = 703;			atlas.coordinates[117].width = 165;			atlas.coordinates[117].height = 165;
			atlas.coordinates[118].left = 502;			atlas.coordinates[118].top = 703;			atlas.coordinates[118].width = 165;			atlas.coordinates[118].height = 165;
			atlas.coordinates[119].left = 1371;			atlas.coordinates[119].top = 756;			atlas.coordinates[119].width = 165;			atlas.coordinates[119].height = 165;
			atlas.coordinates[120].left = 1864;			atlas.coordinates[120].top = 562;			atlas.coordinates[120].width = 165;			atlas.coordinates[120].height = 165;
			atlas.coordinates[121].left = 870;			atlas.coordinates[121].top = 496;			atlas.coordinates[121].width = 165;			atlas.coordinates[121].height = 165;
			atlas.coordinates[122].left = 1037;			atlas.coordinates[122].top = 496;			atlas.coordinates[122].width = 165;			atlas.coordinates[122].height = 165;
			atlas.coordinates[123].left = 703;			atlas.coordinates[123].top = 663;			atlas.coordinates[123].width = 165;			atlas.coordinates[123].height = 165;
		}

		/// <summary>
		/// Caches the four layer scripts that Draw hands to StartDrawing, so it must run before the
		/// first Draw, which uses these fields without checking them. The RenderLayers values index
		/// game_manager.render_layer_script, so that array needs an entry for each of BASE, ADD,
		/// BASE2 and OVERLAY.
		/// </summary>
		public void InitDrawing() {
			url_base = game_manager.render_layer_script[(int)RenderLayers.BASE];
			url_add = game_manager.render_layer_script[(int)RenderLayers.ADD];
			url_base2 = game_manager.render_layer_script[(int)RenderLayers.BASE2];
			url_overlay = game_manager.render_layer_script[(int)RenderLayers.OVERLAY];
		}

		/// <summary>
		/// Renders one frame as four passes, each wrapped in a StartDrawing and EndDrawing pair and
		/// issued in the order base, add, base2, overlay. It also advances per-frame state as it
		/// goes: the gif frame timer and the UI background fade both move on every call, so calling
		/// Draw more than once per frame speeds them up.
		/// </summary>
		public void Draw() {
			if(bg_flash > 0f) {
				// Squaring the flash makes it fade out faster than linearly. For example, bg_flash
				// 0.5 gives only a 0.25 blend toward C_ui1.
				// The background color is only written while bg_flash is above zero, so once it
				// reaches zero the last written color stays.
				game_manager.camera_script.the_camera.backgroundColor = Color.Lerp(C_black, C_ui1, bg_flash * bg_flash);
			}

			// The base pass issues its draws in a fixed order: grid, back particles, blocks, then
			// front particles.
			StartDrawing(url_base);
			// Select atlas
			cur_atlas = atlas[0];

			// The grid is skipped entirely when main_bg_fade is zero or below.
			if(main_bg_fade > 0) DrawGrid(main_bg_fade);
			DrawParticlesBack();

			DrawBlocks();

			DrawParticlesFront();
			// Multi-stage particles are updated here, after every particle draw of the base pass
			// and before that pass is closed.
			UpdateMultiStageParticles();
			EndDrawing();

			// The add pass and the later passes reuse cur_atlas as set in the base pass; it is not
			// selected again.
			StartDrawing(url_add);
			DrawParticlesAdd();
			DrawBlocksAdd();
			EndDrawing();

			StartDrawing(url_base2);
			// The Frames.Length check keeps the modulo below from dividing by zero when the clip
			// has no frames.
			if(gif_fade > 0f && game_manager.gif_clip.Frames.Length > 0) {
				gif_frame_timer += FRAMETIME_ACTUAL;
				// Frames step every 0.125 of accumulated frame time, and subtracting keeps the
				// remainder: a timer of 0.15 advances one frame and keeps 0.025. Only one frame is
				// advanced per call, even if the timer holds more than 0.25.
				if(gif_frame_timer >= 0.125f) {
					gif_frame_timer -= 0.125f;
					gif_frame = (gif_frame + 1) % game_manager.gif_clip.Frames.Length;
					// The texture is set only when the frame index changes. The first frame shown
					// after gif_fade rises is therefore whatever texture url_base2 already held.
					url_base2.SetTexture(game_manager.gif_clip.Frames[gif_frame]);
				}
				Vector2 v;
				v.x = 0f;
				v.y = -190f;
				// With a ui_ratio of 1 the size argument is 260 - 5 = 255.
				DrawTileFull(v, UnityCamera.ui_ratio * 260f - 5f, 255, C_white, gif_fade);
			}
			EndDrawing();

			StartDrawing(url_overlay);
			// ui_bg_fade moves toward 1 or 0 by FRAMETIME_ACTUAL per call and is clamped to the
			// range 0 to 1; with a frame time of 0.02 it takes 50 frames to fade fully in.
			if(ui_bg) ui_bg_fade = Mathf.Min(1f, ui_bg_fade + FRAMETIME_ACTUAL);
			else ui_bg_fade = Mathf.Max(0f, ui_bg_fade - FRAMETIME_ACTUAL);
			// ui_bg is cleared every frame, so other code must set it again each frame to keep the
			// background; once it stops, the fade runs back down.
			ui_bg = false;
			if(ui_bg_fade > 0f) {
				// An 800 by 800 solid box at Vector2.zero whose alpha is capped at 0.9 even at
				// full fade.
				DrawQuadUI(Vector2.zero, 800f, 800f, C_bg, ui_bg_fade * 0.9f, (int)AtlasIndex0.BOX_SOLID0);
			}
			// hide_ui hides only ui_front; the background box above is still drawn.
			if(!hide_ui) ui_front.Draw();
			EndDrawing();
		}

		// Debug stuff
		public void DrawDebug() {
			Vector2 v;
			v.y = UI_BOTTOM - 20;
			v.x = 0;
			for(int p = 0; p < DBG_MAX; p++) {
				DrawQuadUI(v + Vector2.right * (-250 + p), 0.8f, dbg_graph[p] * 50, C_hi2, 1.5f, (int)AtlasIndex0.BOX_SOLID0);
			}
		}


		/// <summary>
		/// Adds amt to row r and spreads a weaker amount to both neighbours by recursion. Each step
		/// passes on amt * 0.55 - 0.1 times a random 0.8 to 1.1. An amt of 1 therefore gives
		/// neighbours about 0.36 to 0.5 and the next rows about 0.08 to 0.19, and the spread stops
		/// once the value drops to zero or below. Every call spreads both ways, so flash bounces
		/// back into rows already visited, the starting row gets more than amt, and the number of
		/// calls doubles per level. r must be in the range 0 to ROWS-1.
		/// </summary>
		public void AddRowFlash(int r, float amt) {
			row_flash[r] += amt;
			amt *= 0.55f;
			amt -= 0.1f;
			if(amt > 0f) {
				if(r > 0) AddRowFlash(r - 1, amt * Random.Range(0.8f, 1.1f));
				else row_flash[r] += amt * Random.Range(0.3f, 0.5f);
				if(r < ROWS - 1) AddRowFlash(r + 1, amt * Random.Range(0.8f, 1.1f));
				else row_flash[r] += amt * Random.Range(0.3f, 0.5f);
			}
		}
		/// <summary>
		/// Decays each positive row flash and randomly sparks nearby rows. Above 1 the decay is
		/// proportional, 0.7 times the value per unit of frame time, so a value of 2 with a frame
		/// time of 0.02 loses 0.028; at 1 or below it drops a flat 0.7 per unit of frame time.
		/// Values are not clamped and may dip just below zero, after which the row is skipped until
		/// it is flashed again.
		/// </summary>
		public void UpdateRowFlash() {
			for(int r = 0; r < ROWS; r++) {
				if(row_flash[r] > 0f) {
					if(row_flash[r] > 1f) {
						row_flash[r] -= (FRAMETIME_ACTUAL * 0.7f) * row_flash[r];
					} else {
						row_flash[r] -= (FRAMETIME_ACTUAL * 0.7f);
					}
					// Each of the two spark checks fires with chance 0.025 * FRAMETIME_RATIO.
					// Sparks to higher rows land on rows this loop has not reached yet, so they
					// already decay in this call; sparks to lower rows wait for the next call. The
					// r + 3 and r - 3 branches need ROWS to be at least 4.
					if(Random.value < (0.025f * FRAMETIME_RATIO)) {
						if(r > 0) {
							// A spark two rows away adds 0.15 and one row away adds 0.1, while the
							// edge fallback adds 0.05 to the row itself.
							if(r > 1 && Random.value < 0.5f) row_flash[r - 2] += 0.15f;
							else row_flash[r - 1] += 0.1f;
						} else {
							// Row 0 has no row below it, so it may spark three rows above instead.
							if(Random.value < 0.5f) row_flash[r + 3] += 0.1f;
							else row_flash[r] += 0.05f;
						}
					}
					// This check mirrors the one above toward higher rows. The two checks are
					// independent, so one row can spark both ways in the same call.
					if(Random.value < (0.025f * FRAMETIME_RATIO)) {
						if(r < ROWS - 1) {
							if(r < ROWS - 2 && Random.value < 0.5f) row_flash[r + 2] += 0.15f;
							else row_flash[r + 1] += 0.1f;
						} else {
							// The last row mirrors row 0 and may spark three rows below.
							if(Random.value < 0.5f) row_flash[r - 3] += 0.1f;
							else row_flash[r] += 0.05f;
						}
					}
				}
			}
		}

		/// <summary>
		/// Turns audio.vol_bands into a per-cell intensity grid stored column by column at index
		/// col * ROWS + row. Each column mixes its own band with a quarter of each neighbour; at
		/// the first and last column the single neighbour is counted twice instead. The sum is
		/// divided by 0.22, so bands all at 0.1 give 0.15 / 0.22, about 0.68. vol_bands needs at
		/// least COLS entries, and COLS must be at least 2 for the edge reads.
		/// </summary>
		public void UpdateGridVol() {
			float norm = 0.22f;
			float v;
			for(int col = 0; col < COLS; col++) {
				v = audio.vol_bands[col];
				if(col > 0) v += audio.vol_bands[col - 1] * 0.25f;
				else v += audio.vol_bands[col + 1] * 0.25f;
				if(col < COLS - 1) v += audio.vol_bands[col + 1] * 0.25f;
				else v += audio.vol_bands[col - 1] * 0.25f;				
				v /= norm;
				for(int row = 0; row < ROWS; row++) {
					// The threshold for a row is (row+1)/ROWS. For example, a normalised v of 0.5
					// lights rows 0 through 6.
					float rth = (row + 1) / (float)ROWS;
					if(v > rth) {
						// A cell above its threshold is reset to a random 1.5 to 2.5 and given a
						// new random fade rate, and both are re-rolled every frame it stays lit.
						grid_vol[(col * ROWS) + row] = Random.Range(1.5f, 2.5f);
						grid_fade[(col * ROWS) + row] = Random.Range(0.06f, 0.12f);
					} else {
						// Unlit cells fall by their stored fade rate times FRAMETIME_RATIO. There
						// is no floor, so a cell that stays unlit keeps going further negative.
						grid_vol[(col * ROWS) + row] -= grid_fade[(col * ROWS) + row] * FRAMETIME_RATIO;
					}
				}
			}
		}
	}
}
