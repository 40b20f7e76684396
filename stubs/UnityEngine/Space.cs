// A plain stand-in for the Unity engine, which is not on these machines and is not rebuilt: vectors,
// transforms and the little maths that the scripts call. System.Numerics does the matrix work; its
// rotations, applied to row vectors, turn the same way as Unity's (positive yaw turns forward to +x,
// positive pitch turns it down).
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z)
        {
        }

        internal N.Vector3 n => new N.Vector3(x, y, z);

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.n, b.n));
        public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        /// <summary>Degrees: yaw about Y, pitch about X (positive looks down), roll about Z.</summary>
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        /// <summary>Setting it keeps the local values, not the world ones.</summary>
        public Transform parent;

        private N.Quaternion localRotation => N.Quaternion.CreateFromYawPitchRoll(
            localEulerAngles.y * System.MathF.PI / 180, localEulerAngles.x * System.MathF.PI / 180, localEulerAngles.z * System.MathF.PI / 180);

        internal N.Quaternion rotation => parent == null ? localRotation : N.Quaternion.Concatenate(localRotation, parent.rotation);

        /// <summary>Scale, then rotate, then move, then the parent's own, for row vectors.</summary>
        internal N.Matrix4x4 localToWorld =>
            N.Matrix4x4.CreateScale(localScale.n) * N.Matrix4x4.CreateFromQuaternion(localRotation) * N.Matrix4x4.CreateTranslation(localPosition.n)
            * (parent == null ? N.Matrix4x4.Identity : parent.localToWorld);

        public Vector3 position
        {
            get => new Vector3(localToWorld.Translation);
            set
            {
                N.Matrix4x4.Invert(parent == null ? N.Matrix4x4.Identity : parent.localToWorld, out N.Matrix4x4 toParent);
                localPosition = new Vector3(N.Vector3.Transform(value.n, toParent));
            }
        }

        public Vector3 TransformDirection(Vector3 direction) => new Vector3(N.Vector3.Transform(direction.n, rotation));

        public int childCount => GameObject.all.Count(o => o.transform.parent == this);

        public Transform GetChild(int index) => GameObject.all.Where(o => o.transform.parent == this).ElementAt(index).transform;
    }
}
