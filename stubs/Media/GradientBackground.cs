// Stand-in for the gradient background asset's MF.GradientBackground (no asset here): a camera background colored by a Gradient.
using UnityEngine;

namespace MF
{
    public enum GradientType { Vertical, Horizontal }

    /// <summary>Gradient and GradientType are what to show; SetDirty rebuilds the background, so only then does it show them.</summary>
    public class GradientBackground : MonoBehaviour
    {
        public Gradient Gradient = new Gradient();
        public GradientType GradientType = GradientType.Vertical;

        public Gradient shownGradient { get; private set; }
        public GradientType shownType { get; private set; }

        public void SetDirty()
        {
            shownGradient = Gradient;
            shownType = GradientType;
        }
    }
}
