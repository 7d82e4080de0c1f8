/*
 * Groups a socket, a receive byte buffer and a text builder as one value.
 */
using System.Text;
using System.Net.Sockets;

namespace Qi_PC_Tool
{
    public struct StateObj
    {
        public Socket workSocket;
        public const int BufferSize = 4096;
        public byte[] buffer;
        public StringBuilder sb;
    }
}
