using UnityEngine;
using Ralvelia;

/// <summary>
/// One render layer: a mesh of quads that RGame fills between StartDrawing and EndDrawing, drawn
/// with one atlas texture. RGame writes straight into vertices, uvs and colors; quads past
/// num_quads are collapsed to a point so nothing stale shows.
/// </summary>
public class UnityRenderLayer : MonoBehaviour
{
    public const int MAX_QUADS = 6000;

    public int layer_index;
    public int num_quads;
    public Vector3[] vertices;
    public Vector2[] uvs;
    public Color[] colors;
    public Mesh mesh;
    public MeshRenderer mesh_renderer;

    /// <summary>
    /// size multiplies the quad capacity, for the layer that carries the most particles.
    /// </summary>
    public void InitRenderLayer(int idx, int size)
    {
        layer_index = idx;
        int quads = MAX_QUADS * size;
        vertices = new Vector3[quads * 4];
        uvs = new Vector2[quads * 4];
        colors = new Color[quads * 4];
        int[] triangles = new int[quads * 6];
        for (int q = 0; q < quads; q++)
        {
            // Two triangles per quad: corners 0,1,2 and 0,2,3.
            triangles[q * 6 + 0] = q * 4 + 0;
            triangles[q * 6 + 1] = q * 4 + 1;
            triangles[q * 6 + 2] = q * 4 + 2;
            triangles[q * 6 + 3] = q * 4 + 0;
            triangles[q * 6 + 4] = q * 4 + 2;
            triangles[q * 6 + 5] = q * 4 + 3;
        }
        mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.colors = colors;
        mesh.triangles = triangles;
        gameObject.AddComponent<MeshFilter>().mesh = mesh;
        mesh_renderer = gameObject.AddComponent<MeshRenderer>();
        mesh_renderer.material = new Material();
        SetLayerDepth(idx);
    }

    public void SetLayerDepth(int depth)
    {
        mesh_renderer.sortingOrder = depth;
    }

    public void SetTexture(Texture tex)
    {
        mesh_renderer.material.mainTexture = tex;
    }

    /// <summary>
    /// Hands this frame's quads to the mesh.
    /// </summary>
    public void DrawFinal()
    {
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.colors = colors;
    }
}
