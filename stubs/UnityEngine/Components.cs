// A plain stand-in for the Unity engine, which is not on these machines and is not rebuilt: the
// physics, camera, mesh and audio members that the scripts call. Raycasts really meet box and mesh
// colliders; nothing is drawn and nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public abstract class Collider : Component
    {
        /// <summary>How far along the ray, given in this object's own space, it first meets the collider, or null.</summary>
        internal abstract float? Meet(N.Vector3 origin, N.Vector3 direction);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>A ray that starts inside the box does not meet it.</summary>
        internal override float? Meet(N.Vector3 origin, N.Vector3 direction)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float a = (center.n[i] - size.n[i] / 2 - origin[i]) / direction[i];
                float b = (center.n[i] + size.n[i] / 2 - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near >= 0 && near <= far ? near : null;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        /// <summary>The nearest of the mesh's triangles that the ray meets, from either side.</summary>
        internal override float? Meet(N.Vector3 origin, N.Vector3 direction)
        {
            float? nearest = null;
            int[] triangles = sharedMesh?.triangles ?? new int[0];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                N.Vector3 a = sharedMesh.vertices[triangles[i]].n;
                N.Vector3 ab = sharedMesh.vertices[triangles[i + 1]].n - a, ac = sharedMesh.vertices[triangles[i + 2]].n - a;
                N.Vector3 p = N.Vector3.Cross(direction, ac);
                float det = N.Vector3.Dot(ab, p);
                if (Math.Abs(det) < 1e-12f) continue;
                N.Vector3 s = origin - a, q = N.Vector3.Cross(s, ab);
                float u = N.Vector3.Dot(s, p) / det, v = N.Vector3.Dot(direction, q) / det, t = N.Vector3.Dot(ac, q) / det;
                if (u >= 0 && v >= 0 && u + v <= 1 && t > 0 && (nearest == null || t < nearest)) nearest = t;
            }
            return nearest;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        /// <summary>Nothing is drawn here, so there is no lighting to keep normals for.</summary>
        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public static class Physics
    {
        /// <summary>The nearest collider on an active object that the ray meets within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            N.Vector3 along = N.Vector3.Normalize(direction.n);
            float nearest = maxDistance;
            foreach (GameObject o in GameObject.all.Where(o => o.activeInHierarchy).ToList())
                foreach (Collider collider in o.GetComponents<Collider>())
                {
                    // Distances along the ray are the same in the object's own space, as the ray is
                    // only mapped, not normalised, there.
                    N.Matrix4x4.Invert(o.transform.localToWorld, out N.Matrix4x4 toLocal);
                    float? distance = collider.Meet(N.Vector3.Transform(origin.n, toLocal), N.Vector3.TransformNormal(along, toLocal));
                    if (distance == null || distance > nearest) continue;
                    nearest = distance.Value;
                    hitInfo.transform = o.transform;
                    hitInfo.point = new Vector3(origin.n + along * nearest);
                }
            return hitInfo.transform != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);
    }

    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Camera : Component
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;

        /// <summary>From the camera through a point of the view, (0, 0) at the bottom left and (1, 1) at the top right.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float height = 2 * MathF.Tan(fieldOfView * MathF.PI / 360);
            Vector3 local = new Vector3((position.x - 0.5f) * height * aspect, (position.y - 0.5f) * height, 1);
            return new Ray(transform.position, transform.TransformDirection(local));
        }
    }

    public class AudioClip : Object
    {
        /// <summary>A named blank placeholder.</summary>
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Component
    {
        public float pitch = 1f;

        /// <summary>Each clip played, with the pitch at that moment, for the host to show.</summary>
        public readonly List<(AudioClip clip, float pitch)> played = new List<(AudioClip, float)>();

        public void PlayOneShot(AudioClip clip) => played.Add((clip, pitch));
    }
}
