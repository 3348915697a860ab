// Stand-in for the engine's rendering objects: renderers with their materials, materials holding
// colours by property name, textures, sprites, canvases and gizmos. Nothing is drawn: there is no
// renderer here.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material[] m_Materials = new Material[0];
        private bool _ownMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        /// <summary>
        /// Reads and writes copies of the array, as in Unity.
        /// </summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = (Material[])value.Clone();
                _ownMaterial = false;
            }
        }

        /// <summary>
        /// The first use makes this renderer its own copy of the first material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && m_Materials.Length > 0)
                {
                    m_Materials[0] = Object.Instantiate(m_Materials[0]);
                    _ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Texture mainTexture { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string name)
        {
            return _colors.TryGetValue(name, out Color color) ? color : default;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        internal override Object CopyAsset()
        {
            Material copy = (Material)base.CopyAsset();
            copy._colors = new Dictionary<string, Color>(_colors);
            return copy;
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
