// The start: does Unity's part on this machine. It builds the scene the game expects (the objects,
// their components and inspector values), calls the lifecycle methods Unity would call, and feeds
// the player's touches and keys. Positions are in the game's UI space (origin at the screen
// centre, y down); they reach the game as screen pixels through the camera.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Ralvelia;
using UnityEngine;

public class GameHost
{
    /// <summary>
    /// Used both as Time.deltaTime and as the step Time.time takes each Frame, so "frames 60"
    /// advances one second of game time.
    /// </summary>
    public const float FRAME_TIME = 1f / 60f;

    public UnityManager manager;
    public Camera camera;
    public RGame game;
    /// <summary>
    /// Null while no finger is down; a held position is fed to the game again on every Frame until
    /// Release clears it.
    /// </summary>
    Vector2? finger;
    /// <summary>
    /// The top-level objects that Quit destroys.
    /// </summary>
    GameObject[] scene;

    public GameHost(string save_dir)
    {
        Directory.CreateDirectory(save_dir);
        // The absolute path keeps save files under save_dir whatever the working directory is
        // later.
        Application.persistentDataPath = Path.GetFullPath(save_dir);
        Screen.width = 1080;
        Screen.height = 1920;
        Screen.dpi = 440;
        Time.deltaTime = FRAME_TIME;
        // Input starts with no touches and no keys, before Awake can read it.
        Input.SetTouches();
        Input.SetKeysDown();

        GameObject cam_obj = new GameObject("Main Camera");
        camera = cam_obj.AddComponent<Camera>();
        // x and y stay 0, so ToScreen's camera offset c is zero unless the game moves the camera.
        cam_obj.transform.position = new Vector3(0f, 0f, -10f);
        cam_obj.AddComponent<UnityCamera>();
        EasyMobile.Recorder recorder = cam_obj.AddComponent<EasyMobile.Recorder>();

        UnityAudioLayer audio = new GameObject("AudioLayer").AddComponent<UnityAudioLayer>();
        for (int i = 0; i < audio.music_clips.Length; i++)
        {
            // Slot i is named by casting i to Music, so the clips line up with the Music order.
            audio.music_clips[i] = new AudioClip(((Music)i).ToString(), 44100 * 60, 44100);
        }

        GameObject[] layers = new GameObject[(int)RenderLayers.NUM];
        for (int i = 0; i < layers.Length; i++)
        {
            layers[i] = new GameObject("RenderLayer" + i);
            layers[i].AddComponent<UnityRenderLayer>();
        }

        GameObject manager_obj = new GameObject("UnityManager");
        BoxCollider box = manager_obj.AddComponent<BoxCollider>();
        box.size = new Vector3(4000f, 4000f, 1f);
        manager = manager_obj.AddComponent<UnityManager>();
        manager.render_layer = layers;
        manager.render_layer_script = new UnityRenderLayer[layers.Length];
        manager.texture_hi = new Texture2D(2048, 2048);
        manager.texture_low = new Texture2D(2048, 2048);
        manager.gif_recorder = recorder;

        scene = new GameObject[] { cam_obj, audio.gameObject, layers[0], layers[1], layers[2], layers[3], manager_obj };
        // Awake runs only after every inspector value above is set; the private game field is read
        // by reflection afterwards.
        Call(manager, "Awake");
        game = (RGame)typeof(UnityManager).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
    }

    static void Call(object target, string method)
    {
        // Public and private instance methods are both found; a behaviour without the method is
        // skipped.
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (m != null) m.Invoke(target, null);
    }

    /// <summary>
    /// One frame as Unity runs it: input, every Update, every LateUpdate, OnGUI, then the
    /// coroutines waiting for the end of the frame.
    /// </summary>
    public void Frame()
    {
        // A held finger becomes one touch at its screen pixel; otherwise the game sees no touch
        // this frame.
        if (finger.HasValue) Input.SetTouches(ToScreen(finger.Value));
        else Input.SetTouches();
        Time.time += FRAME_TIME;
        // The behaviour list is taken once, so an object created during Update gets no LateUpdate
        // or OnGUI until the next Frame.
        MonoBehaviour[] behaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour b in behaviours) Call(b, "Update");
        foreach (MonoBehaviour b in behaviours) Call(b, "LateUpdate");
        foreach (MonoBehaviour b in behaviours) Call(b, "OnGUI");
        foreach (MonoBehaviour b in behaviours) b.StepCoroutines();
        // Keys are cleared only after the frame, so a key set by Key is down for exactly one
        // frame.
        Input.SetKeysDown();
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++) Frame();
    }

    /// <summary>
    /// Touch and Move only store the position; the game sees it on the next Frame.
    /// </summary>
    public void Touch(float x, float y) { finger = new Vector2(x, y); }
    public void Move(float x, float y) { finger = new Vector2(x, y); }
    public void Release() { finger = null; }

    public void Key(KeyCode key)
    {
        // The frame runs at once so the key press cannot be cleared before the game sees it.
        Input.SetKeysDown(key);
        Frame();
    }

    public void Quit()
    {
        // The game gets its quit call before its objects are destroyed.
        manager.OnApplicationQuit();
        foreach (GameObject go in scene) UnityEngine.Object.Destroy(go);
    }

    /// <summary>
    /// UI point to the screen pixel under it: y flips to world space, then the camera's
    /// orthographic view maps onto the screen.
    /// </summary>
    Vector2 ToScreen(Vector2 ui)
    {
        // Example with the camera at (0,0) and an orthographicSize of 960: half_w is 540, and UI
        // (100,-200) maps to pixel (640,1160), above the centre because screen y grows upward.
        Vector3 c = camera.transform.position;
        float half_h = camera.orthographicSize;
        float half_w = half_h * Screen.width / Screen.height;
        return new Vector2((ui.x - c.x) / (2f * half_w) * Screen.width + Screen.width * 0.5f,
            (-ui.y - c.y) / (2f * half_h) * Screen.height + Screen.height * 0.5f);
    }

    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("game state: " + game.game_state + "  menu state: " + game.menu_state + "  gameplay state: " + game.gameplay_state + "  paused: " + game.paused);
        sb.AppendLine("score: " + game.game_score + "  best: " + game.best_score_normal + " / speed " + game.best_score_speed
            + "  gems: " + game.game_gems + "  skips: " + game.game_skips + "  rank: " + game.game_rank + "  tutorial: " + game.tutorial_state);
        sb.Append("ui:");
        // Only live elements that are not fading out are listed, each with its text in brackets
        // when it has any.
        foreach (UIElement e in game.ui_front.ui_element)
        {
            if (e.alive && !e.fade_die) sb.Append(" " + e.type + (e.display_string != string.Empty ? "(" + e.display_string + ")" : string.Empty));
        }
        sb.AppendLine();
        char[,] cells = GridChars(game.grid);
        // The top row comes first, so row 0 is printed as the last line.
        for (int row = Grid.ROWS - 1; row >= 0; row--)
        {
            for (int col = 0; col < Grid.COLS; col++) sb.Append(cells[col, row]);
            sb.AppendLine();
        }
        return sb.ToString();
    }

    /// <summary>
    /// One character a cell: '.' empty, 'b'/'r' blue/red block, 'L' locked, 'G' gray, 'X' breaker,
    /// 'U' buster.
    /// </summary>
    public static char[,] GridChars(Grid grid)
    {
        // Indexed [col, row], the same order as the block shapes.
        char[,] cells = new char[Grid.COLS, Grid.ROWS];
        for (int col = 0; col < Grid.COLS; col++)
            for (int row = 0; row < Grid.ROWS; row++) cells[col, row] = '.';
        foreach (Block b in grid.blocks)
        {
            if (!b.alive) continue;
            // A block type the switch does not name is drawn as 'b'.
            char ch = 'b';
            switch (b.type)
            {
                case BlockType.NORMAL: ch = b.color == BlockColor.RED ? 'r' : 'b'; break;
                case BlockType.LOCKED: ch = 'L'; break;
                case BlockType.GRAY: ch = 'G'; break;
                case BlockType.BREAKER: ch = 'X'; break;
                case BlockType.BUSTER: ch = 'U'; break;
            }
            // The 3 by 3 shape is centred on the block's cell; for a block at col 2, row 5,
            // shape[0,0] fills cell (1,4).
            for (int c = 0; c < 3; c++)
                for (int r = 0; r < 3; r++)
                    if (b.shape[c, r]) cells[b.col + c - 1, b.row + r - 1] = ch;
        }
        return cells;
    }

    /// <summary>
    /// Runs the player's script, one command a line; returns false once it quit.
    /// </summary>
    public bool Run(TextReader script, TextWriter output)
    {
        string line;
        while ((line = script.ReadLine()) != null)
        {
            // Runs of spaces count as one separator.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped.
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            switch (w[0])
            {
                // A missing or non-numeric argument throws, which ends Run.
                case "frames": Frames(int.Parse(w[1])); break;
                case "touch": Touch(float.Parse(w[1]), float.Parse(w[2])); break;
                case "move": Move(float.Parse(w[1]), float.Parse(w[2])); break;
                case "release": Release(); break;
                // The name must match a KeyCode member exactly.
                case "key": Key(Enum.Parse<KeyCode>(w[1])); break;
                case "show": output.Write(Show()); break;
                // Returning false tells the caller that Quit has already run.
                case "quit": Quit(); return false;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }
        // The script ran out without "quit", so the caller still has to quit.
        return true;
    }
}
