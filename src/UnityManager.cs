/*
 * Boots the game on Awake and drives it each frame: Update runs the GIF recorder step and then the
 * game update, and LateUpdate draws the game and flushes every render layer. StartGame picks
 * texture and particle tiers from ipowerful, then wires up the audio layer, camera, game,
 * IAPManager and render layers, with each later step using earlier ones. It also records short
 * gameplay clips, exports them as GIFs and uploads the result, exposing progress and completion
 * flags the game can poll. A small on-screen debug log is kept as well.
 */
using System;
using EasyMobile;
using UnityEngine;
using Ralvelia;
using SleekRender;

public class UnityManager : MonoBehaviour
{
	public static bool tablet=false;

	public static int itexture = 1;
	public static int itexture_ui = 1;
    public static int iparticles = 1;

    public int ipowerful = 4;

    public static int TEXTURE_MIN = 0;
    public static int TEXTURE_MAX = 1;
    public static int TEXTURE_MAX_UI = 1;

    public EasyMobile.Recorder gif_recorder;

    // Publish the last recorded gif animation via Giphy.
    [HideInInspector]
    public string giphy_url;

    [HideInInspector]
    public string gif_path = string.Empty;

	[HideInInspector]
	public AnimatedClip gif_clip;

	[HideInInspector]
	public bool gif_export_in_progress;

	[HideInInspector]
	public bool gif_export_complete;

	[HideInInspector]
	public bool gif_upload_complete;

	[HideInInspector]
	public bool gif_upload_error;

	[HideInInspector]
	public string gif_upload_err_msg;

	[HideInInspector]
	public int gif_progress;

	[HideInInspector]
	public int gif_last_frame_count;

	float stop_delay;
	bool start_delayed;
	int start_delay_frames;

    void Awake()
    {
        if (!RuntimeManager.IsInitialized())
        {
            RuntimeManager.Init();
        }
		StartGame ();
        // Screen.sleepTimeout is in seconds, so the screen may sleep after three minutes without
        // input.
        Screen.sleepTimeout = 180;
    }


	private void StartGame() {

		Application.targetFrameRate = 60;

		float pixelWidth = Screen.width;  // either the width
		float pixelHeight = Screen.height;  // or the height of the screen, whichever is longer
		if (pixelHeight < pixelWidth) {
			float t = pixelHeight;
			pixelHeight = pixelWidth;
			pixelWidth = t;
		}

        tablet = true;

		// ratio is the short side over the long side whatever the orientation: 1920x1080 and
		// 1080x1920 both give 0.5625.
		ratio = pixelWidth / pixelHeight;
		
		// Values 0-2 use low textures and particle level 1, 3 keeps low textures with particle
		// level 2, and 4 uses high textures; any other value leaves the static defaults of 1.
		switch (ipowerful) {
		case 0:
		case 1:
		case 2:
			itexture=0;			
			itexture_ui = 0;			
			iparticles=1;
			break;
		case 3:
			itexture=0;			
			itexture_ui = 0;			
			iparticles=2;
			break;
        case 4:
			itexture=1;
			itexture_ui = 1;
			iparticles=2;
			break;
		}


		box = GetComponent<BoxCollider> ();


        // AUDIO LAYER
        audio_layer = GameObject.Find("AudioLayer");
        // InitAudio runs before the game exists; the layer's game field is set only once RGame is
        // created below.
        audio_layer_script = audio_layer.GetComponent<UnityAudioLayer>();
        audio_layer_script.InitAudio();

        // CAMERA
        main_camera = GameObject.Find("Main Camera");
		camera_script = main_camera.GetComponent<UnityCamera> ();
		camera_script.Init (ratio);

		// GAME

		game = new RGame (this);
        game.Initialize();
        game.InitAtlasUVs();

        audio_layer_script.game = game;
        iap_manager = new IAPManager(game);

		// render_layer_script must already have at least render_layer.Length entries, since it is
		// filled by index, not allocated here.
		num_render_layers = render_layer.Length;
		for (int i = 0; i < num_render_layers; i++) {
			render_layer_script[i] = render_layer[i].GetComponent<UnityRenderLayer> ();
			// Only the BASE layer gets 2, and only when the particle level is above 1; all other
			// layers get 1.
			render_layer_script[i].InitRenderLayer(i, (iparticles>1&&i==(int)RenderLayers.BASE) ? 2 : 1);
		}

		render_layer_script[(int)RenderLayers.BASE2].SetLayerDepth(4);

        LoadDefaultTextures();
        InitRecorder();
        // InitDrawing comes last, after the layers have their textures.
        game.InitDrawing();


	}

    public void LoadDefaultTextures()
    {
        SetGameTextures();
        SetUITextures();
    }

    public void SetGameTextures()
    {
        // Tier 0 selects texture_low and tier 1 selects texture_hi for the game layers; other
        // values leave the layers untouched.
        switch (itexture)
        {
            case 0:
                SetTextureURL(render_layer_script[(int)RenderLayers.BASE], 0);
                SetTextureURL(render_layer_script[(int)RenderLayers.ADD], 0);
                break;
            case 1:
                SetTextureURL(render_layer_script[(int)RenderLayers.BASE], 1);
                SetTextureURL(render_layer_script[(int)RenderLayers.ADD], 1);
                break;
        }
    }

    public void SetUITextures()
    {
        switch (itexture_ui)
        {
            case 0:
                SetTextureURL(render_layer_script[(int)RenderLayers.BASE2], 0);
                SetTextureURL(render_layer_script[(int)RenderLayers.OVERLAY], 0);
                break;
            case 1:
                SetTextureURL(render_layer_script[(int)RenderLayers.BASE2], 1);
                SetTextureURL(render_layer_script[(int)RenderLayers.OVERLAY], 1);
                break;
        }
    }

	public Texture texture_hi, texture_low;

    public void SetTextureURL(UnityRenderLayer url, int tex)
    {
        switch (tex)
        {
            case 0:
                url.SetTexture(texture_low);
                break;
            case 1:
                url.SetTexture(texture_hi);
                break;
        }
    }

	public void InitRecorder() {
        // Capture size follows ratio: below 0.55 it is 340 by 340, below 0.7 it is 380 by 380, and
        // otherwise 420 by 420. A 0.5625 screen gets 380.
        if (ratio < 0.55f)
        {
            gif_recorder.Setup(true, 340, 340, 7, 7.5f);
        }
        else if (ratio < 0.7f)
        {
            gif_recorder.Setup(true, 380, 380, 7, 8f);
        }
        else
        {
            gif_recorder.Setup(true, 420, 420, 7, 8.5f);
        }
    }

    public void StartRecording()
    {
        // A stop still pending from StopRecording is carried out now, and a fresh start is
        // scheduled two GIFUpdate calls later instead of continuing the old capture; the clip from
        // that stop is not kept.
        if (stop_delay > 0)
        {
            Gif.StopRecording(gif_recorder);
            stop_delay = 0;
            start_delayed = true;
            start_delay_frames = 2;
        }
        else if (!gif_recorder.IsRecording())
        {
            Gif.StartRecording(gif_recorder);
        }
    }
	
	/// <summary>
	/// Only schedules the stop; GIFUpdate performs it after delay seconds of frame time, so the
	/// capture still includes the moments after this call.
	/// </summary>
	public void StopRecording(float delay=1.25f) {
        stop_delay = delay;
    }

	public void GIFUpdate() {
		if(stop_delay>0) {
			stop_delay-=Time.deltaTime;
			if(stop_delay<=0 && gif_recorder.IsRecording()) {
				StopRecordingNow();
                gif_last_frame_count = gif_clip.Frames.Length;
            }
		}
		// Decrements every frame and goes below zero when idle; a restart scheduled at 2 fires on
		// the second call.
		start_delay_frames--;
		if(start_delayed && start_delay_frames<=0) {
			start_delayed = false;
			Gif.StartRecording(gif_recorder);
		}
	}
	
	public void StopRecordingNow() {
		// Resets the export and upload flags so a new clip starts a fresh share cycle.
		gif_clip = Gif.StopRecording (gif_recorder);
		gif_export_complete = false;
		gif_upload_complete = false;
		gif_upload_error = false;
		game.gif_export_started = false;
	}

	public bool CanShareGIF() {
		if(gif_clip!=null) {
			// Sharing needs a finished clip with more than four frames and no capture running.
			return (!gif_recorder.IsRecording()&&gif_last_frame_count>4);
		}	
		return false;
	}
	
	public void ExportRecording() {
		if(gif_clip!=null)
        {
            DateTime now = DateTime.Now;
            // The name is a prefix plus month, day, hour, minute and second, so exports made in
            // different seconds get different names.
            string fname = "slydris2_" + now.Month + "_" + now.Day + "_" + now.Hour + "_" + now.Minute + "_" + now.Second;
            int startFrame = 0;
			int gifQuality = 85;
			// Optionally specify which thread we want the encoding procedure to be executed.
			// If specified the lowest priority, this might take longer to complete in case the recording was too long.
			System.Threading.ThreadPriority encodingThreadPriority = System.Threading.ThreadPriority.Normal;
			
			Gif.ExportGif(gif_clip, fname, startFrame, gifQuality, encodingThreadPriority, OnGifExportProgress, OnGifExportCompleted);
			
			gif_progress = 0;
			gif_export_in_progress = true;
		}
	}
	
	private void OnGifExportProgress(AnimatedClip clip, float progress)
	{
		// gif_progress only rises, so a lower report arriving out of order never moves it back.
		int iprogress = (int)(progress*100);
		if(iprogress>gif_progress) gif_progress = iprogress;
	}

	private void OnGifExportCompleted(AnimatedClip clip, string path) {
		gif_path = path;
		gif_export_in_progress = false;
		gif_export_complete = true;
		// Reset to 0 because the upload's progress reports reuse the same field.
		gif_progress = 0;
		
		GiphyUploadParams giphy_parms;
		giphy_parms = new GiphyUploadParams ();
		giphy_parms.localImagePath = path;
		giphy_parms.tags = "slydris 2, ralvelia, puzzle, games";
		giphy_parms.sourcePostUrl = "http://studio.example/";
		giphy_parms.isHidden = false;
        // The upload starts automatically right after every export finishes.
        UploadToGiphyWithProductionKey(giphy_parms);
    }

    // Create an account on Giphy and go to the Dashboard to gain access to the API keys.

    private void UploadToGiphyWithBetaKey(GiphyUploadParams content)
    {
        // Beta key is for users to experiment with basic API functions with Giphy.
        Giphy.Upload(content, OnGiphyUploadProgress, OnGiphyUploadCompleted, OnGiphyUploadFailed);
    }

    private void UploadToGiphyWithProductionKey(GiphyUploadParams content)
    {
        // Production key is for actual production use. Get this key when you have a real app.
        Giphy.Upload("Ralvelia", "YOUR_GIPHY_API_KEY", content, OnGiphyUploadProgress, OnGiphyUploadCompleted, OnGiphyUploadFailed);
    }

    // Various callbacks for Giphy upload procedure.
    private void OnGiphyUploadProgress(float progress)
    {
		int iprogress = (int)(progress*100);
		if(iprogress>gif_progress) gif_progress = iprogress;	
    }

    private void OnGiphyUploadCompleted(string url)
    {
        gif_upload_complete = true;
        giphy_url = url;
    }

    /// <summary>
    /// A failure sets gif_upload_error and keeps the message, while gif_upload_complete stays
    /// false.
    /// </summary>
    private void OnGiphyUploadFailed(string error)
    {
        Debug.Log("Uploading to Giphy has failed with error: " + error);
		gif_upload_error = true;
		gif_upload_err_msg = error;
    }

	// Game

	private RGame game;

	public SleekRenderSettings[] srs;

    // Layers

    private int num_render_layers;
	public GameObject[] render_layer;
	public UnityRenderLayer[] render_layer_script;

    // Audio

    public GameObject audio_layer;
    public UnityAudioLayer audio_layer_script;
    public UnityEngine.Audio.AudioMixer audio_mixer;

    // Camera

    public GameObject main_camera;
	public UnityCamera camera_script;

    public Camera overlay_camera;

    public void OnApplicationQuit()
    {
        game.SaveToDevice(false);

    }

    public void OnApplicationPause()
    {
        game.SaveToDevice(false);
    }

    public IAPManager iap_manager;
    public BoxCollider box;

    void Update()
	{
		GIFUpdate ();
		game.Update ();
	}

	void LateUpdate()
	{
		game.Draw();
		for (int i = 0; i < num_render_layers; i++) {
			// Each layer mesh gets bounds of 10000 units around the camera, so Unity's culling
			// does not drop it wherever its geometry lies.
			render_layer_script[i].mesh.bounds=new Bounds(camera_script.cam_position,Vector3.one*10000f);
		}
		for (int i = 0; i < num_render_layers; i++) {
			// DrawFinal runs only after game.Draw and all the bounds updates in the same
			// LateUpdate.
			render_layer_script[i].DrawFinal();		
		}
	}

	public static float ratio;

	// OVERLAY DEBUG
	public static string[] debug_strings=new string[15]
	{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,
		string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,
		string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
	public static bool debug_overlay = true;

	public void OnGUI()
	{
		if(debug_overlay) {
			GUI.skin.label.normal.textColor = Color.red;
			for(int i=0; i<debug_strings.Length;i++) {
				GUILayout.Label(debug_strings[i]);
			}
		}
	}
	
	public static void DebugOut(string s) {
		if (debug_overlay) {
			// Shifts older lines down one slot and puts s at index 0; the oldest of the 15 lines
			// drops off.
			for(int i=debug_strings.Length-1; i>0;i--) {
				debug_strings[i]=debug_strings[i-1];
			}
			debug_strings[0]=s;
		}
	}

}
