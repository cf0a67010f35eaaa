/*
 * Stand-ins for Unity's Renderer, SpriteRenderer, MeshRenderer, LineRenderer and Material.
 * Nothing is drawn; the renderers keep what the scripts set.
 */
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>
        /// The stand-in's entry for the host: a material asset with the given name.
        /// </summary>
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        internal Renderer()
        {
        }

        public Material material
        {
            get
            {
                if (IsNull(_material))
                {
                    _material = new Material("Default-Material");
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite _sprite;
        private Color _color = Color.white;
        private bool _flipX;
        private bool _flipY;

        internal SpriteRenderer()
        {
        }

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public bool flipX
        {
            get { return _flipX; }
            set { _flipX = value; }
        }

        public bool flipY
        {
            get { return _flipY; }
            set { _flipY = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
        internal MeshRenderer()
        {
        }
    }

    public sealed class LineRenderer : Renderer
    {
        // A new line runs from the origin one unit forward, as in Unity.
        private Vector3[] positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };

        internal LineRenderer()
        {
        }

        // Setting a point past the end makes the line longer.
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", "A line's point index cannot be negative.");
            }
            if (index >= positions.Length)
            {
                Array.Resize(ref positions, index + 1);
            }
            positions[index] = position;
        }
    }
}
