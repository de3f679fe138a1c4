// Stand-in for UnityEngine's drawing types (Mesh, MeshFilter, MeshRenderer, Material, textures, GUI):
// they hold the data the game hands them; nothing is rasterised.

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public Bounds bounds { get; set; }

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			triangles = new int[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class MeshRenderer : Component
	{
		public Material material { get; set; }
		public int sortingOrder { get; set; }
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		// No depth buffer is kept: nothing is rendered.
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public sealed class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public static class GUILayout
	{
		// No GUI is drawn.
		public static void Label(string text) { }
	}
}
