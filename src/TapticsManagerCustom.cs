/*
 * Static haptic helpers that send a vibration only when the vibration setting is on; Heavy sends a
 * medium impact, while Medium and Light both send a light one.
 */
using MoreMountains.NiceVibrations;

public class TapticsManagerCustom
{
    static public void Heavy()
    {
	    Vibrate(HapticTypes.MediumImpact);
    }
    
    static public void Medium()
    {
	    Vibrate(HapticTypes.LightImpact);
    }
    
    static public void Light()
    {
        Vibrate(HapticTypes.LightImpact);
    }
    
    private static void Vibrate(HapticTypes type) {
	    if (!GameController.instance.gameData.settingsVibration) return;
	    
	    MMVibrationManager.Haptic(type);
    }
}
