// Stand-in for Unity's rendering types (no Unity here): Renderer, TrailRenderer, Mesh, MeshFilter, Material, Sprite, Gradient, RenderSettings and Gizmos as plain data; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    /// <summary>The trail a moving object leaves. No trail points are kept here, so Clear has nothing to drop.</summary>
    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class Mesh : Object
    {
        public Mesh() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object
    {
        public Material() { }
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>Color keys and alpha keys over 0..1; a new gradient is plain white.</summary>
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys =
        {
            new GradientColorKey(Color.white, 0f),
            new GradientColorKey(Color.white, 1f)
        };

        public GradientAlphaKey[] alphaKeys =
        {
            new GradientAlphaKey(1f, 0f),
            new GradientAlphaKey(1f, 1f)
        };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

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
