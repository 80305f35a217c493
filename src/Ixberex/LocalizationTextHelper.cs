/*
 * Connects a UI Text to I2 Localization. AddI2Component assigns a font found by name, attaches a
 * Localize component and, if given a key, fills the text through GetLocalTextByKey.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Ixberex
{
    public class LocalizationTextHelper
    {
        public static void AddI2Component(Text textObject , eLocalTextKey nTextKey = eLocalTextKey.END, string strCustomFontName = "Longview")
        {
            // The `as` cast yields a null font if the found asset is not a Font.
            textObject.font = LocalizationManager.FindAsset(strCustomFontName) as Font;
            textObject.gameObject.AddComponent<I2.Loc.Localize>();

            // END is the default that means no key, so the text is left as it is.
            if (nTextKey != eLocalTextKey.END)
            {
                textObject.text = GetLocalTextByKey(nTextKey);
            }
        }

        //---------------------------------------------------------------
        public static string GetLocalTextByKey(eLocalTextKey nTextKey)
        {
            Debug.Log("Get Local Text By Key:" + nTextKey.ToString());
            string tStrContent = ScriptLocalization.Get(nTextKey.ToString());
            // An empty result counts as not found; it is logged as an error but still returned.
            if(tStrContent == string.Empty)
            {
                Debug.LogError("Key:" + nTextKey.ToString() + " is Not Find!");
            }
            return tStrContent;
        }

    }
}
