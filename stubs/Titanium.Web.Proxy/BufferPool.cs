// Stand-in for Titanium.Web.Proxy (not served here): buffer pool and stream data events.
namespace Titanium.Web.Proxy.StreamExtended.BufferPool
{
    public interface IBufferPool
    {
        int BufferSize { get; }
    }

    internal class DefaultBufferPool : IBufferPool
    {
        public int BufferSize { get; set; } = 8192;
    }
}

namespace Titanium.Web.Proxy.StreamExtended.Network
{
    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(byte[] buffer, int offset, int count)
        {
            Buffer = buffer;
            Offset = offset;
            Count = count;
        }

        public byte[] Buffer { get; }
        public int Offset { get; }
        public int Count { get; }
    }
}
