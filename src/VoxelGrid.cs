/*
 * Fills a unit square on the local XZ plane with resolution × resolution copies of the voxel
 * prefab at Awake.
 */
using UnityEngine;

[SelectionBase]
public class VoxelGrid : MonoBehaviour
{
    public int resolution;
    public GameObject voxelPrefab;

    private bool[] voxels;
    private float voxelSize;

    private void Awake()
    {
        voxels = new bool[resolution * resolution];       
        // Resolution 4 gives size 0.25; voxel x=1, z=2 sits at (0.375, 0, 0.625), scaled 0.25.
        voxelSize = 1f / resolution;

        // i counts row by row, equal to z × resolution + x.
        for (int i = 0, z = 0; z < resolution; z++)
            for (int x = 0; x < resolution; x++, i++)
                CreateVoxel(i, x, z);
    }

    private void CreateVoxel(int i, int x, int z)
    {
        GameObject o = Instantiate(voxelPrefab);
        o.transform.parent = transform;
        o.transform.localPosition = new Vector3((x + 0.5f) * voxelSize, 0, (z + 0.5f) * voxelSize);
        o.transform.localScale = Vector3.one * voxelSize;
    }
}
