using UnityEngine;

namespace Ralvelia {

public partial class RGame {

// Drawing primitives. Every position is in UI space (y down, origin at the screen centre); a
// quad's vertex gets world y = -UI y. Sizes passed as w and h are half-extents unless a comment
// says otherwise, and tex is an AtlasIndex0 sprite of cur_atlas.

/// <summary>
/// Quads are written into the layer's own arrays from the first one on.
/// </summary>
public void StartDrawing(UnityRenderLayer url) {
	url_drawing = url;
	vertices = url.vertices;
	UVs = url.uvs;
	colors = url.colors;
	numTotalQuads = vertices.Length/4;
	quadIndex = 0;
}

/// <summary>
/// Quads the layer held last frame beyond this frame's count are collapsed to a point.
/// </summary>
public void EndDrawing() {
	for (int i = quadIndex*4; i < url_drawing.num_quads*4; i++) {
		vertices[i] = Vector3.zero;
	}
	url_drawing.num_quads = quadIndex;
}

// Corners go top-left, top-right, bottom-right, bottom-left; a full buffer drops the quad.
void AddQuad(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 uv0, Vector2 uv1, Vector2 uv2, Vector2 uv3, Color c) {
	if (quadIndex >= numTotalQuads) return;
	int i = quadIndex*4;
	vertices[i] = new Vector3(p0.x, -p0.y, z_offset);
	vertices[i+1] = new Vector3(p1.x, -p1.y, z_offset);
	vertices[i+2] = new Vector3(p2.x, -p2.y, z_offset);
	vertices[i+3] = new Vector3(p3.x, -p3.y, z_offset);
	UVs[i] = uv0;
	UVs[i+1] = uv1;
	UVs[i+2] = uv2;
	UVs[i+3] = uv3;
	colors[i] = c;
	colors[i+1] = c;
	colors[i+2] = c;
	colors[i+3] = c;
	quadIndex++;
}

// An upright rectangle; vt is the texture v at its top edge and vb at its bottom edge.
void QuadRect(float left, float top, float right, float bottom, float u0, float vt, float u1, float vb, Color c) {
	AddQuad(new Vector2(left, top), new Vector2(right, top), new Vector2(right, bottom), new Vector2(left, bottom),
		new Vector2(u0, vt), new Vector2(u1, vt), new Vector2(u1, vb), new Vector2(u0, vb), c);
}

/// <summary>
/// Texture rectangle of sprite tex, shrunk toward its centre by inner (1 keeps the whole
/// sprite). uv_min is its bottom-left corner, uv_max its top-right.
/// </summary>
void SpriteUV(int tex, float inner, out Vector2 uv_min, out Vector2 uv_max) {
	AtlasCoord ac = cur_atlas.coordinates[tex];
	float cx = ac.left + ac.width*0.5f;
	float cy = ac.top + ac.height*0.5f;
	float hw = ac.width*0.5f*inner;
	float hh = ac.height*0.5f*inner;
	uv_min = new Vector2((cx - hw)/cur_atlas.width, 1f - (cy + hh)/cur_atlas.height);
	uv_max = new Vector2((cx + hw)/cur_atlas.width, 1f - (cy - hh)/cur_atlas.height);
}

public void DrawQuadUI(Vector2 pos, float w, float h, Color c, float alpha, int tex) {
	DrawQuadUIInner(pos, w, h, c, alpha, tex, 1f);
}

/// <summary>
/// Draws only the middle inner share of the sprite, which hardens a soft sprite's edge.
/// </summary>
public void DrawQuadUIInner(Vector2 pos, float w, float h, Color c, float alpha, int tex, float inner) {
	Vector2 mn, mx;
	SpriteUV(tex, inner, out mn, out mx);
	c.a = alpha;
	QuadRect(pos.x - w, pos.y - h, pos.x + w, pos.y + h, mn.x, mx.y, mx.x, mn.y, c);
}

public void DrawQuadUIRotated(Vector2 pos, float w, float h, float angle, Color c, float alpha, int tex) {
	DrawQuadUIRotatedInner(pos, w, h, angle, c, alpha, tex, 1f);
}

/// <summary>
/// angle turns the quad counterclockwise on screen, in radians.
/// </summary>
public void DrawQuadUIRotatedInner(Vector2 pos, float w, float h, float angle, Color c, float alpha, int tex, float inner) {
	Vector2 mn, mx;
	SpriteUV(tex, inner, out mn, out mx);
	c.a = alpha;
	// Screen-right and screen-up axes of the quad, in UI space (y down).
	Vector2 ax = new Vector2(Mathf.Cos(angle), -Mathf.Sin(angle))*w;
	Vector2 ay = new Vector2(-Mathf.Sin(angle), -Mathf.Cos(angle))*h;
	AddQuad(pos - ax + ay, pos + ax + ay, pos + ax - ay, pos - ax - ay,
		new Vector2(mn.x, mx.y), mx, new Vector2(mx.x, mn.y), mn, c);
}

/// <summary>
/// A particle's quad: scale is its half-extent, c keeps its own alpha, and flip mirrors the
/// sprite left to right.
/// </summary>
public void DrawQuadRotated(Vector2 pos, Vector2 scale, float rotation, Color c, int tex, bool flip) {
	DrawQuadUIRotated(pos, flip ? -scale.x : scale.x, scale.y, rotation, c, c.a, tex);
}

/// <summary>
/// A horizontal bar of full middle length between two square-cornered caps taken from the
/// sprite's halves. below and above are its extents down and up from pos; each cap is as wide
/// as half the bar's height.
/// </summary>
public void DrawQuadBarHorizontal(Vector2 pos, float below, float above, float length, Color c, int tex) {
	Vector2 mn, mx;
	SpriteUV(tex, 1f, out mn, out mx);
	float um = (mn.x + mx.x)*0.5f;
	float cap = (below + above)*0.5f;
	float top = pos.y - above;
	float bottom = pos.y + below;
	float x1 = pos.x - length*0.5f;
	float x2 = pos.x + length*0.5f;
	QuadRect(x1 - cap, top, x1, bottom, mn.x, mx.y, um, mn.y, c);
	QuadRect(x1, top, x2, bottom, um, mx.y, um, mn.y, c);
	QuadRect(x2, top, x2 + cap, bottom, um, mx.y, mx.x, mn.y, c);
}

/// <summary>
/// The upright counterpart of DrawQuadBarHorizontal: left and right are its extents from pos,
/// length the full middle height.
/// </summary>
public void DrawQuadBarVertical(Vector2 pos, float left, float right, float length, Color c, int tex) {
	Vector2 mn, mx;
	SpriteUV(tex, 1f, out mn, out mx);
	float vm = (mn.y + mx.y)*0.5f;
	float cap = (left + right)*0.5f;
	float x0 = pos.x - left;
	float x1 = pos.x + right;
	float y1 = pos.y - length*0.5f;
	float y2 = pos.y + length*0.5f;
	QuadRect(x0, y1 - cap, x1, y1, mn.x, mx.y, mx.x, vm, c);
	QuadRect(x0, y1, x1, y2, mn.x, vm, mx.x, vm, c);
	QuadRect(x0, y2, x1, y2 + cap, mn.x, vm, mx.x, mn.y, c);
}

/// <summary>
/// A quad of half-extent size that shows only the middle band (a share of the sprite's
/// height), so a stretched fill stays even; flip turns the band upside down.
/// </summary>
public void DrawQuadPartialY(Vector2 pos, Vector2 size, Color c, float band, int tex, bool flip) {
	Vector2 mn, mx;
	SpriteUV(tex, 1f, out mn, out mx);
	float vm = (mn.y + mx.y)*0.5f;
	float vh = (mx.y - mn.y)*0.5f*band;
	float vt = flip ? vm - vh : vm + vh;
	float vb = flip ? vm + vh : vm - vh;
	QuadRect(pos.x - size.x, pos.y - size.y, pos.x + size.x, pos.y + size.y, mn.x, vt, mx.x, vb, c);
}

/// <summary>
/// Nine-slice frame around a w by h middle (full sizes) with edges edge_w wide and edge_h high;
/// corners take the sprite's quarters and the edges its centre lines.
/// </summary>
void DrawFrame(Vector2 pos, float edge_w, float edge_h, float w, float h, Color c, int tex, bool center) {
	Vector2 mn, mx;
	SpriteUV(tex, 1f, out mn, out mx);
	float um = (mn.x + mx.x)*0.5f;
	float vm = (mn.y + mx.y)*0.5f;
	float[] xs = { pos.x - w*0.5f - edge_w, pos.x - w*0.5f, pos.x + w*0.5f, pos.x + w*0.5f + edge_w };
	float[] ys = { pos.y - h*0.5f - edge_h, pos.y - h*0.5f, pos.y + h*0.5f, pos.y + h*0.5f + edge_h };
	float[] us = { mn.x, um, um, mx.x };
	float[] vs = { mx.y, vm, vm, mn.y };
	for (int i = 0; i < 3; i++) {
		for (int j = 0; j < 3; j++) {
			if (i == 1 && j == 1 && !center) continue;
			QuadRect(xs[i], ys[j], xs[i+1], ys[j+1], us[i], vs[j], us[i+1], vs[j+1], c);
		}
	}
}

public void DrawFrameEmptyCenter(Vector2 pos, float edge_w, float edge_h, float w, float h, Color c, int tex) {
	DrawFrame(pos, edge_w, edge_h, w, h, c, tex, false);
}

public void DrawFrameFullCenter(Vector2 pos, float edge_w, float edge_h, float w, float h, Color c, int tex) {
	DrawFrame(pos, edge_w, edge_h, w, h, c, tex, true);
}

public void DrawLineStripInner(int count, Vector2 offset, Vector2[] verts, Vector2[] corners, Color c, int tex) {
	DrawLineStripInnerCustom(count, offset, verts, corners, 0f, 1f, c, tex);
}

/// <summary>
/// One quad per outline segment (count of them): the band between each vertex moved by scl1
/// and by scl2 times its corner offset, which points into the shape; negative scales reach
/// outside it.
/// </summary>
public void DrawLineStripInnerCustom(int count, Vector2 offset, Vector2[] verts, Vector2[] corners, float scl1, float scl2, Color c, int tex) {
	Vector2 mn, mx;
	SpriteUV(tex, 1f, out mn, out mx);
	for (int i = 0; i < count; i++) {
		Vector2 a = offset + verts[i];
		Vector2 b = offset + verts[i+1];
		AddQuad(a + corners[i]*scl1, b + corners[i+1]*scl1, b + corners[i+1]*scl2, a + corners[i]*scl2,
			new Vector2(mn.x, mx.y), mx, new Vector2(mx.x, mn.y), mn, c);
	}
}

/// <summary>
/// The sprite at its atlas size in pixels times sx and sy, as half-extents.
/// </summary>
public void DrawSpriteUI(Vector2 pos, float sx, float sy, Color c, float alpha, int tex) {
	AtlasCoord ac = cur_atlas.coordinates[tex];
	DrawQuadUI(pos, ac.width*sx, ac.height*sy, c, alpha, tex);
}

/// <summary>
/// The layer's whole texture on one quad, such as a GIF frame.
/// </summary>
public void DrawTileFull(Vector2 pos, float w, float h, Color c, float alpha) {
	c.a = alpha;
	QuadRect(pos.x - w, pos.y - h, pos.x + w, pos.y + h, 0f, 1f, 1f, 0f, c);
}

/// <summary>
/// Scales the alpha of every quad written since quad index start.
/// </summary>
public void PreviousQuadsAlpha(int start, float alpha) {
	for (int i = start*4; i < quadIndex*4; i++) {
		colors[i].a *= alpha;
	}
}

public void DrawStringAlignLeft(string s, Vector2 pos, float size, Color c) {
	DrawString(s, pos, size, c, 0f);
}

public void DrawStringAlignCenter(string s, Vector2 pos, float size, Color c) {
	DrawString(s, pos, size, c, 0.5f);
}

public void DrawStringAlignRight(string s, Vector2 pos, float size, Color c) {
	DrawString(s, pos, size, c, 1f);
}

/// <summary>
/// Glyph quads from cur_font, size units per font unit, the line centred on pos.y; align is the
/// share of the string's width that lies left of pos.x.
/// </summary>
void DrawString(string s, Vector2 pos, float size, Color c, float align) {
	float width = 0f;
	for (int i = 0; i < s.Length; i++) {
		width += cur_font.text_advance[s[i] & 255];
	}
	float x = pos.x - width*size*align + STRING_OFFSETX*size;
	float top = pos.y - STRING_OFFSETY*size;
	for (int i = 0; i < s.Length; i++) {
		int ch = s[i] & 255;
		Vector2 off = cur_font.text_offset[ch]*size;
		Vector2 wh = cur_font.text_width_height[ch]*size;
		if (wh.x > 0f) {
			QuadRect(x + off.x, top + off.y, x + off.x + wh.x, top + off.y + wh.y,
				cur_font.text_left_top[ch].x, cur_font.text_left_top[ch].y,
				cur_font.text_right_bottom[ch].x, cur_font.text_right_bottom[ch].y, c);
		}
		x += cur_font.text_advance[ch]*size;
	}
}

}

}
