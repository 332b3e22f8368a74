// Stand-in for UnityEngine.Camera, Screen and Resolution: projection between screen pixels and the world, the window settings.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; private set; }
        public static bool showCursor { get; set; } = true;

        static Screen()
        {
            EngineDriver.OnReset += () => { width = 1280; height = 720; fullScreen = false; showCursor = true; };
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Width, height and fullScreen change at once here, while Unity applies a resolution
            // switch only when the current frame ends.
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }

        /// The monitor's size: the largest of the driver's resolutions.
        public static Resolution currentResolution
        {
            get
            {
                Resolution best = EngineDriver.Resolutions[0];
                foreach (Resolution r in EngineDriver.Resolutions) if (r.width * r.height > best.width * best.height) best = r;
                return best;
            }
        }

        public static Resolution[] GetResolution => EngineDriver.Resolutions;
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; } = 0.3f;
        public float farClipPlane { get; } = 1000f;
        public float near => nearClipPlane;
        public float far => farClipPlane;
        public RenderTexture targetTexture { get; }

        /// The first enabled camera tagged "MainCamera" on an active object, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                {
                    if (!c.enabled) continue;
                    if (c.tag == "MainCamera") return c;
                    // With no enabled camera tagged "MainCamera" this falls back to the first
                    // enabled camera, where Unity's Camera.main gives null.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public static Camera mainCamera => main;

        /// <summary>
        /// Nothing is rendered and true is returned, whereas Unity renders the scene into the
        /// cubemap's faces.
        /// </summary>
        public bool RenderToCubemap(Cubemap cubemap, int faceMask) => true;

        float Aspect => (float)Screen.width / Screen.height;
        static readonly float TanHalf = MathF.Tan(MathF.PI / 6f);   // a perspective camera sees 60 degrees vertically

        // Camera-space point of a screen point at view depth z.
        Vector3 Local(Vector3 p, float z)
        {
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
            float hh = orthographic ? orthographicSize : TanHalf * z;
            return new Vector3(nx * hh * Aspect, ny * hh, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Local(position, nearClipPlane);
            Vector3 dir = orthographic ? Vector3.forward : local;
            return new Ray(t.position + t.rotation * local, t.rotation * dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            return t.position + t.rotation * Local(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
            float hh = orthographic ? orthographicSize : TanHalf * l.z;
            return new Vector3((l.x / (hh * Aspect) + 1f) * 0.5f * Screen.width, (l.y / hh + 1f) * 0.5f * Screen.height, l.z);
        }
    }
}
