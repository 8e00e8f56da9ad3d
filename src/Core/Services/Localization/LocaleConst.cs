using UnityEngine;

namespace Core.Services.Localization
{
    /// <summary>
    /// A class to save all localization constants in
    /// </summary>
    public class LocaleConst
    {
        /// <summary>
        /// Key passed as stringId to LocaleService lookups.
        /// </summary>
        public const string AIM_TIME = "ids_aim_time";
    }
}
