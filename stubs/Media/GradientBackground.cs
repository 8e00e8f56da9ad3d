// Stand-in for the gradient background asset's MF.GradientBackground (no asset here): a camera background colored by a Gradient.
using UnityEngine;

namespace MF
{
    public enum GradientType { Vertical }

    /// <summary>Gradient and GradientType are what to show; SetDirty rebuilds the background, which nothing draws here.</summary>
    public class GradientBackground : MonoBehaviour
    {
        public Gradient Gradient = new Gradient();
        public GradientType GradientType = GradientType.Vertical;

        public void SetDirty() { }
    }
}
