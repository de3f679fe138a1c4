namespace Ralvelia {
using UnityEngine;

// this class holds values that describe a camera shake
public class RCamera {
  /// <summary>
  /// Each row follows CameraShakeType order and is indexed by casting the enum. Adding a shake type
  /// needs a row here.
  /// </summary>
  public float[,] camera_shake = new float[,] {
    { 0f, 1f,  0.3f, 0.4f, 0.8f, 0f, -1f, 0f, -1f }, // QUICK_EXPLOSION,
    { 0f, 1f,  0.5f, 0.2f, 1.2f, 0f, -1f, 0f, -1f }, // BLOCK_DIE,
    { 0f, 1f,  0.2f, 0.3f, 0.6f, 0f, -1f, 0f, -1f }, // BLOCK_TRIGGER_HORZ_1,
    { 0f, 1f,  0.1f, 0.3f, 0.3f, 0f, -1f, 0f, -1f }, // BLOCK_TRIGGER_HORZ_2,
    { 0f, 1f,  0.4f, 0.4f, 1f,   0f, -1f, 0f, -1f }, // BOMB_EXPLOSION,
    { 0f, 1f,  0.2f, 0.4f, 0.4f, 0f, -1f, 0f, -1f }, // WIPER_EXPLOSION,
    { 0f, 1f,  0.5f, 0.5f, 1.5f, 0f, -1f, 0f, -1f }, // GRAY_EXPLOSION,
    { 0f, 1f,  0.1f, 0.3f, 0.4f, 0f, -1f, 0f, -1f }, // STANDARD_DROP,
    { 0f, 1f,  0.1f, 0.25f,0.25f,0f, -1f, 0f, -1f }, // TESTING
    { 0f, 2f,  0.2f, 0.5f, 0.4f, 0.1f, .8f, 0f, -1f }, // LAST BLOCK ORE,
    { 0f, 2f, 0.15f, 0.5f, 0.3f, 0.1f, .7f, 0f, -1f }, // NEW_LAST_BLOCK,
    { 0f, 2f, 0.2f,  0.6f, 0.45f, 0.15f,1f, 0f, -1}, //ORE_FILLED
    { 0f, 1.5f, 0.15f, 0.25f, 0.3f, 0.0f, -1f, 0f, -1f }, //OLD_HIGHSCORE_FLASH
  };
  public const int MAX_ACTIVE_SHAKES = 10;
  public int                  next_shake;
  public CameraShakeType[]    shake_type;
  public float[]              shake_time;
  public float[]              shake_strength;
  public bool[]               shake_active;

  public int[]                type_frame_count;
  public Vector2              shake;
  public RGame                game;

  public const float DEFAULT_STRENGTH = 5f;
  public float last_scale;
  public RCamera (RGame g) {
    game = g;
    shake_type     = new CameraShakeType[MAX_ACTIVE_SHAKES];
    shake_strength = new float[MAX_ACTIVE_SHAKES];
    shake_time     = new float[MAX_ACTIVE_SHAKES];
    shake_active   = new bool[MAX_ACTIVE_SHAKES];
    // NUM (13) matches the number of rows in camera_shake.
    type_frame_count = new int[(int)CameraShakeType.NUM];
    next_shake     = 0;
  }
  public void Update () {
    // Shakes must be summed before the camera reads the offset. UpdateCamera also resets the
    // per-frame type counts.
    CalculateShakes();
    UpdateCamera();
  }
  public void SetBGColor (Color c) {
    game.game_manager.camera_script.the_camera.backgroundColor = c;
  }
  public void UpdateCamera () {
    game.game_manager.camera_script.UpdateCamera(shake);
    for (int i = 0 ; i < (int)CameraShakeType.NUM ; ++i) {
      type_frame_count[i] = 0;
    }
  }
  public void PlayShake (CameraShakeType cst, float s, bool limit3 = false) {
    // limit3 means only allow 3 shakes of each type per frame
    if (limit3) {
      // Only limited calls are counted. The counts are cleared in UpdateCamera after every frame,
      // so the cap is per frame.
      type_frame_count[(int)cst] += 1;
    }
    // With limit3, the fourth and later limited shakes of one type in the same frame are dropped.
    // Unlimited calls always get a slot.
    if (!limit3 || type_frame_count[(int)cst] <= 3) {
      shake_type    [next_shake] = cst;
      shake_time    [next_shake] = 0;
      shake_strength[next_shake] = s;
      shake_active  [next_shake] = true;
      // The active shakes form a ring of MAX_ACTIVE_SHAKES slots. The eleventh shake reuses the
      // oldest slot and replaces it whatever its state.
      next_shake = (next_shake + 1) % MAX_ACTIVE_SHAKES;
    }
  }
  public void CalculateShakes () {
    shake = Vector2.zero;
    for (int i = 0 ; i < MAX_ACTIVE_SHAKES ; ++i) {
      if (shake_active[i]) {
        int   st;
        float t;
        float strength;
        st  = (int)shake_type[i];
        t   = shake_time[i];
        // The curve value is scaled by the strength passed to PlayShake. 1.5 on BLOCK_DIE starts
        // at 1.5 and falls to 0.45 at t = 0.2.
        strength = GetCameraShakeStrength(st, t);
        strength *= shake_strength[i];
        shake += ProcessShake(shake_type[i], t, strength);
        // Time advances after sampling, so a new shake is first read at t = 0 with the row's
        // starting strength.
        shake_time[i] += RGame.FRAMETIME_ACTUAL;
      }
    }
  }
  public float GetCameraShakeStrength (int st, float t) {
    bool is_done = false;
    int j = 0;
    while(!is_done) {
      // The table is read as (time, strength) pairs along each row, ending at the first negative
      // time. An exact time hit returns that point's strength.
      if (t == camera_shake[st, j+0]) {
        // found exact
        return camera_shake[st, j+1];
      } else if (t < camera_shake[st, j+0]) {
        // Between two points the strength is linearly interpolated. For BLOCK_DIE (0,1) then
        // (0.2,0.3), t = 0.1 gives 0.65. The first time in every row is 0 and time starts at 0, so
        // j is at least 2 by the time this branch is reached.
        return game.MapRange(camera_shake[st, j-2], camera_shake[st, j+0], 
          t, camera_shake[st, j-1], camera_shake[st, j+1]);
      } else {
        // Past the last real point the next time is -1, so the strength is 0. An expired shake
        // keeps its slot but adds nothing. For BLOCK_DIE that is any t beyond 0.6.
        if (camera_shake[st, j+0] < 0) { // early out
          return 0;
        } else {
          j += 2;
        }
      }
    }
    return 0f;
  }
  Vector2 cs;
  public Vector2 ProcessShake (CameraShakeType st, float time, float current_strength) {
    switch (st) {
    default :
      // The default case returns the cs field, while the named cases below build their result in
      // the shake field that CalculateShakes is summing into.
      cs.x = current_strength * UnityEngine.Random.Range(-DEFAULT_STRENGTH, DEFAULT_STRENGTH);
      cs.y = current_strength * UnityEngine.Random.Range(-DEFAULT_STRENGTH, DEFAULT_STRENGTH);
      return cs;
    case CameraShakeType.STANDARD_DROP :
      shake = RUtility.RandomUnitVector() * (current_strength * DEFAULT_STRENGTH);
      shake.x *= 0.1f;
      return shake;
    case CameraShakeType.GRAY_EXPLOSION :
      shake  = RUtility.RandomUnitVector() * (current_strength * DEFAULT_STRENGTH);
      shake.y *= 0.2f;
      shake.x += UnityEngine.Random.Range(-1f, 1f) * current_strength;
      return shake;
    case CameraShakeType.BOMB_EXPLOSION :
    case CameraShakeType.WIPER_EXPLOSION :
    case CameraShakeType.QUICK_EXPLOSION :
      // Two random directions of length 3 and 2 (times the strength) are summed, so the offset is
      // at most 5 times the strength and can cancel down to 1.
      shake  = RUtility.RandomUnitVector() * (current_strength * (DEFAULT_STRENGTH * 3/5));
      shake += RUtility.RandomUnitVector() * (current_strength * (DEFAULT_STRENGTH * 2/5));
      return shake;
    }
  }
}
}
