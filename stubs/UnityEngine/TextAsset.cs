// Stand-in of the Unity engine: TextAsset, a text or binary file loaded by Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];

        internal TextAsset()
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes ?? new byte[0];
        }

        public byte[] bytes => (byte[])m_Bytes.Clone();
        public string text => Encoding.UTF8.GetString(m_Bytes);

        public override string ToString() => text;
    }
}
