/*
 * Stands in for Unity's renderers, materials, shaders, sprites, textures, lights, cameras and
 * projectors: plain data holders, nothing is drawn. Missing art is a blank placeholder: a Sprite or
 * Texture2D with a name and nothing else. Renderer.material(s) gives the renderer its own copies of
 * its shared materials the first time they are read, as Unity's does.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        // The renderer whose own copy this is (Renderer.material(s)); null for a shared asset.
        internal Renderer owner;

        public Material(Shader shader)
        {
            this.shader = shader;
            _colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string name)
        {
            Color value;
            return _colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }
    }

    public class Sprite : Object
    {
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
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] _Materials = new Material[0];

        public Material sharedMaterial
        {
            get { return _Materials.Length > 0 ? _Materials[0] : null; }
            set
            {
                if (_Materials.Length == 0)
                    _Materials = new Material[1];
                _Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_Materials.Clone(); }
            set { _Materials = (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                Material[] own = materials;
                return own.Length > 0 ? own[0] : null;
            }
            set { sharedMaterial = value; }
        }

        // A copy of the array; its materials are this renderer's own.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _Materials.Length; i++)
                {
                    if (_Materials[i] != null && _Materials[i].owner != this)
                    {
                        Material copy = new Material(_Materials[i]);
                        copy.name = _Materials[i].name + " (Instance)";
                        copy.owner = this;
                        _Materials[i] = copy;
                    }
                }
                return (Material[])_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color _Color = Color.white;

        public Color color
        {
            get { return _Color; }
            set { _Color = value; }
        }
    }

    public class Light : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        // The first enabled camera tagged "MainCamera" (the host tags it).
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }
    }

    public class Projector : Behaviour
    {
        [SerializeField] private float _OrthographicSize = 10f;
        [SerializeField] private float _NearClipPlane = 0.1f;

        public float orthographicSize
        {
            get { return _OrthographicSize; }
            set { _OrthographicSize = value; }
        }

        public float nearClipPlane
        {
            get { return _NearClipPlane; }
            set { _NearClipPlane = value; }
        }
    }
}
