// Stand-in for I2 Localization (I2.Loc): the assets (fonts) that localized labels use.
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>The asset of that name: fonts are not shipped, so it is the engine's blank font of that name.</summary>
        public static Object FindAsset(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return Resources.Load<Font>(value);
        }
    }
}
