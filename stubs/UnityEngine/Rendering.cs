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

        // Blank art: a renderer starts with a blank material.
        public Material sharedMaterial
        {
            get => shared ?? (shared = new Material());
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
        [SerializeField] private Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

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

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        // Stand-in only: a blank material, as the scene loader fills unset Material fields.
        public Material() { }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Vector2 mainTextureOffset { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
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
        // Stand-in only: a blank sprite, as the scene loader fills unset Sprite fields:
        // a 100 x 100 white texture at 100 pixels per unit.
        public Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f)) { }

        private Sprite(Texture2D texture, Rect rect)
        {
            this.texture = texture;
            this.rect = rect;
        }

        public Texture2D texture { get; }
        public Rect rect { get; }
        public Rect textureRect => rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite(texture, rect);
    }

    public class Light : Behaviour
    {
    }
}
