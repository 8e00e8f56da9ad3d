// Stand-in for Nice Vibrations' MoreMountains.NiceVibrations (no device here): a haptic prints `[vibration] <type>`.
using System;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Selection, Success, Warning, Failure,
        LightImpact, MediumImpact, HeavyImpact, RigidImpact, SoftImpact,
        None
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type)
        {
            if (type == HapticTypes.None) return;
            Console.WriteLine("[vibration] " + type);
        }
    }
}
