using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Terrain that the player adds to and digs. A grid of density values, one a unit apart, is solid
/// where the value is above zero; the mesh is the surface between solid and empty, built by marching
/// tetrahedra (each grid cube split into six), and is handed to the MeshFilter and the MeshCollider so
/// that clicks land on the surface actually built.
/// </summary>
public class Marching : MonoBehaviour
{
    [Header("Grid Size")]
    public int width = 16;
    public int height = 8;
    public int depth = 16;

    /// <summary>
    /// Height of the plain ground that Start fills the grid with. Between grid points, so that the
    /// points just above and below it are within reach of an edit at the surface.
    /// </summary>
    public float groundLevel = 2.5f;

    private float[,,] density;
    private Mesh mesh;

    // A cube's corners, and the six tetrahedra, all around the diagonal from corner 0 to corner 6,
    // that fill it.
    private static readonly int[,] corners = { { 0, 0, 0 }, { 1, 0, 0 }, { 1, 0, 1 }, { 0, 0, 1 }, { 0, 1, 0 }, { 1, 1, 0 }, { 1, 1, 1 }, { 0, 1, 1 } };
    private static readonly int[,] tetrahedra = { { 0, 5, 1, 6 }, { 0, 1, 2, 6 }, { 0, 2, 3, 6 }, { 0, 3, 7, 6 }, { 0, 7, 4, 6 }, { 0, 4, 5, 6 } };

    // Start is called before the first frame update
    void Start()
    {
        density = new float[width + 1, height + 1, depth + 1];
        for (int x = 0; x <= width; x++)
            for (int y = 0; y <= height; y++)
                for (int z = 0; z <= depth; z++)
                    density[x, y, z] = groundLevel - y;

        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        BuildMesh();
    }

    /// <summary>
    /// point is in world space, as a raycast gives it: the grid points within one unit of it become
    /// solid.
    /// </summary>
    public void PlaceTerrain(Vector3 point)
    {
        SetDensity(point, 1f);
    }

    /// <summary>
    /// The grid points within one unit of the world point become empty.
    /// </summary>
    public void RemoveTerrain(Vector3 point)
    {
        SetDensity(point, -1f);
    }

    private void SetDensity(Vector3 point, float value)
    {
        Vector3 local = point - transform.position;

        for (int x = 0; x <= width; x++)
            for (int y = 0; y <= height; y++)
                for (int z = 0; z <= depth; z++)
                {
                    Vector3 offset = new Vector3(x, y, z) - local;
                    if (Vector3.Dot(offset, offset) <= 1f)
                        density[x, y, z] = value;
                }

        BuildMesh();
    }

    private void BuildMesh()
    {
        List<Vector3> vertices = new List<Vector3>();
        Vector3[] points = new Vector3[4];
        float[] values = new float[4];

        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                for (int z = 0; z < depth; z++)
                    for (int t = 0; t < 6; t++)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            int c = tetrahedra[t, k];
                            int cx = x + corners[c, 0], cy = y + corners[c, 1], cz = z + corners[c, 2];
                            points[k] = new Vector3(cx, cy, cz);
                            values[k] = density[cx, cy, cz];
                        }
                        MarchTetrahedron(points, values, vertices);
                    }

        // Every triangle has its own three vertices, in order.
        int[] triangles = new int[vertices.Count];
        for (int i = 0; i < triangles.Length; i++)
            triangles[i] = i;

        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles;
        mesh.RecalculateNormals();

        // Handed on again so the collider takes the new shape.
        GetComponent<MeshCollider>().sharedMesh = mesh;
    }

    /// <summary>
    /// Within a tetrahedron the interpolated density is linear, so the surface there is flat: a
    /// triangle where one corner is alone on its side, a quad where the corners split two and two.
    /// </summary>
    private void MarchTetrahedron(Vector3[] points, float[] values, List<Vector3> vertices)
    {
        List<int> solid = new List<int>();
        List<int> empty = new List<int>();
        for (int k = 0; k < 4; k++)
            (values[k] > 0 ? solid : empty).Add(k);

        if (solid.Count == 0 || empty.Count == 0) return;

        Vector3 outward = points[empty[0]] - points[solid[0]];

        if (solid.Count == 2)
        {
            Vector3 a = Crossing(points, values, solid[0], empty[0]);
            Vector3 b = Crossing(points, values, solid[0], empty[1]);
            Vector3 c = Crossing(points, values, solid[1], empty[1]);
            Vector3 d = Crossing(points, values, solid[1], empty[0]);
            AddTriangle(a, b, c, outward, vertices);
            AddTriangle(a, c, d, outward, vertices);
        }
        else
        {
            List<int> lone = solid.Count == 1 ? solid : empty;
            List<int> rest = solid.Count == 1 ? empty : solid;
            AddTriangle(Crossing(points, values, lone[0], rest[0]), Crossing(points, values, lone[0], rest[1]),
                Crossing(points, values, lone[0], rest[2]), outward, vertices);
        }
    }

    // Where the density is zero on the edge from corner i to corner j.
    private Vector3 Crossing(Vector3[] points, float[] values, int i, int j)
    {
        return points[i] + (points[j] - points[i]) * (values[i] / (values[i] - values[j]));
    }

    // Unity shows the side from which the corners run clockwise, so the order is made to face out of
    // the solid.
    private void AddTriangle(Vector3 a, Vector3 b, Vector3 c, Vector3 outward, List<Vector3> vertices)
    {
        vertices.Add(a);
        if (Vector3.Dot(Vector3.Cross(b - a, c - a), outward) >= 0)
        {
            vertices.Add(b);
            vertices.Add(c);
        }
        else
        {
            vertices.Add(c);
            vertices.Add(b);
        }
    }
}
