// Stand-in for the Spine runtime (Spine): an animation of a skeleton, known here by its name only.
namespace Spine
{
    public class Animation
    {
        private readonly string m_strName;

        internal Animation(string strName)
        {
            m_strName = strName;
        }

        public string Name
        {
            get { return m_strName; }
        }
    }
}
