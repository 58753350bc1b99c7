// Stand-in for UnityEngine's renderers, materials, sprites and textures: they hold their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // Nothing is drawn, so no camera ever sees a renderer.
        public bool isVisible => false;

        public Material sharedMaterial
        {
            get => shared ?? (shared = new Material(Shader.Blank));
            set { shared = value; instanced = false; }
        }

        // The first read makes a copy for this renderer alone, as Unity does.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = new Material(sharedMaterial);
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value < 0 ? 0 : value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }
    }

    public class TrailRenderer : Renderer
    {
        // No trail is ever laid down, so there is nothing to clear.
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
    }

    public class Shader : Object
    {
        internal static readonly Shader Blank = new Shader { name = "Sprites/Default" };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Shader shader { get; set; }
        public Vector2 mainTextureOffset { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Blank art: no pixel is ever written, so every texel is white.
        public Color GetPixel(int x, int y) => Color.white;
    }

    public class Sprite : Object
    {
        // A blank sprite: a 100 x 100 white texture at 100 pixels per unit, pivot in the centre.
        internal Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f)) { }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
        }

        public Texture2D texture { get; }
        public Rect rect { get; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite(texture, rect, pivot);
    }

    public class Light : Behaviour
    {
    }
}
