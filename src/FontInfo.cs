/*
 * Holds metrics for 256 character codes and turns them into texture coordinates and sizes for
 * drawing text. Callers fill char_infos and char_base first, then call InitTextUVs with the atlas
 * and the index of the font's sub-texture. The five derived arrays stay null until that call, and
 * each call rebuilds them.
 */
using UnityEngine;

namespace Ralvelia
{
public class FontInfo
{
    public const int NUM_TEXT_CHARS = 256;

    public CharacterInfo[] char_infos = new CharacterInfo[NUM_TEXT_CHARS];
    public int char_res_w;
    public int char_res_h;
    public int char_height;
    public int char_base;
    public Vector2[] text_left_top;
    public Vector2[] text_right_bottom;
    public Vector2[] text_width_height;
    public Vector2[] text_offset;
    public float[] text_advance;

    public FontInfo()
    {
    }

    public void InitTextUVs(GameAtlas atl, int tex_index)
    {
        text_left_top = new Vector2[NUM_TEXT_CHARS];
        text_right_bottom = new Vector2[NUM_TEXT_CHARS];
        text_width_height = new Vector2[NUM_TEXT_CHARS];
        text_offset = new Vector2[NUM_TEXT_CHARS];
        text_advance = new float[NUM_TEXT_CHARS];

        // Pixel origin of the font image within the atlas; each character's own x and y are added
        // to it.
        int left = atl.coordinates[tex_index].left;
        int top = atl.coordinates[tex_index].top;

        for (int i = 0; i < NUM_TEXT_CHARS; i++)
        {
            text_left_top[i].x = (float)(left + char_infos[i].x) / atl.width;
            // Pixel rows count downward from the top while V counts upward, so the ratio is
            // subtracted from 1; with top 0, y 0 and atlas height 512 this gives 1.0.
            text_left_top[i].y = 1.0f - ((float)(top + char_infos[i].y) / atl.height);
            text_right_bottom[i].x = (float)(left + char_infos[i].x + char_infos[i].width) / atl.width;
            text_right_bottom[i].y = 1.0f - ((float)(top + char_infos[i].y + char_infos[i].height) / atl.height);

            // Sizes, offsets and advance use units where char_base pixels equal 2; with char_base
            // 32, a 16-pixel width becomes 1.0.
            text_width_height[i].x = 2.0f * char_infos[i].width / char_base;
            text_width_height[i].y = 2.0f * char_infos[i].height / char_base;

            text_offset[i].x = 2.0f * char_infos[i].xoffset / char_base;
            text_offset[i].y = 2.0f * char_infos[i].yoffset / char_base;

            text_advance[i] = 2.0f * char_infos[i].xadvance / char_base;
        }
    }
}
}
