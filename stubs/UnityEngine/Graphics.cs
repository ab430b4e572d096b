// Engine stand-in: textures, sprites, shaders, materials, renderers and particle systems as plain holders; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField]
        private int m_Width;

        [SerializeField]
        private int m_Height;

        protected Texture()
        {
        }

        internal Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public virtual int width
        {
            get { return m_Width; }
        }

        public virtual int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        private Texture2D()
        {
        }

        public Texture2D(int width, int height) : base(width, height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        private const float PixelsPerUnit = 100f;

        [SerializeField]
        private Texture2D m_Texture;

        [SerializeField]
        private Rect m_Rect;

        // Normalized: (0, 0) is the bottom left corner of the rect, (1, 1) the top right.
        [SerializeField]
        private Vector2 m_Pivot;

        private Sprite()
        {
        }

        /// <summary>As in Unity: the pivot is normalized and the sprite has 100 pixels per unit.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            sprite.m_Pivot = pivot;
            return sprite;
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        /// <summary>The sprite's box in its own space, in units, around its pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / PixelsPerUnit, m_Rect.height / PixelsPerUnit, 0f);
                var center = new Vector3(size.x * (0.5f - m_Pivot.x), size.y * (0.5f - m_Pivot.y), 0f);
                return new Bounds(center, size);
            }
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        /// <summary>Every shader name is known here: Find returns the one Shader object of that name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out var shader) || shader == null)
                {
                    shader = new Shader();
                    shader.name = name;
                    shaders[name] = shader;
                }
                return shader;
            }
        }
    }

    /// <summary>
    /// A shader and its property values. The values are kept in immutable maps, so a copy (new Material(source)
    /// or Instantiate) can share them until either side sets a value.
    /// </summary>
    public class Material : Object
    {
        [SerializeField]
        private Shader m_Shader;

        private ImmutableDictionary<string, float> floats = ImmutableDictionary<string, float>.Empty;
        private ImmutableDictionary<string, Color> colors = ImmutableDictionary<string, Color>.Empty;

        // The renderer whose per-renderer copy this is (made by Renderer.material / materials).
        [NonSerialized]
        internal Renderer owner;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            floats = source.floats;
            colors = source.colors;
            name = source.name;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public void SetFloat(string name, float value)
        {
            floats = floats.SetItem(name, value);
        }

        /// <summary>0 for a property never set, as for a shader property left at zero.</summary>
        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out var value) ? value : 0f;
        }

        public void SetColor(string name, Color value)
        {
            colors = colors.SetItem(name, value);
        }
    }

    public enum MotionVectorGenerationMode
    {
        Camera = 0,
        Object = 1,
        ForceNoMotion = 2
    }

    /// <summary>
    /// A renderer draws nothing here. It is visible while it is enabled, its object is active and its bounds
    /// overlap the view of an enabled camera (see <see cref="Camera"/>); with no camera nothing is visible.
    /// </summary>
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        private string m_SortingLayerName = "Default";
        private int m_SortingOrder;
        private bool m_ReceiveShadows = true;
        private ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
        private LightProbeUsage m_LightProbeUsage = LightProbeUsage.BlendProbes;
        private ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        private MotionVectorGenerationMode m_MotionVectorGenerationMode = MotionVectorGenerationMode.Object;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isVisible
        {
            get
            {
                if (destroyed || !m_Enabled || !gameObject.activeInHierarchy) return false;
                var box = bounds;
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.Sees(box)) return true;
                }
                return false;
            }
        }

        /// <summary>The world box the renderer covers: a point at its position unless a subclass knows its shape.</summary>
        public Bounds bounds
        {
            get { return GetBounds(); }
        }

        internal virtual Bounds GetBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                var materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                materials[0] = value;
                m_Materials = materials;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>As in Unity: the first read replaces the shared material by a copy owned by this renderer.</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                m_Materials[0] = OwnCopy(m_Materials[0]);
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>As in Unity: every shared material is replaced by a copy owned by this renderer.</summary>
        public Material[] materials
        {
            get
            {
                for (var i = 0; i < m_Materials.Length; i++) m_Materials[i] = OwnCopy(m_Materials[i]);
                return (Material[])m_Materials.Clone();
            }
        }

        private Material OwnCopy(Material source)
        {
            if (source == null || ReferenceEquals(source.owner, this)) return source;
            var copy = new Material(source);
            copy.name = source.name + " (Instance)";
            copy.owner = this;
            return copy;
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public bool receiveShadows
        {
            get { return m_ReceiveShadows; }
            set { m_ReceiveShadows = value; }
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_ShadowCastingMode; }
            set { m_ShadowCastingMode = value; }
        }

        public LightProbeUsage lightProbeUsage
        {
            get { return m_LightProbeUsage; }
            set { m_LightProbeUsage = value; }
        }

        public ReflectionProbeUsage reflectionProbeUsage
        {
            get { return m_ReflectionProbeUsage; }
            set { m_ReflectionProbeUsage = value; }
        }

        public MotionVectorGenerationMode motionVectorGenerationMode
        {
            get { return m_MotionVectorGenerationMode; }
            set { m_MotionVectorGenerationMode = value; }
        }

        internal void SetDefaultMaterial(Material material)
        {
            m_Materials = new[] { material };
        }

        /// <summary>The world box around a box given in the transform's own space.</summary>
        internal static Bounds ToWorld(Transform transform, Bounds local)
        {
            var min = local.min;
            var max = local.max;
            var first = transform.TransformPoint(min);
            var low = first;
            var high = first;
            for (var i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                var p = transform.TransformPoint(corner);
                low = new Vector3(Math.Min(low.x, p.x), Math.Min(low.y, p.y), Math.Min(low.z, p.z));
                high = new Vector3(Math.Max(high.x, p.x), Math.Max(high.y, p.y), Math.Max(high.z, p.z));
            }
            return new Bounds((low + high) * 0.5f, high - low);
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private static Material spritesDefault;

        private Sprite m_Sprite;
        private Color m_Color = Color.white;
        private bool m_FlipX;
        private bool m_FlipY;

        public SpriteRenderer()
        {
            // Unity gives every new SpriteRenderer the shared Sprites-Default material.
            if (spritesDefault == null)
            {
                spritesDefault = new Material(Shader.Find("Sprites/Default"));
                spritesDefault.name = "Sprites-Default";
            }
            SetDefaultMaterial(spritesDefault);
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool flipX
        {
            get { return m_FlipX; }
            set { m_FlipX = value; }
        }

        public bool flipY
        {
            get { return m_FlipY; }
            set { m_FlipY = value; }
        }

        /// <summary>The sprite's box (flipped as drawn) placed by the transform; a point without a sprite.</summary>
        internal override Bounds GetBounds()
        {
            if (m_Sprite == null) return base.GetBounds();
            var local = m_Sprite.bounds;
            var center = local.center;
            if (m_FlipX) center.x = -center.x;
            if (m_FlipY) center.y = -center.y;
            return ToWorld(transform, new Bounds(center, local.size));
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    /// <summary>Holds its settings and whether it plays; no particle is emitted.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private bool m_Playing;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public float duration
            {
                get { return m_ParticleSystem.m_Duration; }
                set { m_ParticleSystem.m_Duration = value; }
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum LightProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        UseProxyVolume = 2,
        CustomProvided = 4
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1,
        BlendProbesAndSkybox = 2,
        Simple = 3
    }
}
