/*
 * Fills a FontInfo with a fixed glyph table for one bitmap font, captures part of the screen as a
 * texture, shares that texture, and sends analytics events. InitCharInfo0 sets the font-wide
 * metrics and then zeroes every glyph entry. It then writes rectangles, offsets and advances for
 * indices 32 to 126, the printable ASCII range, leaving a few of those indices at zero.
 * ScreenshotForSharing starts the CRTakeScreenshot coroutine on game_manager, and that coroutine
 * converts a rectangle given in camera units into screen pixels. It stores the captured texture in
 * ss_tex, which ShareScreenshotAndMessage later reads, so the capture has to finish before
 * sharing. The two analytics methods pass an event name, with at most one key and value, straight
 * to Unity Analytics.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Ralvelia
{
	public partial class RGame
	{
		/// <summary>
		/// Initializes default fonts from a hard-coded set of pixel offsets and unique ids
		/// </summary>
		/// <param name="font_info">Font info.</param>
		public void InitCharInfo0(FontInfo font_info)
		{
			// The atlas that the glyph rectangles point into is 700 by 700. Every x + width and y
			// + height below stays inside it: entry 59 reaches 663 + 34 = 697 across, and entry 58
			// reaches 628 + 66 = 694 down.
			font_info.char_res_w = 700;
			font_info.char_res_h = 700;
			// Most capitals and digits below use yoffset 22 and height 89, so they end at row 111,
			// one more than char_base. Entries reaching below that, such as 44, 103 and 106, end
			// at 130 or 133, which is within or just past char_height.
			font_info.char_height = 132;
			font_info.char_base = 110;
           
			// Every entry is cleared first, so any index not assigned below ends up all zero
			// instead of keeping values from an earlier use of the same FontInfo. This covers
			// everything under 32, plus 64, 92, 94 and 123 to 125. The loop needs char_infos to
			// hold at least NUM_TEXT_CHARS entries, and the writes below need at least 127, up to
			// index 126.
			for (int i = 0; i < FontInfo.NUM_TEXT_CHARS; i++)
			{
				font_info.char_infos[i].x = 0;
				font_info.char_infos[i].y = 0;
				font_info.char_infos[i].width = 0;
				font_info.char_infos[i].height = 0;
				font_info.char_infos[i].xoffset = 0;
				font_info.char_infos[i].yoffset = 0;
				font_info.char_infos[i].xadvance = 0;
			}
           
			// The space entry is only a 5 by 3 rectangle placed at yoffset 130, which is 2 rows
			// above char_height. Its xadvance of 35 therefore does the real work, moving the pen
			// without drawing anything noticeable.
			font_info.char_infos[32].x = 53;
			font_info.char_infos[32].y = 106;
			font_info.char_infos[32].width = 5;
			font_info.char_infos[32].height = 3;
			font_info.char_infos[32].xoffset = -2;
			font_info.char_infos[32].yoffset = 130;
			font_info.char_infos[32].xadvance = 35;
           
			// Here xoffset + width = 3 + 38 = 41 exceeds the xadvance of 27, so the rectangle
			// extends past the advance. Many entries in this table do the same, so the rectangles
			// of neighbouring glyphs can overlap when a string is laid out.
			font_info.char_infos[33].x = 206;
			font_info.char_infos[33].y = 476;
			font_info.char_infos[33].width = 38;
			font_info.char_infos[33].height = 89;
			font_info.char_infos[33].xoffset = 3;
			font_info.char_infos[33].yoffset = 22;
			font_info.char_infos[33].xadvance = 27;
           
			font_info.char_infos[34].x = 555;
			font_info.char_infos[34].y = 644;
			font_info.char_infos[34].width = 44;
			font_info.char_infos[34].height = 31;
			font_info.char_infos[34].xoffset = 14;
			font_info.char_infos[34].yoffset = 22;
			font_info.char_infos[34].xadvance = 44;
           
			// Entry 35 starts at yoffset 23 rather than 22 and is 87 tall, so it ends at 110. That
			// is one row above the capitals that end at 111.
			font_info.char_infos[35].x = 326;
			font_info.char_infos[35].y = 470;
			font_info.char_infos[35].width = 72;
			font_info.char_infos[35].height = 87;
			font_info.char_infos[35].xoffset = 8;
			font_info.char_infos[35].yoffset = 23;
			font_info.char_infos[35].xadvance = 71;
           
			// Entry 36 is 104 tall from yoffset 14, so it reaches 8 rows higher and 7 rows lower
			// than a standard 89-high capital.
			font_info.char_infos[36].x = 53;
			font_info.char_infos[36].y = 0;
			font_info.char_infos[36].width = 67;
			font_info.char_infos[36].height = 104;
			font_info.char_infos[36].xoffset = 5;
			font_info.char_infos[36].yoffset = 14;
			font_info.char_infos[36].xadvance = 60;
           
			// Entry 37 has the widest advance of the punctuation entries, 95, against an 89-wide
			// rectangle shifted 11 right. Its rectangle ends at 11 + 89 = 100, just past that
			// advance.
			font_info.char_infos[37].x = 0;
			font_info.char_infos[37].y = 112;
			font_info.char_infos[37].width = 89;
			font_info.char_infos[37].height = 89;
			font_info.char_infos[37].xoffset = 11;
			font_info.char_infos[37].yoffset = 22;
			font_info.char_infos[37].xadvance = 95;
           
			font_info.char_infos[38].x = 400;
			font_info.char_infos[38].y = 468;
			font_info.char_infos[38].width = 61;
			font_info.char_infos[38].height = 86;
			font_info.char_infos[38].xoffset = 4;
			font_info.char_infos[38].yoffset = 25;
			font_info.char_infos[38].xadvance = 60;
           
			font_info.char_infos[39].x = 601;
			font_info.char_infos[39].y = 643;
			font_info.char_infos[39].width = 25;
			font_info.char_infos[39].height = 31;
			font_info.char_infos[39].xoffset = 14;
			font_info.char_infos[39].yoffset = 22;
			font_info.char_infos[39].xadvance = 25;
           
			// Entries 40 and 41 share width 42, height 99 and yoffset 17, and differ only in
			// xoffset: 4 here and -2 on the next entry. The negative value places that rectangle
			// two units left of the pen position. Both advance 27.
			font_info.char_infos[40].x = 191;
			font_info.char_infos[40].y = 0;
			font_info.char_infos[40].width = 42;
			font_info.char_infos[40].height = 99;
			font_info.char_infos[40].xoffset = 4;
			font_info.char_infos[40].yoffset = 17;
			font_info.char_infos[40].xadvance = 27;
           
			font_info.char_infos[41].x = 235;
			font_info.char_infos[41].y = 0;
			font_info.char_infos[41].width = 42;
			font_info.char_infos[41].height = 99;
			font_info.char_infos[41].xoffset = -2;
			font_info.char_infos[41].yoffset = 17;
			font_info.char_infos[41].xadvance = 27;
           
			font_info.char_infos[42].x = 555;
			font_info.char_infos[42].y = 601;
			font_info.char_infos[42].width = 44;
			font_info.char_infos[42].height = 41;
			font_info.char_infos[42].xoffset = 12;
			font_info.char_infos[42].yoffset = 22;
			font_info.char_infos[42].xadvance = 42;
           
			// Entry 43 starts at yoffset 38 and is 53 tall, so it is centred lower than capitals
			// and ends at 91.
			font_info.char_infos[43].x = 495;
			font_info.char_infos[43].y = 625;
			font_info.char_infos[43].width = 58;
			font_info.char_infos[43].height = 53;
			font_info.char_infos[43].xoffset = 9;
			font_info.char_infos[43].yoffset = 38;
			font_info.char_infos[43].xadvance = 59;
           
			// Entries 44 and 46 both start at yoffset 90 and advance 23. Entry 44 is 40 tall and
			// ends at 130, 20 below char_base, while entry 46 is 21 tall and ends at 111, the same
			// row as the capitals.
			font_info.char_infos[44].x = 601;
			font_info.char_infos[44].y = 601;
			font_info.char_infos[44].width = 25;
			font_info.char_infos[44].height = 40;
			font_info.char_infos[44].xoffset = 1;
			font_info.char_infos[44].yoffset = 90;
			font_info.char_infos[44].xadvance = 23;
            
			// Entry 45 is a 39 by 16 bar at yoffset 70, so it spans rows 70 to 86 in the middle of
			// the line.
			font_info.char_infos[45].x = 22;
			font_info.char_infos[45].y = 636;
			font_info.char_infos[45].width = 39;
			font_info.char_infos[45].height = 16;
			font_info.char_infos[45].xoffset = 5;
			font_info.char_infos[45].yoffset = 70;
			font_info.char_infos[45].xadvance = 37;
           
			font_info.char_infos[46].x = 525;
			font_info.char_infos[46].y = 601;
			font_info.char_infos[46].width = 25;
			font_info.char_infos[46].height = 21;
			font_info.char_infos[46].xoffset = 1;
			font_info.char_infos[46].yoffset = 90;
			font_info.char_infos[46].xadvance = 23;
           
			// Entry 47 is 74 wide with xoffset -2 but advances only 53, so its rectangle spills 19
			// units past the advance.
			font_info.char_infos[47].x = 327;
			font_info.char_infos[47].y = 0;
			font_info.char_infos[47].width = 74;
			font_info.char_infos[47].height = 97;
			font_info.char_infos[47].xoffset = -2;
			font_info.char_infos[47].yoffset = 18;
			font_info.char_infos[47].xadvance = 53;
           
			// Every digit entry from 48 to 57 has xadvance 59. Numbers with the same count of
			// digits therefore advance the same total distance whichever digits they contain.
			// Their widths vary from 40 to 73, and the offsets differ to match.
			font_info.char_infos[48].x = 210;
			font_info.char_infos[48].y = 288;
			font_info.char_infos[48].width = 67;
			font_info.char_infos[48].height = 89;
			font_info.char_infos[48].xoffset = 4;
			font_info.char_infos[48].yoffset = 22;
			font_info.char_infos[48].xadvance = 59;
           
			// Entry 49 is only 40 wide but is shifted 21 right, so it still sits inside the shared
			// 59 advance: 21 + 40 = 61.
			font_info.char_infos[49].x = 654;
			font_info.char_infos[49].y = 0;
			font_info.char_infos[49].width = 40;
			font_info.char_infos[49].height = 89;
			font_info.char_infos[49].xoffset = 21;
			font_info.char_infos[49].yoffset = 22;
			font_info.char_infos[49].xadvance = 59;
           
			font_info.char_infos[50].x = 626;
            font_info.char_infos[50].y = 91;
            font_info.char_infos[50].width = 70;
			font_info.char_infos[50].height = 89;
			font_info.char_infos[50].xoffset = 2;
			font_info.char_infos[50].yoffset = 22;
			font_info.char_infos[50].xadvance = 59;
           
			font_info.char_infos[51].x = 427;
			font_info.char_infos[51].y = 190;
			font_info.char_infos[51].width = 68;
			font_info.char_infos[51].height = 89;
			font_info.char_infos[51].xoffset = 4;
			font_info.char_infos[51].yoffset = 22;
			font_info.char_infos[51].xadvance = 59;
           
			font_info.char_infos[52].x = 215;
			font_info.char_infos[52].y = 195;
			font_info.char_infos[52].width = 69;
			font_info.char_infos[52].height = 89;
			font_info.char_infos[52].xoffset = 2;
			font_info.char_infos[52].yoffset = 22;
			font_info.char_infos[52].xadvance = 59;
           
			font_info.char_infos[53].x = 624;
			font_info.char_infos[53].y = 273;
			font_info.char_infos[53].width = 67;
			font_info.char_infos[53].height = 89;
			font_info.char_infos[53].xoffset = 4;
			font_info.char_infos[53].yoffset = 22;
			font_info.char_infos[53].xadvance = 59;
           
			font_info.char_infos[54].x = 567;
			font_info.char_infos[54].y = 182;
			font_info.char_infos[54].width = 68;
			font_info.char_infos[54].height = 89;
			font_info.char_infos[54].xoffset = 4;
			font_info.char_infos[54].yoffset = 22;
			font_info.char_infos[54].xadvance = 59;
           
			font_info.char_infos[55].x = 332;
			font_info.char_infos[55].y = 99;
			font_info.char_infos[55].width = 73;
			font_info.char_infos[55].height = 89;
			font_info.char_infos[55].xoffset = 2;
			font_info.char_infos[55].yoffset = 22;
			font_info.char_infos[55].xadvance = 59;
           
			font_info.char_infos[56].x = 555;
			font_info.char_infos[56].y = 273;
			font_info.char_infos[56].width = 67;
			font_info.char_infos[56].height = 89;
			font_info.char_infos[56].xoffset = 4;
			font_info.char_infos[56].yoffset = 22;
			font_info.char_infos[56].xadvance = 59;
           
			font_info.char_infos[57].x = 497;
			font_info.char_infos[57].y = 182;
			font_info.char_infos[57].width = 68;
			font_info.char_infos[57].height = 89;
			font_info.char_infos[57].xoffset = 4;
			font_info.char_infos[57].yoffset = 22;
			font_info.char_infos[57].xadvance = 59;
           
			// Entries 58 and 59 both start at yoffset 44 and are 34 wide. Entry 58 is 66 tall and
			// ends at 110, while entry 59 is 86 tall and ends at 130, extending below the baseline
			// rows of the other glyphs.
			font_info.char_infos[58].x = 333;
			font_info.char_infos[58].y = 628;
			font_info.char_infos[58].width = 34;
			font_info.char_infos[58].height = 66;
			font_info.char_infos[58].xoffset = 2;
			font_info.char_infos[58].yoffset = 44;
			font_info.char_infos[58].xadvance = 26;
           
			font_info.char_infos[59].x = 663;
			font_info.char_infos[59].y = 364;
			font_info.char_infos[59].width = 34;
			font_info.char_infos[59].height = 86;
			font_info.char_infos[59].xoffset = 3;
			font_info.char_infos[59].yoffset = 44;
			font_info.char_infos[59].xadvance = 27;
           
			// Entries 60 and 62 share size 61 by 61, yoffset 36 and advance 60. Only the atlas x
			// and xoffset differ (10 here, 6 on entry 62), which shifts each shape toward the side
			// it points from.
			font_info.char_infos[60].x = 432;
			font_info.char_infos[60].y = 628;
			font_info.char_infos[60].width = 61;
			font_info.char_infos[60].height = 61;
			font_info.char_infos[60].xoffset = 10;
			font_info.char_infos[60].yoffset = 36;
			font_info.char_infos[60].xadvance = 60;
           
			// Entry 61 is 60 by 31 at yoffset 49, so it occupies rows 49 to 80, inside the
			// vertical span of entries 60 and 62.
			font_info.char_infos[61].x = 628;
			font_info.char_infos[61].y = 601;
			font_info.char_infos[61].width = 60;
			font_info.char_infos[61].height = 31;
			font_info.char_infos[61].xoffset = 8;
			font_info.char_infos[61].yoffset = 49;
			font_info.char_infos[61].xadvance = 59;
           
			font_info.char_infos[62].x = 369;
			font_info.char_infos[62].y = 628;
			font_info.char_infos[62].width = 61;
			font_info.char_infos[62].height = 61;
			font_info.char_infos[62].xoffset = 6;
			font_info.char_infos[62].yoffset = 36;
			font_info.char_infos[62].xadvance = 60;
           
			// Entry 63 advances 55, slightly less than most capitals, with xoffset 6 and width 62.
			// Its rectangle therefore ends 13 units past the advance.
			font_info.char_infos[63].x = 0;
			font_info.char_infos[63].y = 476;
			font_info.char_infos[63].width = 62;
			font_info.char_infos[63].height = 89;
			font_info.char_infos[63].xoffset = 6;
			font_info.char_infos[63].yoffset = 22;
			font_info.char_infos[63].xadvance = 55;
           
			// Index 64 is skipped and keeps the zeros from the reset loop, so it draws an empty
			// rectangle and advances zero.
			font_info.char_infos[65].x = 68;
			font_info.char_infos[65].y = 385;
			font_info.char_infos[65].width = 66;
			font_info.char_infos[65].height = 89;
			// A negative xoffset of -3 appears here and again on entries 88 and 120. These glyphs
			// start 3 units left of the pen.
			font_info.char_infos[65].xoffset = -3;
			font_info.char_infos[65].yoffset = 22;
			font_info.char_infos[65].xadvance = 59;
           
			font_info.char_infos[66].x = 144;
			font_info.char_infos[66].y = 197;
			font_info.char_infos[66].width = 69;
			font_info.char_infos[66].height = 89;
			font_info.char_infos[66].xoffset = 3;
			font_info.char_infos[66].yoffset = 22;
			font_info.char_infos[66].xadvance = 60;
           
			font_info.char_infos[67].x = 348;
			font_info.char_infos[67].y = 283;
			font_info.char_infos[67].width = 67;
			font_info.char_infos[67].height = 89;
			font_info.char_infos[67].xoffset = 4;
			font_info.char_infos[67].yoffset = 22;
			font_info.char_infos[67].xadvance = 59;
           
			font_info.char_infos[68].x = 480;
			font_info.char_infos[68].y = 91;
			font_info.char_infos[68].width = 71;
			font_info.char_infos[68].height = 89;
			font_info.char_infos[68].xoffset = 2;
			font_info.char_infos[68].yoffset = 22;
			font_info.char_infos[68].xadvance = 60;
           
			font_info.char_infos[69].x = 204;
			font_info.char_infos[69].y = 385;
			font_info.char_infos[69].width = 65;
			font_info.char_infos[69].height = 89;
			font_info.char_infos[69].xoffset = 2;
			font_info.char_infos[69].yoffset = 22;
			font_info.char_infos[69].xadvance = 52;
           
			font_info.char_infos[70].x = 271;
			font_info.char_infos[70].y = 379;
			font_info.char_infos[70].width = 64;
			font_info.char_infos[70].height = 89;
			font_info.char_infos[70].xoffset = 3;
			font_info.char_infos[70].yoffset = 22;
			font_info.char_infos[70].xadvance = 49;
           
			font_info.char_infos[71].x = 357;
			font_info.char_infos[71].y = 190;
			font_info.char_infos[71].width = 68;
			font_info.char_infos[71].height = 89;
			font_info.char_infos[71].xoffset = 5;
			font_info.char_infos[71].yoffset = 22;
			font_info.char_infos[71].xadvance = 61;
           
			// Capitals such as 72, 80, 82 and 85 share height 89 and yoffset 22, and mostly
			// advance 59 or 60. Their widths range from 65 to 79.
			font_info.char_infos[72].x = 553;
			font_info.char_infos[72].y = 91;
			font_info.char_infos[72].width = 71;
			font_info.char_infos[72].height = 89;
			font_info.char_infos[72].xoffset = 3;
			font_info.char_infos[72].yoffset = 22;
			font_info.char_infos[72].xadvance = 60;
           
			font_info.char_infos[73].x = 165;
			font_info.char_infos[73].y = 476;
			font_info.char_infos[73].width = 39;
			font_info.char_infos[73].height = 89;
			font_info.char_infos[73].xoffset = 2;
			font_info.char_infos[73].yoffset = 22;
			font_info.char_infos[73].xadvance = 27;
           
			font_info.char_infos[74].x = 279;
			font_info.char_infos[74].y = 286;
			font_info.char_infos[74].width = 67;
			font_info.char_infos[74].height = 89;
			font_info.char_infos[74].xoffset = 3;
			font_info.char_infos[74].yoffset = 22;
			font_info.char_infos[74].xadvance = 56;
           
			font_info.char_infos[75].x = 255;
			font_info.char_infos[75].y = 101;
			font_info.char_infos[75].width = 75;
			font_info.char_infos[75].height = 89;
			font_info.char_infos[75].xoffset = 2;
			font_info.char_infos[75].yoffset = 22;
			font_info.char_infos[75].xadvance = 60;
           
			font_info.char_infos[76].x = 115;
			font_info.char_infos[76].y = 476;
			font_info.char_infos[76].width = 48;
			font_info.char_infos[76].height = 89;
			font_info.char_infos[76].xoffset = 2;
			font_info.char_infos[76].yoffset = 22;
			font_info.char_infos[76].xadvance = 45;
           
			// Entries 77 and 87 are the widest capitals, at 98 and 102. Their advances of 87 and
			// 94 stay below their xoffset + width (101 and 113), so both overhang the next glyph's
			// position.
			font_info.char_infos[77].x = 554;
			font_info.char_infos[77].y = 0;
			font_info.char_infos[77].width = 98;
			font_info.char_infos[77].height = 89;
			font_info.char_infos[77].xoffset = 3;
			font_info.char_infos[77].yoffset = 22;
			font_info.char_infos[77].xadvance = 87;
           
			font_info.char_infos[78].x = 174;
			font_info.char_infos[78].y = 104;
			font_info.char_infos[78].width = 79;
			font_info.char_infos[78].height = 89;
			font_info.char_infos[78].xoffset = 3;
			font_info.char_infos[78].yoffset = 22;
			font_info.char_infos[78].xadvance = 68;
           
			font_info.char_infos[79].x = 486;
			font_info.char_infos[79].y = 281;
			font_info.char_infos[79].width = 67;
			font_info.char_infos[79].height = 89;
			font_info.char_infos[79].xoffset = 5;
			font_info.char_infos[79].yoffset = 22;
			font_info.char_infos[79].xadvance = 60;
           
			font_info.char_infos[80].x = 72;
			font_info.char_infos[80].y = 203;
			font_info.char_infos[80].width = 70;
			font_info.char_infos[80].height = 89;
			font_info.char_infos[80].xoffset = 3;
			font_info.char_infos[80].yoffset = 22;
			font_info.char_infos[80].xadvance = 59;
           
			// Entry 81 is 102 tall rather than 89, so from yoffset 22 it ends at 124. It reaches
			// 13 rows below the other capitals while starting at the same top.
			font_info.char_infos[81].x = 122;
			font_info.char_infos[81].y = 0;
			font_info.char_infos[81].width = 67;
			font_info.char_infos[81].height = 102;
			font_info.char_infos[81].xoffset = 5;
			font_info.char_infos[81].yoffset = 22;
			font_info.char_infos[81].xadvance = 60;
           
			font_info.char_infos[82].x = 286;
			font_info.char_infos[82].y = 192;
			font_info.char_infos[82].width = 69;
			font_info.char_infos[82].height = 89;
			font_info.char_infos[82].xoffset = 3;
			font_info.char_infos[82].yoffset = 22;
			font_info.char_infos[82].xadvance = 60;
           
			font_info.char_infos[83].x = 417;
			font_info.char_infos[83].y = 281;
			font_info.char_infos[83].width = 67;
			font_info.char_infos[83].height = 89;
			font_info.char_infos[83].xoffset = 5;
			font_info.char_infos[83].yoffset = 22;
			font_info.char_infos[83].xadvance = 60;
           
			// Entry 84 is 56 wide with xoffset 10, so it ends at 66 against an advance of 46. This
			// is the largest overhang among capitals except 77 and 87.
			font_info.char_infos[84].x = 637;
			font_info.char_infos[84].y = 182;
			font_info.char_infos[84].width = 56;
			font_info.char_infos[84].height = 89;
			font_info.char_infos[84].xoffset = 10;
			font_info.char_infos[84].yoffset = 22;
			font_info.char_infos[84].xadvance = 46;
           
			font_info.char_infos[85].x = 0;
			font_info.char_infos[85].y = 203;
			font_info.char_infos[85].width = 70;
			font_info.char_infos[85].height = 89;
			font_info.char_infos[85].xoffset = 4;
			font_info.char_infos[85].yoffset = 22;
			font_info.char_infos[85].xadvance = 60;
           
			font_info.char_infos[86].x = 469;
			font_info.char_infos[86].y = 372;
			font_info.char_infos[86].width = 63;
			font_info.char_infos[86].height = 89;
			font_info.char_infos[86].xoffset = 13;
			font_info.char_infos[86].yoffset = 22;
			font_info.char_infos[86].xadvance = 56;
           
			font_info.char_infos[87].x = 450;
			font_info.char_infos[87].y = 0;
			font_info.char_infos[87].width = 102;
			font_info.char_infos[87].height = 89;
			font_info.char_infos[87].xoffset = 11;
			font_info.char_infos[87].yoffset = 22;
			font_info.char_infos[87].xadvance = 94;
           
			font_info.char_infos[88].x = 91;
			font_info.char_infos[88].y = 106;
			font_info.char_infos[88].width = 81;
			font_info.char_infos[88].height = 89;
			font_info.char_infos[88].xoffset = -3;
			font_info.char_infos[88].yoffset = 22;
			font_info.char_infos[88].xadvance = 60;
           
			font_info.char_infos[89].x = 599;
			font_info.char_infos[89].y = 364;
			font_info.char_infos[89].width = 62;
			font_info.char_infos[89].height = 89;
			font_info.char_infos[89].xoffset = 12;
			font_info.char_infos[89].yoffset = 22;
			font_info.char_infos[89].xadvance = 53;
           
			font_info.char_infos[90].x = 407;
			font_info.char_infos[90].y = 99;
			font_info.char_infos[90].width = 71;
			font_info.char_infos[90].height = 89;
			font_info.char_infos[90].xoffset = 1;
			font_info.char_infos[90].yoffset = 22;
			font_info.char_infos[90].xadvance = 56;
           
			// Entries 91 and 93 are 98 and 97 tall, starting at yoffsets 17 and 18, so both end at
			// 115. Their xoffsets of 1 and -2 mirror each other, as the parenthesis entries do.
			font_info.char_infos[91].x = 279;
			font_info.char_infos[91].y = 0;
			font_info.char_infos[91].width = 46;
			font_info.char_infos[91].height = 98;
			font_info.char_infos[91].xoffset = 1;
			font_info.char_infos[91].yoffset = 17;
			font_info.char_infos[91].xadvance = 28;
           
			// Index 92 is skipped and stays all zero from the reset loop.
			font_info.char_infos[93].x = 403;
			font_info.char_infos[93].y = 0;
			font_info.char_infos[93].width = 45;
			font_info.char_infos[93].height = 97;
			font_info.char_infos[93].xoffset = -2;
			font_info.char_infos[93].yoffset = 18;
			font_info.char_infos[93].xadvance = 28;
           
			// Index 94 is skipped. Entry 95 is a 47 by 6 strip at yoffset 109, ending at 115, just
			// below the bottom row of the capitals.
			font_info.char_infos[95].x = 497;
			font_info.char_infos[95].y = 273;
			font_info.char_infos[95].width = 47;
			font_info.char_infos[95].height = 6;
			font_info.char_infos[95].xoffset = 3;
			font_info.char_infos[95].yoffset = 109;
			font_info.char_infos[95].xadvance = 53;
           
			// Entry 96 is a 20 by 19 mark at the top of the line, yoffset 22, shifted 15 right
			// inside its advance of 24.
			font_info.char_infos[96].x = 0;
			font_info.char_infos[96].y = 636;
			font_info.char_infos[96].width = 20;
			font_info.char_infos[96].height = 19;
			font_info.char_infos[96].xoffset = 15;
			font_info.char_infos[96].yoffset = 22;
			font_info.char_infos[96].xadvance = 24;
           
			// Lowercase entries without ascenders or descenders use yoffset 44 and height 67, so
			// they end at 111, the same bottom row as the capitals, and start 22 rows lower.
			font_info.char_infos[97].x = 138;
			font_info.char_infos[97].y = 567;
			font_info.char_infos[97].width = 63;
			font_info.char_infos[97].height = 67;
			font_info.char_infos[97].xoffset = 4;
			font_info.char_infos[97].yoffset = 44;
			font_info.char_infos[97].xadvance = 58;
           
			// Lowercase entries with ascenders, such as 98, 100, 104 and 107, reuse the capitals'
			// yoffset 22 and height 89. They line up with the capitals top and bottom.
			font_info.char_infos[98].x = 534;
			font_info.char_infos[98].y = 372;
			font_info.char_infos[98].width = 63;
			font_info.char_infos[98].height = 89;
			font_info.char_infos[98].xoffset = 3;
			font_info.char_infos[98].yoffset = 22;
			font_info.char_infos[98].xadvance = 58;
           
			font_info.char_infos[99].x = 461;
			font_info.char_infos[99].y = 556;
			font_info.char_infos[99].width = 62;
			font_info.char_infos[99].height = 67;
			font_info.char_infos[99].xoffset = 4;
			font_info.char_infos[99].yoffset = 44;
			font_info.char_infos[99].xadvance = 58;
           
			font_info.char_infos[100].x = 70;
			font_info.char_infos[100].y = 294;
			font_info.char_infos[100].width = 68;
			font_info.char_infos[100].height = 89;
			font_info.char_infos[100].xoffset = 4;
			font_info.char_infos[100].yoffset = 22;
			font_info.char_infos[100].xadvance = 58;
           
			font_info.char_infos[101].x = 203;
			font_info.char_infos[101].y = 567;
			font_info.char_infos[101].width = 63;
			font_info.char_infos[101].height = 67;
			font_info.char_infos[101].xoffset = 4;
			font_info.char_infos[101].yoffset = 44;
			font_info.char_infos[101].xadvance = 59;
           
			font_info.char_infos[102].x = 64;
			font_info.char_infos[102].y = 476;
			font_info.char_infos[102].width = 49;
			font_info.char_infos[102].height = 89;
			font_info.char_infos[102].xoffset = 5;
			font_info.char_infos[102].yoffset = 22;
			font_info.char_infos[102].xadvance = 34;
           
			// Entry 103 combines the lowercase yoffset 44 with the full 89 height, so it extends
			// 22 rows below where entry 97 ends.
			font_info.char_infos[103].x = 0;
			font_info.char_infos[103].y = 385;
			font_info.char_infos[103].width = 66;
			font_info.char_infos[103].height = 89;
			font_info.char_infos[103].xoffset = 2;
			font_info.char_infos[103].yoffset = 44;
			font_info.char_infos[103].xadvance = 58;
           
			font_info.char_infos[104].x = 337;
			font_info.char_infos[104].y = 377;
			font_info.char_infos[104].width = 64;
			font_info.char_infos[104].height = 89;
			font_info.char_infos[104].xoffset = 3;
			font_info.char_infos[104].yoffset = 22;
			font_info.char_infos[104].xadvance = 58;
           
			font_info.char_infos[105].x = 286;
			font_info.char_infos[105].y = 470;
			font_info.char_infos[105].width = 38;
			font_info.char_infos[105].height = 88;
			font_info.char_infos[105].xoffset = 3;
			font_info.char_infos[105].yoffset = 23;
			font_info.char_infos[105].xadvance = 27;
           
			// Entry 106 has the largest negative xoffset in the table, -10, and is 110 tall from
			// yoffset 23. Like the descender entries it ends at 133, and it sits at the atlas
			// origin.
			font_info.char_infos[106].x = 0;
			font_info.char_infos[106].y = 0;
			font_info.char_infos[106].width = 51;
			font_info.char_infos[106].height = 110;
			font_info.char_infos[106].xoffset = -10;
			font_info.char_infos[106].yoffset = 23;
			font_info.char_infos[106].xadvance = 27;
           
			font_info.char_infos[107].x = 0;
			font_info.char_infos[107].y = 294;
			font_info.char_infos[107].width = 68;
			font_info.char_infos[107].height = 89;
			font_info.char_infos[107].xoffset = 3;
			font_info.char_infos[107].yoffset = 22;
			font_info.char_infos[107].xadvance = 56;
           
			font_info.char_infos[108].x = 246;
			font_info.char_infos[108].y = 476;
			font_info.char_infos[108].width = 38;
			font_info.char_infos[108].height = 89;
			font_info.char_infos[108].xoffset = 2;
			font_info.char_infos[108].yoffset = 22;
			font_info.char_infos[108].xadvance = 26;
           
			// Entries 109 and 119 are the widest lowercase glyphs, at 94 and 90, with advances of
			// 89 and 85.
			font_info.char_infos[109].x = 508;
			font_info.char_infos[109].y = 463;
			font_info.char_infos[109].width = 94;
			font_info.char_infos[109].height = 67;
			font_info.char_infos[109].xoffset = 3;
			font_info.char_infos[109].yoffset = 44;
			font_info.char_infos[109].xadvance = 89;
           
			font_info.char_infos[110].x = 268;
			font_info.char_infos[110].y = 567;
			font_info.char_infos[110].width = 63;
			font_info.char_infos[110].height = 67;
			font_info.char_infos[110].xoffset = 3;
			font_info.char_infos[110].yoffset = 44;
			font_info.char_infos[110].xadvance = 58;
           
			font_info.char_infos[111].x = 333;
			font_info.char_infos[111].y = 559;
			font_info.char_infos[111].width = 62;
			font_info.char_infos[111].height = 67;
			font_info.char_infos[111].xoffset = 4;
			font_info.char_infos[111].yoffset = 44;
			font_info.char_infos[111].xadvance = 58;
           
			// Like entry 103, this one ends at 44 + 89 = 133, past char_height.
			font_info.char_infos[112].x = 140;
			font_info.char_infos[112].y = 294;
			font_info.char_infos[112].width = 68;
			font_info.char_infos[112].height = 89;
			font_info.char_infos[112].xoffset = -2;
			font_info.char_infos[112].yoffset = 44;
			font_info.char_infos[112].xadvance = 58;
           
			font_info.char_infos[113].x = 403;
			font_info.char_infos[113].y = 374;
			font_info.char_infos[113].width = 64;
			font_info.char_infos[113].height = 89;
			font_info.char_infos[113].xoffset = 4;
			font_info.char_infos[113].yoffset = 44;
			font_info.char_infos[113].xadvance = 58;
           
			font_info.char_infos[114].x = 644;
			font_info.char_infos[114].y = 524;
			font_info.char_infos[114].width = 49;
			font_info.char_infos[114].height = 67;
			font_info.char_infos[114].xoffset = 2;
			font_info.char_infos[114].yoffset = 44;
			font_info.char_infos[114].xadvance = 36;
           
			font_info.char_infos[115].x = 397;
			font_info.char_infos[115].y = 559;
			font_info.char_infos[115].width = 62;
			font_info.char_infos[115].height = 67;
			font_info.char_infos[115].xoffset = 4;
			font_info.char_infos[115].yoffset = 44;
			font_info.char_infos[115].xadvance = 57;
           
			// Entry 116 starts at yoffset 29 and is 82 tall, so it rises above the other lowercase
			// glyphs and ends at 111 with them.
			font_info.char_infos[116].x = 463;
			font_info.char_infos[116].y = 465;
			font_info.char_infos[116].width = 43;
			font_info.char_infos[116].height = 82;
			font_info.char_infos[116].xoffset = 6;
			font_info.char_infos[116].yoffset = 29;
			font_info.char_infos[116].xadvance = 35;
           
			font_info.char_infos[117].x = 72;
			font_info.char_infos[117].y = 567;
			font_info.char_infos[117].width = 64;
			font_info.char_infos[117].height = 67;
			font_info.char_infos[117].xoffset = 4;
			font_info.char_infos[117].yoffset = 44;
			font_info.char_infos[117].xadvance = 58;
           
			font_info.char_infos[118].x = 588;
			font_info.char_infos[118].y = 532;
			font_info.char_infos[118].width = 54;
			font_info.char_infos[118].height = 67;
			font_info.char_infos[118].xoffset = 9;
			font_info.char_infos[118].yoffset = 44;
			font_info.char_infos[118].xadvance = 49;
           
			font_info.char_infos[119].x = 604;
			font_info.char_infos[119].y = 455;
			font_info.char_infos[119].width = 90;
			font_info.char_infos[119].height = 67;
			font_info.char_infos[119].xoffset = 10;
			font_info.char_infos[119].yoffset = 44;
			font_info.char_infos[119].xadvance = 85;
           
			font_info.char_infos[120].x = 0;
			font_info.char_infos[120].y = 567;
			font_info.char_infos[120].width = 70;
			font_info.char_infos[120].height = 67;
			font_info.char_infos[120].xoffset = -3;
			font_info.char_infos[120].yoffset = 44;
			font_info.char_infos[120].xadvance = 53;
           
			font_info.char_infos[121].x = 136;
			font_info.char_infos[121].y = 385;
			font_info.char_infos[121].width = 66;
			font_info.char_infos[121].height = 89;
			font_info.char_infos[121].xoffset = 2;
			font_info.char_infos[121].yoffset = 44;
			font_info.char_infos[121].xadvance = 58;
           
			font_info.char_infos[122].x = 525;
			font_info.char_infos[122].y = 532;
			font_info.char_infos[122].width = 61;
			font_info.char_infos[122].height = 67;
			font_info.char_infos[122].xoffset = -1;
			font_info.char_infos[122].yoffset = 44;
			font_info.char_infos[122].xadvance = 47;

			// Indices 123 to 125 are skipped and stay zero. Index 126 is the highest one written,
			// which is why char_infos must have at least 127 entries.
			font_info.char_infos[126].x = 628;
			font_info.char_infos[126].y = 634;
			font_info.char_infos[126].width = 58;
			font_info.char_infos[126].height = 22;
			font_info.char_infos[126].xoffset = 9;
			font_info.char_infos[126].yoffset = 55;
			font_info.char_infos[126].xadvance = 60;
		}

        /// <summary>
        /// Returns as soon as the coroutine is scheduled on game_manager. The capture itself
        /// happens later in the same frame, so ss_tex is unchanged when this call returns.
        /// </summary>
        public void ScreenshotForSharing(float x, float y, float w, float h)
        {
            game_manager.StartCoroutine(CRTakeScreenshot(x, y, w, h));
        }

        /// <summary>
        /// ss_tex is assigned only after the wait, at the end of the frame ScreenshotForSharing is called in.
        /// Anything that reads ss_tex sooner sees whatever was stored there before.
        /// </summary>
        System.Collections.IEnumerator CRTakeScreenshot(float x, float y, float w, float h)
        {
            // Waiting until the end of the frame lets the whole frame finish rendering before the
            // screen pixels are captured.
            yield return new WaitForEndOfFrame();

            // The screen size is read after the wait, so the pixel conversion uses the size in
            // effect at capture time.
            float sw = Screen.width;
            float sh = Screen.height;

            // x and w become fractions of the screen width, and y and h fractions of its height,
            // with 2 * WIDTH and 2 * HEIGHT mapping to the full screen. For example, x = 0 and w =
            // WIDTH / 2 give x = 0 and w = 0.25.
            x /= UnityCamera.WIDTH * 2.0f;
            w /= UnityCamera.WIDTH * 2.0f;
            // Dividing y by a negative value flips its direction, so a larger y in camera units
            // gives a smaller fraction of the screen height.
            y /= UnityCamera.HEIGHT * -2.0f;
            h /= UnityCamera.HEIGHT * 2.0f;

            // Adding 0.5 moves the origin from the screen centre to a corner. In the example, x
            // becomes 0.5.
            x += 0.5f;
            y += 0.5f;

            // x and y are the rectangle's centre and w and h are half-extents, so subtracting
            // moves to the near corner and the far edge is found by adding w * 2.0f. In the
            // example, x = 0.25, x0 = 0.25 * sw, and the right edge is 0.75 * sw, a capture 0.5 *
            // sw wide.
            x -= w;
            y -= h;

            // Both corners are clamped to the screen, so the size covers only the part of the
            // rectangle that is on screen.
            float x0 = Mathf.Clamp(x * sw, 0.0f, sw);
            float y0 = Mathf.Clamp(y * sh, 0.0f, sh);
            // Worked clamp: with x = -0.1 and w = 0.2 after normalising, x0 clamps to 0 and the
            // right edge is (-0.1 + 0.4) * sw = 0.3 * sw. The captured width is 0.3 * sw instead
            // of 0.4 * sw. The new texture reference replaces whatever ss_tex held before.
            ss_tex = EasyMobile.Sharing.CaptureScreenshot(x0, y0,
                                                            Mathf.Clamp((x + w * 2.0f) * sw, 0.0f, sw) - x0, Mathf.Clamp((y + h * 2.0f) * sh, 0.0f, sh) - y0);
        }

        public void ShareScreenshotAndMessage(string default_msg = "", string default_subject = "")
        {
            // Shares whatever ss_tex holds at the time of the call. It needs a
            // ScreenshotForSharing call whose coroutine has already reached the end of its frame;
            // a call later in that same frame shares the previous texture. The default empty
            // strings are passed through unchanged as the message and subject.
            EasyMobile.Sharing.ShareTexture2D(ss_tex, "pivotol_ss", default_msg, default_subject);
        }

        public void AnalyticsEvent0(string id)
        {
            // Sends a named custom event with no parameters. The AnalyticsResult that CustomEvent
            // returns is discarded, so the caller gets no indication of whether the event was
            // accepted.
            UnityEngine.Analytics.Analytics.CustomEvent(id);
        }

        public void AnalyticsEvent1(string id, string data1_id, System.Object data1)
        {
            // A new one-entry dictionary is built on each call, and a value-type data1 is boxed
            // into it. A null data1_id makes the dictionary's Add throw ArgumentNullException
            // before anything is sent. As with AnalyticsEvent0, the returned AnalyticsResult is
            // ignored.
            UnityEngine.Analytics.Analytics.CustomEvent(id, new Dictionary<string, object>
            {
                {data1_id, data1}
            });
        }
    }
}
