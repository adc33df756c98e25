// Stand-in for the Unity engine's camera and rendering parts (UnityEngine, UnityEngine.Tilemaps,
// UnityEngine.Rendering.Universal): they keep the state the scripts set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Orthographic camera; the one tagged MainCamera is Camera.main.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// A new Unity camera starts with orthographicSize 5; this stub starts at 3.125.
        /// </summary>
        public float orthographicSize = 3.125f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.LiveComponents<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        Vector2 HalfSize => new Vector2(orthographicSize * aspect, orthographicSize);

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x * 2 - 1) * HalfSize.x, c.y + (p.y * 2 - 1) * HalfSize.y, c.z + p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / HalfSize.x + 1) / 2, ((p.y - c.y) / HalfSize.y + 1) / 2, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

        internal bool Sees(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A named material that keeps the float and int properties set on it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> properties = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string property, float value) => properties[property] = value;
        public void SetInt(string property, int value) => properties[property] = value;
        public float GetFloat(string property) => properties.TryGetValue(property, out float v) ? v : 0;
        public int GetInt(string property) => (int)GetFloat(property);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// The material getter returns this stored object itself; Unity's renderer material getter
        /// instead gives the renderer its own copy of the shared material on first use.
        /// </summary>
        Material shared;
        /// <summary>A renderer with none assigned gets a default material of its own.</summary>
        public Material material { get => shared ??= new Material("Default"); set => shared = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>A trigger stays set until the state machine would consume it; here it stays set.</summary>
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float shapeAngle;
        public Gradient colorGradient;
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;

        public ShapeModule shape => new ShapeModule { system = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public float angle { get => system.shapeAngle; set => system.shapeAngle = value; }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;
            public MinMaxGradient color { get => system.colorGradient; set => system.colorGradient = value.gradient; }
        }

        public struct MinMaxGradient
        {
            public Gradient gradient;
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient { gradient = g };
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour { }
}

namespace UnityEngine.Tilemaps
{
    [System.Flags]
    public enum TileFlags { None = 0, LockColor = 1, LockTransform = 2 }

    /// <summary>Per-cell color and flags; a cell's color only changes while its color is not locked, as painted tiles start.</summary>
    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, Color> colors = new Dictionary<Vector3Int, Color>();
        readonly Dictionary<Vector3Int, TileFlags> flags = new Dictionary<Vector3Int, TileFlags>();
        public TileFlags GetTileFlags(Vector3Int cell) => flags.TryGetValue(cell, out TileFlags f) ? f : TileFlags.LockColor;
        public void SetTileFlags(Vector3Int cell, TileFlags f) => flags[cell] = f;
        public Color GetColor(Vector3Int cell) => colors.TryGetValue(cell, out Color c) ? c : Color.white;
        public void SetColor(Vector3Int cell, Color color)
        {
            if ((GetTileFlags(cell) & TileFlags.LockColor) == 0) colors[cell] = color;
        }
    }
}

namespace UnityEngine
{
    public class Grid : Component
    {
        public Vector3 cellSize = new Vector3(1, 1, 0);
        /// <summary>The cell holding a world point, relative to the grid's position; z has no cells.</summary>
        public Vector3Int WorldToCell(Vector3 world)
        {
            Vector3 local = world - transform.position;
            return new Vector3Int(Mathf.FloorToInt(local.x / cellSize.x), Mathf.FloorToInt(local.y / cellSize.y), 0);
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>The scripts import this namespace but call none of it.</summary>
    public static class Assert { }
}
