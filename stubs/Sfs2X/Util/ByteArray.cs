// Stand-in for SmartFoxServer 2X's Sfs2X.Util.ByteArray: a byte buffer.
namespace Sfs2X.Util
{
    public class ByteArray
    {
        public byte[] Bytes;

        public ByteArray(byte[] buf)
        {
            Bytes = buf;
        }

        public int Length { get { return Bytes.Length; } }
    }
}
