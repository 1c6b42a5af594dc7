// Stand-in for the Unity engine: the renderers (SpriteRenderer, MeshRenderer, the particle renderers),
// TextMesh, Material and Font. Nothing is drawn; they keep what the scripts set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        bool m_MaterialIsInstance;
        int m_SortingOrder;
        string m_SortingLayerName = "Default";
        bool m_CastShadows = true, m_ReceiveShadows = true;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
        public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }

        // As in Unity, reading .material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_MaterialIsInstance)
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    m_MaterialIsInstance = true;
                }
                return m_Material;
            }
            set { m_Material = value; m_MaterialIsInstance = value != null; }
        }

        internal override void OnCloned() { m_MaterialIsInstance = false; }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public enum FontStyle { }
    public enum TextAlignment { }
    public enum TextAnchor { }

    public class Font : Object { }

    public class TextMesh : Component
    {
        string m_Text = string.Empty;
        Color m_Color = Color.white;
        Font m_Font;
        FontStyle m_FontStyle;
        TextAlignment m_Alignment;
        TextAnchor m_Anchor;
        bool m_RichText = true;
        float m_CharacterSize = 1f, m_LineSpacing = 1f, m_OffsetZ, m_TabSize = 4f;
        int m_FontSize;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public float offsetZ { get { return m_OffsetZ; } set { m_OffsetZ = value; } }
        public float tabSize { get { return m_TabSize; } set { m_TabSize = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Material : Object
    {
        Color m_Color = Color.white;
        int m_RenderQueue = 2000;
        Texture m_MainTexture;

        /// <summary>
        /// Unity's Material has no parameterless constructor; it is made from a Shader or from
        /// another Material.
        /// </summary>
        public Material() { name = "Default-Material"; }

        public Material(Material source)
        {
            name = source.name;
            m_Color = source.m_Color;
            m_RenderQueue = source.m_RenderQueue;
            m_MainTexture = source.m_MainTexture;
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public int renderQueue { get { return m_RenderQueue; } set { m_RenderQueue = value; } }
        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
    }
}
