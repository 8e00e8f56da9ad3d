// Stand-in for Unity's rendering types (no Unity here): Renderer, TrailRenderer, Mesh, MeshFilter, Material, Sprite, Gradient, RenderSettings and Gizmos as plain data; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    /// <summary>The trail a moving object leaves; nothing is drawn here.</summary>
    public class TrailRenderer : Renderer { }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object { }

    public class Sprite : Object { }

    /// <summary>A colour gradient asset: opaque data here, only handed on.</summary>
    [Serializable]
    public class Gradient { }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    /// <summary>Editor-only scene drawing: nothing to draw here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
