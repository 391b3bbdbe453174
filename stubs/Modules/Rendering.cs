// Stand-in for the Unity engine (not the real thing): cameras, screen, textures, sprites, renderers and GL lines; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        // Host-settable; back to 1920 x 1080 on Engine.Reset.
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        static Screen()
        {
            Engine.OnReset += () =>
            {
                width = 1920;
                height = 1080;
            };
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        // Orthographic: the screen spans 2 * orthographicSize in height around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Here the camera is always orthographic and unrotated, and position.z is simply added
            // to the camera's z; Unity's Camera also handles perspective projection and rotation.
            Vector3 p = transform.position;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(
                p.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                p.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                p.z + position.z);
        }
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureFormat
    {
        RGBA4444 = 13
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        /// <summary>
        /// Empty here; in Unity, Apply uploads the pixels set since the last call to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // Only the texture is kept here, and rect, pivot and pixelsPerUnit are ignored,
            // whereas Unity's sprite uses them.
            return new Sprite { texture = texture };
        }
    }

    public class Material : Object
    {
        public bool SetPass(int pass)
        {
            // Always true here; Unity returns false when the pass should not be rendered.
            return true;
        }
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }

        // Ramer-Douglas-Peucker: keeps the points farther than tolerance from the simplified line.
        public void Simplify(float tolerance)
        {
            if (positions.Length < 3)
                return;
            var keep = new bool[positions.Length];
            keep[0] = keep[positions.Length - 1] = true;
            Mark(0, positions.Length - 1, tolerance, keep);
            var kept = new List<Vector3>();
            for (int i = 0; i < positions.Length; i++)
                if (keep[i])
                    kept.Add(positions[i]);
            positions = kept.ToArray();
        }

        void Mark(int first, int last, float tolerance, bool[] keep)
        {
            int farthest = -1;
            float max = tolerance;
            for (int i = first + 1; i < last; i++)
            {
                float d = DistanceToSegment(positions[i], positions[first], positions[last]);
                if (d > max)
                {
                    max = d;
                    farthest = i;
                }
            }
            if (farthest < 0)
                return;
            keep[farthest] = true;
            Mark(first, farthest, tolerance, keep);
            Mark(farthest, last, tolerance, keep);
        }

        static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a, ap = p - a;
            float length2 = ab.sqrMagnitude;
            float t = length2 == 0 ? 0 : Mathf.Clamp01((ap.x * ab.x + ap.y * ab.y + ap.z * ab.z) / length2);
            return Vector3.Distance(p, a + ab * t);
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
    }

    public static class GL
    {
        public const int LINES = 1;

        // Host: the vertices given this frame (cleared at each frame start by the frame loop).
        public static List<Vector3> Vertices = new List<Vector3>();

        /// <summary>
        /// PushMatrix through Color do nothing here, while Unity's GL sets up and draws
        /// immediate-mode geometry; only Vertex records anything.
        /// </summary>
        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Vertex(Vector3 v)
        {
            Vertices.Add(v);
        }
    }
}
