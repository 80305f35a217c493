// Stand-in for the Spine runtime (Spine): the skeleton a renderer shows, keeping the skin it wears.
namespace Spine
{
    public class Skeleton
    {
        private Skin m_skin;

        /// <summary>The skin worn, or null for the default skin.</summary>
        public Skin Skin
        {
            get { return m_skin; }
        }

        internal void SetSkin(string strSkinName)
        {
            m_skin = string.IsNullOrEmpty(strSkinName) || strSkinName == "default" ? null : new Skin(strSkinName);
        }
    }
}
