// Stand-in for the Spine runtime (Spine): a skin of a skeleton, known here by its name only.
namespace Spine
{
    public class Skin
    {
        private readonly string m_strName;

        internal Skin(string strName)
        {
            m_strName = strName;
        }

        public string Name
        {
            get { return m_strName; }
        }
    }
}
