// Stand-in for UnityEngine.Renderer, SpriteRenderer, SpriteMask, MeshRenderer, MeshFilter, Mesh,
// LineRenderer and TextMesh (Unity engine): they keep their drawing state and draw nothing; a renderer's
// world bounds come from its sprite, mesh or line points and its transform; `material` gives the
// renderer its own copy of the shared material on first use, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class Renderer : Component
    {
        internal static readonly Dictionary<string, Material> DefaultMaterials = new Dictionary<string, Material>();
        private Material[] _materials;

        protected Renderer()
        {
            if (!DefaultMaterials.TryGetValue(DefaultShader, out var shared))
            {
                DefaultMaterials[DefaultShader] = shared = new Material(Shader.Find(DefaultShader));
            }
            _materials = new[] { shared };
        }

        internal virtual string DefaultShader
        {
            get { return "Standard"; }
        }

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                _materials[0] = value;
            }
        }

        /// <summary>This renderer's own material: the shared one is copied on first access.</summary>
        public Material material
        {
            get { return _materials.Length > 0 ? OwnedAt(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++) OwnedAt(i);
                return (Material[])_materials.Clone();
            }
            set { _materials = (Material[])value.Clone(); }
        }

        private Material OwnedAt(int index)
        {
            var shared = _materials[index];
            if (shared == null || ReferenceEquals(shared.Owner, this)) return shared;
            var copy = new Material(shared) { Owner = this };
            copy.name = shared.name + " (Instance)";
            _materials[index] = copy;
            return copy;
        }

        /// <summary>The world axis-aligned box around what this renderer draws.</summary>
        public Bounds bounds
        {
            get { return WorldBounds(); }
        }

        internal virtual Bounds WorldBounds()
        {
            return LocalBounds(out var local) ? ToWorld(local, transform.localToWorldMatrix) : new Bounds(transform.position, Vector3.zero);
        }

        internal virtual bool LocalBounds(out Bounds local)
        {
            local = default(Bounds);
            return false;
        }

        internal static Bounds ToWorld(Bounds local, Matrix4x4 matrix)
        {
            var min = local.min;
            var max = local.max;
            var world = new Bounds(matrix.MultiplyPoint3x4(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                world.Encapsulate(matrix.MultiplyPoint3x4(corner));
            }
            return world;
        }
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite _sprite;

        internal override string DefaultShader
        {
            get { return "Sprites/Default"; }
        }

        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }

        /// <summary>The drawn size for Sliced and Tiled modes; in Simple mode a new sprite sets it to the sprite's size.</summary>
        public Vector2 size { get; set; }

        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                _sprite = value;
                if (drawMode == SpriteDrawMode.Simple && value != null) size = value.bounds.size;
            }
        }

        internal override bool LocalBounds(out Bounds local)
        {
            local = default(Bounds);
            if (_sprite == null) return false;
            local = _sprite.bounds;
            if (drawMode != SpriteDrawMode.Simple)
            {
                var rect = _sprite.rect;
                float px = rect.width > 0f ? _sprite.pivot.x / rect.width : 0.5f;
                float py = rect.height > 0f ? _sprite.pivot.y / rect.height : 0.5f;
                local = new Bounds(new Vector3((0.5f - px) * size.x, (0.5f - py) * size.y, 0f), new Vector3(size.x, size.y, local.size.z));
            }
            return true;
        }
    }

    public class SpriteMask : Renderer
    {
        internal override string DefaultShader
        {
            get { return "Sprites/Default"; }
        }

        public Sprite sprite { get; set; }

        internal override bool LocalBounds(out Bounds local)
        {
            local = sprite != null ? sprite.bounds : default(Bounds);
            return sprite != null;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = default(Bounds);
                return;
            }
            var box = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) box.Encapsulate(v);
            bounds = box;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class MeshRenderer : Renderer
    {
        internal override bool LocalBounds(out Bounds local)
        {
            var filter = GetComponent<MeshFilter>();
            var mesh = filter != null ? filter.sharedMesh : null;
            local = mesh != null ? mesh.bounds : default(Bounds);
            return mesh != null;
        }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = { Vector3.zero, Vector3.forward };

        public float widthMultiplier { get; set; } = 1f;

        /// <summary>The number of points: growing adds points at the origin, shrinking drops the last ones.</summary>
        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return _positions[index];
        }

        /// <summary>Sets the first points (as many as both arrays hold); positionCount stays.</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }

        /// <summary>Copies the points into the array; returns how many were copied.</summary>
        public int GetPositions(Vector3[] positions)
        {
            int count = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, count);
            return count;
        }

        private bool PointBounds(out Bounds box)
        {
            box = default(Bounds);
            if (_positions.Length == 0) return false;
            box = new Bounds(_positions[0], Vector3.zero);
            foreach (var p in _positions) box.Encapsulate(p);
            box.extents += Vector3.one * (widthMultiplier * 0.5f);
            return true;
        }

        /// <summary>
        /// Points are taken as world positions and the transform is ignored, as in Unity when
        /// useWorldSpace is on (its default); this stub has no useWorldSpace, so it cannot switch
        /// to local points.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            return PointBounds(out var box) ? box : new Bounds(transform.position, Vector3.zero);
        }

        internal override bool LocalBounds(out Bounds local)
        {
            return PointBounds(out local);
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}
