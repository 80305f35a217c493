// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): a Text whose tags such as #coin# stand for inline icons; nothing is drawn.
using System;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        /// <summary>One icon: the sprite shown in place of its tag in the text (e.g. "#coin#").</summary>
        [Serializable]
        public struct IconName
        {
            public Sprite sprite;
        }

        /// <summary>The icons set in the inspector; a script may swap an entry's sprite.</summary>
        public IconName[] inspectorIconList;
    }
}
