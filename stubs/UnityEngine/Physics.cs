// Stand-in for the Unity engine (not Unity's code): box colliders, a character controller that
// moves its transform, triggers between them (sent by UnityHost), raycasts, layers and the camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal bool Live() { return enabled && !destroyed && gameObject.activeInHierarchy; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>Distance along the ray to the box, or -1 when it misses.</summary>
        internal float Intersect(Ray ray, float maxDistance)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            Vector3 h = size * 0.5f;
            double tMin = 0, tMax = double.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9)
                {
                    if (os[i] < -hs[i] || os[i] > hs[i]) return -1;
                    continue;
                }
                double a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                tMin = Math.Max(tMin, Math.Min(a, b));
                tMax = Math.Min(tMax, Math.Max(a, b));
                if (tMin > tMax) return -1;
            }
            return tMin <= maxDistance ? (float)tMin : -1;
        }

        internal bool Overlaps(CharacterController cc)
        {
            Vector3 min, max;
            Bounds(out min, out max);
            Vector3 c = cc.transform.position + cc.center;
            Vector3 e = new Vector3(cc.radius, cc.height * 0.5f, cc.radius);
            return c.x + e.x > min.x && c.x - e.x < max.x && c.y + e.y > min.y && c.y - e.y < max.y
                && c.z + e.z > min.z && c.z - e.z < max.z;
        }

        private void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 w = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 velocity { get; private set; }
        private int movedFrame = -1;

        public void Move(Vector3 motion)
        {
            transform.position += motion;
            float dt = Time.deltaTime;
            velocity = dt > 0 ? motion / dt : Vector3.zero;
            movedFrame = Time.frameCount;
        }

        internal void StopIfIdle()
        {
            if (movedFrame < Time.frameCount) velocity = Vector3.zero;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in UnityHost.colliders)
            {
                if (!(c is BoxCollider box) || !box.Live() || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float d = box.Intersect(ray, maxDistance);
                if (d >= 0 && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = box };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "PlayerRaycast" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Behaviour b in UnityHost.behaviours)
                {
                    if (b is Camera cam && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        public Ray ViewportPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((pos.x - 0.5f) * 2 * tan * aspect, (pos.y - 0.5f) * 2 * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
