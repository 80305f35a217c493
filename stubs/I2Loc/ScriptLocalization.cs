// Stand-in for I2 Localization (I2.Loc): the translations of terms, in English, from the terms file.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private const string TERMS_RESOURCE = "I2Terms";

        private static Dictionary<string, string> s_dicTerms;

        /// <summary>The English text of a term; string.Empty when the term is unknown.</summary>
        public static string Get(string Term)
        {
            if (string.IsNullOrEmpty(Term))
            {
                return string.Empty;
            }
            string strText;
            if (Terms.TryGetValue(Term, out strText))
            {
                return strText;
            }
            return string.Empty;
        }

        private static Dictionary<string, string> Terms
        {
            get
            {
                if (s_dicTerms == null)
                {
                    s_dicTerms = LoadTerms();
                }
                return s_dicTerms;
            }
        }

        /// <summary>Reads the flat JSON object (term -> English text) of Resources/I2Terms.</summary>
        private static Dictionary<string, string> LoadTerms()
        {
            Dictionary<string, string> dicTerms = new Dictionary<string, string>();
            // The terms come from this one JSON resource, read on first use and then kept, whereas
            // I2 itself reads them from its language sources in the current language.
            TextAsset textAsset = Resources.Load<TextAsset>(TERMS_RESOURCE);
            if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
            {
                Debug.LogError("I2 terms file Resources/" + TERMS_RESOURCE + " is missing");
                return dicTerms;
            }
            using (JsonDocument doc = JsonDocument.Parse(textAsset.text))
            {
                foreach (JsonProperty property in doc.RootElement.EnumerateObject())
                {
                    if (property.Value.ValueKind == JsonValueKind.String)
                    {
                        dicTerms[property.Name] = property.Value.GetString();
                    }
                }
            }
            return dicTerms;
        }
    }
}
