/*
 * Models one block on the grid as a 3x3 boolean mask centred on its (col, row) cell, plus a type,
 * a color and per-turn flags. CreateShape builds the mask from a ShapeType, and AddShapeToGrid and
 * RemoveShapeFromGrid write it into or clear it from grid.cells, mapping mask index 1 to the
 * block's own cell. NegateShapeInCell clears single cells, updates grid tallies and fires the
 * type's ability once through MaybeTriggerAbility. The ability sets grid-wide shatter flags or
 * must_destroy and plays shake, flash, sound and particles. The remaining methods turn cells into
 * screen positions and emit particle effects colored from a palette chosen by color.
 */
namespace Ralvelia {
using UnityEngine;
using UnityEngine.UI;
using System;
public class Block {
  /// <summary>
  /// Mask indexed [x, y]; index 1 on both axes is the block's own cell (col, row), index 0 is one
  /// column or row number lower and index 2 one higher. It stays all false until CreateShape runs.
  /// </summary>
  public bool[,]        shape = new bool[3, 3]; 
  public bool           alive;
  public const int      MAX = 3;
  public BlockType      type;
  public BlockColor     color;
  public ShapeType      shape_type;
  public bool           highlight;
  public bool           negated;
  public bool           triggered;
  public bool           must_destroy;
  public bool           dropping;
  public float          landing_glow;
  public float          create_fade;
  public float          outline_boost;
  public bool           can_move;
  /// <summary>
  /// width is the horizontal cell count of the shape, and x_offset is the side it extends to from
  /// col: 1 for shapes reaching col+1, -1 for col-1, 0 otherwise, including 3x1, which reaches
  /// both. CreateShape and FixUpAfterLoad recompute both.
  /// </summary>
  public int            width, x_offset;

  public bool           play_destroy_anim;
  public bool           play_shatter_anim;
  public Grid           grid;
  public int            row, col;
  public int            debug_state = -1;
  /// <summary>
  /// Leaves shape empty and type and color at their defaults, so the block occupies nothing until
  /// CreateShape is called.
  /// </summary>
  public Block (Grid g, int c, int r) {
    grid = g;
    col  = c;
    row  = r;
    alive = false;
    highlight = false;
    triggered = false;
    dropping = false;
  }
  // call after creating block to prepare it for the level
  public void Copy (Block src) {
    // Copies element by element into this block's own array, so the two blocks do not share a
    // mask.
    for (int y = 0 ; y < 3 ; ++y) {
      for (int x = 0 ; x < 3 ; ++x) {
        this.shape[x, y] = src.shape[x, y];
      }
    }
    this.alive      = src.alive;
    this.type       = src.type;
    this.color      = src.color;
    this.shape_type = src.shape_type;
    highlight       = src.highlight;
    triggered       = src.triggered;
    must_destroy    = src.must_destroy;
    width           = src.width;
    x_offset        = src.x_offset;
    landing_glow    = src.landing_glow;
    can_move        = src.can_move;
    outline_boost   = src.outline_boost;
    // Position (row, col, grid), dropping, negated, create_fade and the animation flags are not
    // copied, so the copy keeps its own; debug_state is reset rather than copied.
    debug_state     = -1;
  }
  public void FixUpAfterLoad () {
    // The mask is rebuilt from shape_type, so any loaded mask contents are discarded and cells
    // cleared by NegateShapeInCell come back as the full shape.
    CreateShape(shape_type);
    // Transient per-turn flags are cleared; alive, type, color, can_move, outline_boost and
    // create_fade keep their loaded values.
    highlight       = false;
    triggered       = false;
    must_destroy    = false;
    dropping        = false;
    negated         = false;
    width           = GetWidth();
    x_offset        = GetXOffset();
    landing_glow    = 0f;
    play_destroy_anim = false;
    play_shatter_anim = false;
    debug_state     = -1;
  }
  /// <summary>
  /// idx picks one of five shades, 0 to 4, from a palette chosen by color. BLUE and RED each have
  /// their own palette, and any other color uses the default one. An idx outside 0..4 breaks out of
  /// the inner switch and falls through to C_red; for example, BLUE with idx 5 returns C_red.
  /// </summary>
  public Color GetColor (int idx) {
    switch (color) {
    case BlockColor.BLUE :
      switch (idx) {
      case 0 : return grid.game.C_ui0;
      case 1 : return grid.game.C_ui1;
      case 2 : return grid.game.C_ui3;
      case 3 : return grid.game.C_ui5;
      case 4 : return grid.game.C_ui7;
      }
      break;
    case BlockColor.RED :
      switch (idx) {
      case 0 : return grid.game.C_alt0;
      case 1 : return grid.game.C_alt1;
      case 2 : return grid.game.C_alt3;
      case 3 : return grid.game.C_alt5;
      case 4 : return grid.game.C_alt7;
      }
      break;
    default :
      switch (idx) {
      // Indices 0 and 1 of the default palette give the same color.
      case 0 : return grid.game.C_hi1;
      case 1 : return grid.game.C_hi1;
      case 2 : return grid.game.C_hi2;
      case 3 : return grid.game.C_hi3;
      case 4 : return grid.game.C_hi4;
      }
      break;
    }
    return grid.game.C_red;
  }
  public Vector2 GetCenterPos () {
    Vector2 rv;
    // Cells are 65 units. Column 3.5 and row 7.5 map to the origin, and rows increase upward, so
    // row 0 is at the bottom. For example, col 0, row 0 gives (-227.5, 487.5).
    rv.x = (col - 3.5f) * RGame.GRID_SZ;
    rv.y = (7.5f - row) * RGame.GRID_SZ;
    return rv;
  }
  /// <summary>
  /// Screen position of mask cell (c, r), the same formula that PlayDestroyEffect and
  /// PlayCreateEffect(c, r) apply inline. For example, (1, 1) gives GetCenterPos, and (2, 1) is one
  /// GRID_SZ to the right of it.
  /// </summary>
  public Vector2 GetShapePos (int c, int r) {
    Vector2 rv;
    rv.x = (col - 3.5f) * RGame.GRID_SZ;
    rv.y = (7.5f - row) * RGame.GRID_SZ;
    // Shape index 1 is the block's own cell. Index 0 is one cell left or down and index 2 is one
    // cell right or up.
    rv.x += (c - 1) * RGame.GRID_SZ;
    // Subtracted because screen y falls as the row index rises, matching GetCenterPos.
    rv.y -= (r - 1) * RGame.GRID_SZ;
    return rv;
  }
  /// <summary>
  /// Counts only horizontal extent, so the vertical 1x2 and 1x3 shapes are width 1, as are 1x1 and
  /// any unlisted type.
  /// </summary>
  public int GetWidth () {
    switch (shape_type) {
    case ShapeType._2x1  : return 2;
    case ShapeType._3x1  : return 3;
    case ShapeType._2x2  : return 2;
    case ShapeType._L1_BL :
    case ShapeType._L2_BR :
    case ShapeType._L3_TL :
    case ShapeType._L4_TR : return 2;
    default :              return 1;
    }
  }
  public int GetXOffset () {
    switch (shape_type) {
    case ShapeType._2x1  :
    case ShapeType._2x2  :
    case ShapeType._L2_BR :
    case ShapeType._L4_TR : return 1;
    case ShapeType._L1_BL :
    case ShapeType._L3_TL : return -1;
    default :              return 0;
    }
  }
  // given the current position, create a shape given a new type
  public void CreateShape (ShapeType st) {
    // Clearing first means a change of type never leaves cells of the previous shape behind.
    for (int y = 0 ; y < 3 ; ++y) {
      for (int x = 0 ; x < 3 ; ++x) {
        shape[x, y] = false;
      }
    }
    shape_type = st;
    // A ShapeType without a case here leaves the mask empty, with width 1 and offset 0.
    switch (shape_type) {
    case ShapeType._1x1 :
      shape[1, 1] = true;
      break;
    case ShapeType._2x1 :
      shape[1, 1] = true;
      shape[2, 1] = true;
      break;
    case ShapeType._3x1 :
      shape[0, 1] = true;
      shape[1, 1] = true;
      shape[2, 1] = true;
      break;
    case ShapeType._1x2 :
      shape[1, 1] = true;
      shape[1, 2] = true;
      break;
    case ShapeType._1x3 :
      shape[1, 0] = true;
      shape[1, 1] = true;
      shape[1, 2] = true;
      break;
    case ShapeType._2x2 :
      shape[1, 1] = true;
      shape[2, 1] = true;
      shape[1, 2] = true;
      shape[2, 2] = true;
      break;
    // Each L is the centre plus one horizontal and one vertical neighbour; for example, _L1_BL
    // uses the cell at x-1 and the one at y-1.
    case ShapeType._L1_BL :
      shape[1, 1] = true;
      shape[1, 0] = true;
      shape[0, 1] = true;
      break;
    case ShapeType._L2_BR :
      shape[1, 1] = true;
      shape[2, 1] = true;
      shape[1, 0] = true;
      break;
    case ShapeType._L3_TL :
      shape[1, 1] = true;
      shape[1, 2] = true;
      shape[0, 1] = true;
      break;
    case ShapeType._L4_TR :
      shape[1, 1] = true;
      shape[2, 1] = true;
      shape[1, 2] = true;
      break;
    }
    // Keeps the derived width and offset in step with the new mask.
    width    = GetWidth();
    x_offset = GetXOffset();
  }
  /// <summary>
  /// Marks each occupied mask cell as OCCUPIED at (col + c - 1, row + r - 1); for example, a 2x1 at
  /// col 3, row 5 marks (3, 5) and (4, 5). Only occupied cells are written, so neighbouring cells
  /// keep their state. The caller must keep every occupied cell inside the grid.
  /// </summary>
  public void AddShapeToGrid () {
    for (int c = 0 ; c < 3 ; ++c) {
      for (int r = 0 ; r < 3 ; ++r) {
        if (shape[c, r]) {
          grid.cells[col + c - 1, row + r - 1] = CellState.OCCUPIED;
        }
      }
    }
  }
  /// <summary>
  /// Mirror of AddShapeToGrid that sets the same cells to EMPTY. It must run with the same mask and
  /// position that were added, or stale OCCUPIED cells remain.
  /// </summary>
  public void RemoveShapeFromGrid () {
    for (int c = 0 ; c < 3 ; ++c) {
      for (int r = 0 ; r < 3 ; ++r) {
        if (shape[c, r]) {
          grid.cells[col + c - 1, row + r - 1] = CellState.EMPTY;
        }
      }
    }
  }
  /// <summary>
  /// Converts grid cell (c, r) to a mask index by undoing the centre offset; for example, a block
  /// at col 4 asked about col 5 checks mask x 2. The cell must lie within one column and one row of
  /// (col, row), otherwise the index falls outside the 3x3 array and the access throws.
  /// </summary>
  public bool OccupiesCell (int c, int r) {
    int lx = c - col + 1;
    int ly = r - row + 1;
    return shape[lx, ly];
  }
  /// <summary>
  /// Gives the same result as OccupiesCell, under the same range precondition.
  /// </summary>
  public bool TouchesCell (int c, int r) {
    int lx = c - col + 1;
    int ly = r - row + 1;
    if (shape[lx, ly]) {
      return true;
    }
    return false;
  }
  /// <summary>
  /// Removes one cell of this block from its mask and does nothing if that cell is already empty.
  /// It leaves grid.cells unchanged.
  /// </summary>
  public void NegateShapeInCell (int c, int r) {
    int lx = c - col + 1;
    int ly = r - row + 1;
    if (shape[lx, ly]) {
      PlayDestroyEffect(lx, ly, false);
      // Per-cell tallies on the grid: every destroyed cell counts toward drop_destroy_blocks, and
      // blue and red blocks also add to their own color count.
      grid.drop_destroy_blocks++;
      shape[lx, ly] = false;
      negated       = true;
      if (color == BlockColor.BLUE) {
        grid.row_blue_count++;
      } else if (color == BlockColor.RED) {
        grid.row_red_count++;
      }
      // Runs for every negated cell, but the triggered flag makes the ability fire only on the
      // first one.
      MaybeTriggerAbility();
    }
  }
  /// <summary>
  /// Clears every mask cell with the deluxe effect and marks the block dead. Unlike
  /// NegateShapeInCell, it changes no grid counters or cells and fires no ability.
  /// </summary>
  public void DestroyGameOver () {
    for (int lx = 0 ; lx < 3 ; ++lx) {
      for (int ly = 0 ; ly < 3 ; ++ly) {
        if (shape[lx, ly]) {
          PlayDestroyEffect(lx, ly, true);
          shape[lx, ly] = false;
        }
      }
    }
    alive = false;
  }
  /// <summary>
  /// c and r are mask indices, placed as in GetShapePos. Deluxe adds two outline particles scaled
  /// by 0.9 and then 1.1 (0.99 of the base size); otherwise a gradient at 1.2 and an outline at 0.9
  /// (1.2 × 0.75).
  /// </summary>
  public void PlayDestroyEffect (int c, int r, bool deluxe = false) {
    Vector2 loc_pos;
    loc_pos = GetCenterPos();
    loc_pos.x += (c - 1) * RGame.GRID_SZ;
    loc_pos.y -= (r - 1) * RGame.GRID_SZ;
    Vector2 sn;
    sn = Vector2.one * 32.5f;
    Color c0 = GetColor(2);
    Color c1 = GetColor(4);
    grid.game.pm_front.Single2((int)AtlasIndex0.BOX_SOLID0, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one * -0.3f,
                                            c0,
                                            c1,
                                            UnityEngine.Random.Range(1.2f, 1.7f),
                                            UnityEngine.Random.Range(2.5f, 3f), false);
    if (deluxe) {
      sn *= .9f;
      grid.game.pm_add.Single2((int)AtlasIndex0.BOX_OUTLINE2, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one * -0.02f,
                                              c0,
                                              c1,
                                              UnityEngine.Random.Range(1.2f, 1.5f),
                                              UnityEngine.Random.Range(1.2f, 2f), false);
      sn *= 1.1f;
      grid.game.pm_back.Single2((int)AtlasIndex0.BOX_OUTLINE1, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one * .01f,
                                              c0 * 0.8f,
                                              c0,
                                              UnityEngine.Random.Range(2f, 2.5f),
                                              UnityEngine.Random.Range(1.2f, 1.5f), false);
    } else {
      sn *= 1.2f;
      grid.game.pm_add.Single((int)AtlasIndex0.BOX_GRAD_OUT2, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one * -0.1f,
                                              c1,
                                              UnityEngine.Random.Range(1.1f, 1.3f),
                                              UnityEngine.Random.Range(3f, 4f));
      sn *= .75f;
      grid.game.pm_add.Single2((int)AtlasIndex0.BOX_OUTLINE1, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one * .01f,
                                              c0,
                                               c1,
                                              UnityEngine.Random.Range(1.2f, 1.5f),
                                              UnityEngine.Random.Range(1.6f, 2f), false);
    }
  }
  public void PlayDestroyEffectBreaker () {
    Vector2 loc_pos;
    loc_pos = GetCenterPos();
    Vector2 vel;
    vel.x = 2f;
    vel.y = 150f;
    Color c0 = GetColor(2);
    Color c1 = GetColor(4);
    // Four streak bursts from the centre, each turned by DEGREES_90 from the last, starting at
    // DEGREES_45.
    for (int j = 0 ; j < 4 ; ++j) {
      grid.game.pm_add.DirectionalStreaks2((int)AtlasIndex0.STREAK1, loc_pos, 10, 15f, 15f, j*RGame.DEGREES_90 + RGame.DEGREES_45, vel, Vector2.up*-.1f, 
              25f, 40f, 0.0011f,
              c0,
              c1,
              UnityEngine.Random.Range(1.5f, 2f),  
              5f, 6f, 
              false);
    }
  }
  /// <summary>
  /// offset moves the effect one cell right; MaybeTriggerAbility uses it for the right column of a
  /// 2x2 gray block.
  /// </summary>
  public void PlayDestroyEffectGray (bool offset = false) {
    Vector2 loc_pos = GetCenterPos();
    if (offset) {
      loc_pos.x += RGame.GRID_SZ;
    }
    Vector2 vel;
    vel.x = 35f;
    vel.y = 400f;
    Color c0 = GetColor(0);
    Color c1 = GetColor(2);
    grid.game.pm_back.Single2((int)AtlasIndex0.GRADIENT_UD, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, vel, Vector2.up*20f,
                                            c0*.6f,
                                            c0,
                                            UnityEngine.Random.Range(1f, 1.2f),
                                            UnityEngine.Random.Range(2.5f, 3f), false);
    // The second, additive layer reuses vel scaled to 0.9 in x and 1.2 in y.
    vel.x *= .9f;
    vel.y *= 1.2f;
    grid.game.pm_add.Single2((int)AtlasIndex0.GRADIENT_UD, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, vel, Vector2.up*10f,
                                            c0,
                                            c1,
                                            UnityEngine.Random.Range(.8f, 1f),
                                            UnityEngine.Random.Range(5f, 6f), false);
  }
  /// <summary>
  /// MaybeTriggerAbility calls this twice, once for each value of offset, so both ends get an
  /// effect.
  /// </summary>
  public void PlayDestroyEffectBuster (bool offset = false) {
    Vector2 loc_pos = GetCenterPos();
    if (offset) {
      // The two calls place effects 1.5 cells above and below the centre, the outer ends of a
      // 1x3.
      loc_pos.y += RGame.GRID_SZ * 1.5f;
    } else {
      loc_pos.y -= RGame.GRID_SZ * 1.5f;
    }

    Vector2 vel;
    vel.x = 300f;
    vel.y = 3f;
    Color c0 = GetColor(0);
    Color c1 = GetColor(2);
    grid.game.pm_back.Single2((int)AtlasIndex0.GRADIENT_LR, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, vel, Vector2.right*2f,
                                            c0*.6f,
                                            c0,
                                            UnityEngine.Random.Range(1f, 1.2f),
                                            UnityEngine.Random.Range(2.5f, 3f), false);
    vel.x *= 1.2f;
    vel.y *= .8f;
    grid.game.pm_add.Single2((int)AtlasIndex0.GRADIENT_LR, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, vel, Vector2.right,
                                            c0,
                                            c1,
                                            UnityEngine.Random.Range(.8f, 1f),
                                            UnityEngine.Random.Range(5f, 6f), false);
  }
  /// <summary>
  /// Runs the block's type ability at most once. triggered is set before the switch and is cleared
  /// only by FixUpAfterLoad or overwritten by Copy. Types without a case here only get the flag
  /// set.
  /// </summary>
  public void MaybeTriggerAbility () {
    if (triggered) { return; }
    triggered = true;
    switch (type) {
    // A buster marks itself must_destroy; the three triple_destroy1 cues differ only in their
    // third argument.
    case BlockType.BUSTER:
      grid.game.camera.PlayShake (CameraShakeType.BLOCK_DIE, 1.5f, false);
      grid.game.AddBGFlash (.5f);
      grid.game.CreateMSP(MSPType.BUSTER, 
                            GetCenterPos(), 
                            GetColor(2), 
                            GetColor(4), 
                            -1);
      PlayDestroyEffectBuster(false);
      PlayDestroyEffectBuster(true);
      must_destroy = true;
      grid.game.PlaySoundCooldown(SoundEffect.triple_destroy1, 1.0f, 0f, 0.05f);
      grid.game.PlaySoundCooldown(SoundEffect.triple_destroy1, 1.0f, -0.25f, 0.05f);
      grid.game.PlaySoundCooldown(SoundEffect.triple_destroy1, 1.0f, -0.50f, 0.05f);
      grid.game.PlaySoundCooldown(SoundEffect.old_3rowbomb_use, .6f, 0f, 0.05f);
      break;
    // A locked block does not set must_destroy. It reports to the grid and adds 2 to
    // drop_destroy_blocks, on top of the 1 that NegateShapeInCell already added for the cell.
    case BlockType.LOCKED:
      grid.MaybeAddBusterCount();
      grid.drop_destroy_blocks += 2;
      break;
    case BlockType.BREAKER:
      // Sets the grid shatter flag for the breaker's own color; a breaker of any other color sets
      // neither flag but still plays its effects.
      if (color == BlockColor.BLUE) {
        grid.shatter_blue = true;
      } else if (color == BlockColor.RED) {
        grid.shatter_red  = true;
      }
      grid.game.AddBGFlash (.75f);
      grid.game.AddSlowMoTime(0.05f);
      PlayDestroyEffectBreaker();
      grid.game.CreateMSP(MSPType.BREAKER, 
                GetCenterPos(), 
                GetColor(2), 
                GetColor(4), 
                -1);
      grid.game.camera.PlayShake (CameraShakeType.BOMB_EXPLOSION, 1.0f, false);
      grid.game.PlaySoundCooldown(SoundEffect.breaker_destroy1, .6f, 0f, 0.05f);
      break;
    case BlockType.GRAY:
      // Marks the block's column for shattering. A 2x2 also marks col + 1, because its mask
      // extends one column right, and gets paired effects with more slow motion and a stronger
      // shake.
      grid.shatter_cols[col]      = true;
      if (shape_type == ShapeType._2x2) {
        grid.shatter_cols[col + 1]  = true;
        grid.game.CreateMSP(MSPType.GRAY, 
                        GetCenterPos() + Vector2.right*RGame.GRID_SZ, 
                        GetColor(2), 
                        GetColor(4),
                        -1);
        grid.game.CreateMSP(MSPType.GRAY, 
                        GetCenterPos(), 
                        GetColor(2), 
                        GetColor(4),
                        -1);
        PlayDestroyEffectGray(true);
        PlayDestroyEffectGray(false);
        grid.game.AddSlowMoTime (.03f);
        grid.game.AddBGFlash (.75f);
        grid.game.camera.PlayShake (CameraShakeType.WIPER_EXPLOSION, 1.0f, false);
      } else {
        PlayDestroyEffectGray(false);
        grid.game.AddSlowMoTime (.01f);
        grid.game.AddBGFlash (.5f);
        grid.game.camera.PlayShake (CameraShakeType.WIPER_EXPLOSION, 0.7f, false);
        grid.game.CreateMSP(MSPType.GRAY, 
                        GetCenterPos(), 
                        GetColor(2), 
                        GetColor(4),
                        -1);
      }
      grid.game.PlaySoundCooldown(SoundEffect.gray_destroy1, 0.8f, 0f, 0.05f);
      must_destroy         = true;
      break;
    }
  }
  /// <summary>
  /// The shatter effect plays only when the shatter flag is set and the destroy flag is not. Both
  /// flags are then cleared, so one call consumes the request.
  /// </summary>
  public void PlayDestroyAnim () {
    if (play_destroy_anim) {
      // was playing destory anime, so do nothing
    } else if (play_shatter_anim) {
      CreateShatterEffect();
    }
    play_shatter_anim = false;
    play_destroy_anim = false;
  }
  public void CreateShatterEffect () { // shatter is the blue shattering effect
    Vector2 cpos;
    cpos = GetCenterPos();
    Vector2 sn;
    sn = Vector2.one * 32.5f * .9f;
    Color rc;
    rc = GetColor(3);
    Color lc = GetColor(4);
    grid.game.pm_add.RandomBoxRange4Way((int)AtlasIndex0.BOX_GRAD_OUT1, cpos, 1, 0.05f, 
      28f, 28f, 25f, 1f, 0.1f,
      rc,
      1.2f,
      0.9f,
      false);

    grid.game.pm_add.Single((int)AtlasIndex0.BOX_GRAD_IN1, cpos, Vector2.up, 0f, 0f, 0f, 0f, 
      sn, Vector2.one * .02f,
      rc,
      1f,
      UnityEngine.Random.Range(1.8f, 3f));

    sn *= .95f;
    grid.game.pm_front.Single((int)AtlasIndex0.BOX_OUTLINE2, cpos, Vector2.up, 0f, 0f, 0f, 0f, 
      sn, Vector2.one * .01f,
      lc,
      1f,
      UnityEngine.Random.Range(.8f, 1.2f));

    // Each shatter adds 0.2 to landing_glow.
    landing_glow += .2f;
  }
  public void CreateShatterSimple () {
    Vector2 cpos;
    cpos = GetCenterPos();
    Vector2 sn;
    sn = Vector2.one * 32.5f;
    Color rc = GetColor(3);
    Color lc = GetColor(4);
    // The last argument drops by 0.04 per column, for example 1.5 at col 0 and 1.22 at col 7, and
    // the next call's range also grows with col, so effects vary along a row.
    grid.game.pm_back.Single((int)AtlasIndex0.BOX_OUTLINE1, cpos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one *.02f,
                                            rc,
                                            UnityEngine.Random.Range(0.7f, 1.1f), 
      1.5f - col*0.04f);
    sn *= .9f;
    grid.game.pm_front.Single2((int)AtlasIndex0.BOX_SOLID1, cpos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one *-.02f,
                                            rc * .8f,
                                            lc * 1.2f,
                                            UnityEngine.Random.Range(1f + col*0.05f, 1.5f + col*0.07f),
                                            UnityEngine.Random.Range(1.3f, 1.8f), false);
    sn *= .25f;
    Vector2 off;
    float fsxy = 6.5f;
    // Scatters 20 small glows over a 4x4 lattice. r1 and r2 are 0..3 because the int Range
    // excludes its upper bound, giving offsets of (1.5 - r) × 13.65, that is ±6.825 or ±20.475 on
    // each axis.
    for (int i = 0 ; i < 20 ; ++i) {
      int r1 = UnityEngine.Random.Range(0, 4);
      int r2 = UnityEngine.Random.Range(0, 4);
      off.x = (1.5f - r1) * fsxy * 2.1f;
      off.y = (1.5f - r2) * fsxy * 2.1f;
      grid.game.pm_add.Single2((int)AtlasIndex0.BOX_GLOW1, cpos + off, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.zero, 
              rc*.5f,
              rc*UnityEngine.Random.Range(.5f, 1f),
              UnityEngine.Random.Range(.7f, 1f),
              UnityEngine.Random.Range(.7f, 1.5f), false);
    }
  }
  /// <summary>
  /// Unlike the other effects, this one ignores the block's palette and uses C_danger1.
  /// </summary>
  public void CreateShatterLocked () {
    Vector2 cpos;
    cpos = GetCenterPos();
    Vector2 sn;
    sn = Vector2.one * 32.5f * 1.04f;
    grid.game.pm_back.Single((int)AtlasIndex0.BOX_OUTLINE2, cpos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.up*.1f,
                                            grid.game.C_danger1,
                                            1f, 
            1.5f);
  }
  public void CreateShatterEffectDown () {
    Vector2 cpos = GetCenterPos();
    Vector2 sn = Vector2.one * 32.5f;
    int m = (int)AtlasIndex0.BOX_OUTLINE2;
    if (shape_type == ShapeType._2x2) {
      m = (int)AtlasIndex0.BOX_OUTLINE1;
      // For 2x2 the effect is moved half a cell right and up to the middle of the four cells,
      // and doubled in size.
      cpos.x += RGame.GRID_SZ / 2f;
      cpos.y -= RGame.GRID_SZ / 2f;
      sn *= 2f;
    }
    Color rc = GetColor(0);
    Color lc = GetColor(2);

    // Eight stacked particles; the fourth argument grows by 1.5 and the last by 0.2 for each one.
    for (int i = 0 ; i < 8 ; ++i) {
      grid.game.pm_front.Single2(m, cpos, Vector2.down, i*1.5f, 0f, 0f, 0f, sn, Vector2.one * -.01f,
                                  rc,
                                  lc,
                                  1,
                                  4f + i*.2f, false);
    }
  }
  /// <summary>
  /// Plays one type-specific cue for the whole block. Then, for each occupied mask cell, it emits a
  /// particle effect and a BLOCK_CREATE MSP, plus a second type-specific MSP for LOCKED or BREAKER
  /// blocks.
  /// </summary>
  public void PlayCreateEffect () {
    switch (type) {
    case BlockType.BREAKER :
      grid.game.audio.PlayCue((int)SoundEffect.breaker_appear2, .9f);
      break;
    case BlockType.GRAY:
      grid.game.audio.PlayCue((int)SoundEffect.gray_appear1);
      break;
    case BlockType.BUSTER:
      grid.game.audio.PlayCue((int)SoundEffect.triple_appear1);
      break;
    case BlockType.LOCKED:
      grid.game.audio.PlayCue((int)SoundEffect.lock_appear1, .8f);
      break;
    }
    for (int c = 0 ; c < 3 ; ++c) {
      for (int r = 0 ; r < 3 ; ++r) {
        if (shape[c, r]) {
          PlayCreateEffect(c, r);
          grid.game.CreateMSP(MSPType.BLOCK_CREATE, 
                                  GetShapePos(c, r), 
                                  GetColor(0), 
                                  GetColor(1), 
                                  -1);
          if (type == BlockType.LOCKED) {
            grid.game.CreateMSP(MSPType.LOCKED_CREATE, 
                                    GetShapePos(c, r), 
                                    grid.game.C_black,
                                    grid.game.C_black, 
                                    -1);
          } else if (type == BlockType.BREAKER) {
            grid.game.CreateMSP(MSPType.BREAKER_CREATE, 
                                    GetShapePos(c, r), 
                                    GetColor(2),
                                    GetColor(4), 
                                    -1);
          }
        }
      }
    }
  }
  /// <summary>
  /// Per-cell particles for the create effect, placed where GetShapePos(c, r) would put them.
  /// </summary>
  public void PlayCreateEffect (int c, int r) {
    Vector2 loc_pos = GetCenterPos();
    loc_pos.x += (c - 1) * RGame.GRID_SZ;
    loc_pos.y -= (r - 1) * RGame.GRID_SZ;
    Vector2 sn;
    sn = Vector2.one * 39f;
    Color c0 = GetColor(2);
    Color c1 = GetColor(4);
    grid.game.pm_back.Single2((int)AtlasIndex0.BOX_SOLID1, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one * -.7f,
                                            c0,
                                            c1,
                                            0f,
                                            UnityEngine.Random.Range(-2f, -1.5f), false);
    sn *= .85f;
    grid.game.pm_add.Single2((int)AtlasIndex0.BOX_OUTLINE1, loc_pos, Vector2.up, 0f, 0f, 0f, 0f, sn, Vector2.one * .02f,
                                            c0,
                                            c1,
                                            UnityEngine.Random.Range(.7f, .8f),
                                            UnityEngine.Random.Range(1.5f, 2f), false);
  }
  /// <summary>
  /// On any shape other than 1x2 it logs an error and changes nothing. CreateShape gives the new
  /// 1x3 width 1 and offset 0.
  /// </summary>
  public void ChangeToBuster () {
    // this should only be called on 1x2 blocks
    if (shape_type == ShapeType._1x2) {
      grid.game.audio.PlayCue((int)SoundEffect.triple_appear1);
      // Cells are cleared while the old 1x2 shape is still set. The new 1x3 adds the cell below
      // (row-1) before being written back, so grid occupancy always matches the shape.
      RemoveShapeFromGrid();
      CreateShape(ShapeType._1x3);
      AddShapeToGrid();
      // No ability runs here; the type only changes what later MaybeTriggerAbility calls do for
      // this block.
      type = BlockType.BUSTER;
    } else {
      UnityEngine.Debug.LogError("WTF! Changing an invalid block to a buster");
    }
  }
}
}
