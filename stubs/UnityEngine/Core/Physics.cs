// Unity engine stand-in (plain, not the real engine): colliders, Physics, Ray, Camera, Screen,
// Canvas. Physics in its plainest form: enabled BoxColliders of active objects are world-space
// axis-aligned boxes (a rotated box becomes the box around it); no forces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World box as min and max corners.
        internal virtual bool Box(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Box(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            // No center offset is modelled, unlike Unity's BoxCollider.center: the box is always
            // centred on the transform's position.
            Vector3 c = t.position;
            Vector3 s = Vector3.Scale(size, t.lossyScale) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            min = c - e;
            max = c + e;
            return true;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        internal static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        static List<Collider> Colliders()
        {
            return Engine.objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            return a.Box(out amin, out amax) && b.Box(out bmin, out bmax)
                && amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        // One physics step: a pair that starts to overlap, one side a trigger, tells both objects.
        internal static void Step()
        {
            List<Collider> all = Colliders();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unity fires trigger events only when one of the pair has a Rigidbody; here
                    // any pair with a trigger counts, and only OnTriggerEnter is ever sent, never
                    // OnTriggerStay, OnTriggerExit or OnCollisionEnter.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
                    {
                        now.Add(Tuple.Create(a, b));
                    }
                }
            }
            foreach (Tuple<Collider, Collider> p in now.Where(p => !touching.Contains(p)).ToList())
            {
                Send(p.Item1, p.Item2);
                Send(p.Item2, p.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider to, Collider other)
        {
            if (!to.destroyed && to.gameObject.activeInHierarchy)
            {
                foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    Engine.Call(mb, "OnTriggerEnter", other);
                }
            }
        }

        // A press of the mouse that hits a collider sends OnMouseDown to its object.
        internal static void MouseDown()
        {
            RaycastHit hit;
            Camera cam = Camera.main;
            if (Input.GetMouseButtonDown(0) && cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity))
            {
                foreach (MonoBehaviour mb in hit.collider.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    Engine.Call(mb, "OnMouseDown");
                }
            }
        }

        // The nearest box the ray enters within maxDistance (slab test).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                Vector3 min, max;
                if (!c.Box(out min, out max))
                {
                    continue;
                }
                // near starts at 0, so a ray whose origin lies inside a box hits that box at
                // distance 0, whereas Unity's raycasts do not detect colliders that contain the
                // origin.
                float near = 0f, far = best;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis), lo = Axis(min, axis), hi = Axis(max, axis);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && (hitInfo.collider == null || near < best))
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(near) };
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, unlike Unity, where these report the real window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera of an active object tagged MainCamera, else the first one.
        public static Camera main
        {
            get
            {
                Camera[] all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // Unity returns null when no enabled camera is tagged MainCamera; this stub falls
                // back to any enabled camera.
                return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }

        // Pixels from the bottom left corner; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            float z = v.z == 0f ? 1e-6f : v.z;
            return new Vector3((v.x * f / aspect / z + 1f) * 0.5f * Screen.width, (v.y * f / z + 1f) * 0.5f * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 d = new Vector3((pos.x / Screen.width * 2f - 1f) * tan * aspect, (pos.y / Screen.height * 2f - 1f) * tan, 1f);
            // The ray starts at the camera's position, whereas Unity's starts on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }
}
