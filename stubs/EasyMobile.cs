// Stand-in for the EasyMobile plug-in's runtime, GIF recorder/exporter, Giphy upload, sharing and store
// review: no renderer, so recorded frames are blank, but the GIF file is really written (ImageSharp);
// Giphy is a server that can't be had, so an upload is a copy into an "uploads" folder. Callbacks reach
// the game on the main thread through the runtime object's Update, one step a frame, as in the plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing.Processors.Quantization;
using UnityEngine;

namespace EasyMobile
{
	public static class RuntimeManager
	{
		static RuntimeHelper helper;
		internal static readonly Queue<Action> main_thread = new Queue<Action>();

		public static bool IsInitialized() => helper != null && !helper.gameObject.destroyed;

		// Creates the runtime object; the host calls its Update each frame like any MonoBehaviour's.
		public static void Init()
		{
			main_thread.Clear();
			helper = new GameObject("EasyMobile Runtime").AddComponent<RuntimeHelper>();
		}

		internal static void RunOnMainThread(Action action) => main_thread.Enqueue(action);
	}

	// Runs the callbacks queued before this frame; those they queue wait for the next frame.
	internal sealed class RuntimeHelper : MonoBehaviour
	{
		void Update()
		{
			for (int n = RuntimeManager.main_thread.Count; n > 0; n--)
				RuntimeManager.main_thread.Dequeue()();
		}
	}

	public class Recorder : MonoBehaviour
	{
		int width, height, fps = 15, max_frames;
		bool recording;
		float timer;
		readonly List<RenderTexture> frames = new List<RenderTexture>();

		// autoHeight: the height follows the width and the screen's aspect.
		public void Setup(bool autoHeight, int width, int height, int framePerSecond, float length)
		{
			this.width = width;
			this.height = autoHeight ? (int)Math.Round((double)width * Screen.height / Screen.width) : height;
			fps = framePerSecond;
			max_frames = Math.Max(1, (int)Math.Round(framePerSecond * length));
		}

		public bool IsRecording() => recording;

		internal void Record()
		{
			frames.Clear();
			timer = 1f / fps;
			recording = true;
		}

		internal AnimatedClip Stop()
		{
			recording = false;
			return new AnimatedClip(width, height, fps, frames.ToArray());
		}

		// Keeps one blank frame each 1/fps seconds of game time, only the last fps * length of them.
		void Update()
		{
			if (!recording) return;
			timer += Time.deltaTime;
			if (timer < 1f / fps) return;
			timer -= 1f / fps;
			frames.Add(new RenderTexture(width, height, 0));
			if (frames.Count > max_frames) frames.RemoveAt(0);
		}
	}

	public class AnimatedClip
	{
		public int Width { get; }
		public int Height { get; }
		public int FramePerSecond { get; }
		public RenderTexture[] Frames { get; }

		internal AnimatedClip(int width, int height, int fps, RenderTexture[] frames)
		{
			Width = width;
			Height = height;
			FramePerSecond = fps;
			Frames = frames;
		}
	}

	public static class Gif
	{
		public static void StartRecording(Recorder recorder) => recorder.Record();

		public static AnimatedClip StopRecording(Recorder recorder) => recorder.Stop();

		// Writes <filename>.gif under persistentDataPath now; progress (0.5, 1.0) and then completion
		// (clip, full path) arrive on the following frames through the runtime object.
		public static void ExportGif(AnimatedClip clip, string filename, int loop, int quality, System.Threading.ThreadPriority priority,
			Action<AnimatedClip, float> exportProgressCallback, Action<AnimatedClip, string> exportCompletedCallback)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			string path = Path.Combine(Application.persistentDataPath, filename + ".gif");
			var black = new Rgba32(0, 0, 0, 255);
			using (var image = new Image<Rgba32>(Math.Max(1, clip.Width), Math.Max(1, clip.Height), black))
			{
				// loop: -1 plays once, 0 repeats forever, n repeats n times.
				image.Metadata.GetGifMetadata().RepeatCount = (ushort)(loop < 0 ? 1 : loop);
				int delay = 100 / Math.Max(1, clip.FramePerSecond);
				image.Frames.RootFrame.Metadata.GetGifMetadata().FrameDelay = delay;
				for (int i = 1; i < clip.Frames.Length; i++)
					image.Frames.CreateFrame(black).Metadata.GetGifMetadata().FrameDelay = delay;
				// The frames are blank, so a fixed palette without dithering loses nothing and saves the
				// per-frame palette search.
				image.SaveAsGif(path, new GifEncoder
				{
					ColorTableMode = GifColorTableMode.Global,
					Quantizer = new WebSafePaletteQuantizer(new QuantizerOptions { Dither = null }),
				});
			}
			RuntimeManager.RunOnMainThread(() =>
			{
				exportProgressCallback?.Invoke(clip, 0.5f);
				RuntimeManager.RunOnMainThread(() =>
				{
					exportProgressCallback?.Invoke(clip, 1f);
					RuntimeManager.RunOnMainThread(() => exportCompletedCallback?.Invoke(clip, path));
				});
			});
		}
	}

	public struct GiphyUploadParams
	{
		public string localImagePath;
		public string tags;
		public string sourcePostUrl;
		public bool isHidden;
	}

	public static class Giphy
	{
		public static void Upload(GiphyUploadParams content, Action<float> uploadProgressCallback,
			Action<string> uploadCompletedCallback, Action<string> uploadFailedCallback)
		{
			string src = content.localImagePath;
			if (string.IsNullOrEmpty(src) || !File.Exists(src))
			{
				RuntimeManager.RunOnMainThread(() => uploadFailedCallback?.Invoke("local file not found: " + src));
				return;
			}
			string dir = Path.Combine(Application.persistentDataPath, "uploads");
			Directory.CreateDirectory(dir);
			string copy = Path.Combine(dir, Path.GetFileName(src));
			File.Copy(src, copy, true);
			string url = new Uri(Path.GetFullPath(copy)).AbsoluteUri;
			RuntimeManager.RunOnMainThread(() =>
			{
				uploadProgressCallback?.Invoke(1f);
				RuntimeManager.RunOnMainThread(() => uploadCompletedCallback?.Invoke(url));
			});
		}

		public static void Upload(string username, string apiKey, GiphyUploadParams content, Action<float> uploadProgressCallback,
			Action<string> uploadCompletedCallback, Action<string> uploadFailedCallback)
			=> Upload(content, uploadProgressCallback, uploadCompletedCallback, uploadFailedCallback);
	}

	public static class Sharing
	{
		public static void ShareText(string text) => Console.WriteLine("Share text: " + text);

		public static void ShareTexture2D(Texture2D texture, string filename, string message, string subject)
		{
			string size = texture != null ? texture.width + "x" + texture.height : "no image";
			Console.WriteLine("Share image: " + filename + " (" + size + ") message: " + message + " subject: " + subject);
		}

		// No renderer: a blank texture of the asked size.
		public static Texture2D CaptureScreenshot(float startX, float startY, float width, float height) => new Texture2D((int)width, (int)height);
	}

	public static class StoreReview
	{
		public static void RequestRating() => Console.WriteLine("Store review requested");
	}
}
