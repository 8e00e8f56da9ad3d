// Stand-in for Nice Vibrations' MoreMountains.NiceVibrations (no device here): a haptic prints `[vibration] <type>`.
using System;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { LightImpact, MediumImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => Console.WriteLine("[vibration] " + type);
    }
}
