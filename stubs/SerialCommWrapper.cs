// Stand-in for the wrapper of a native serial driver, which these machines do not have. Only the
// switched-off native reader of RS232CommunicationChannel calls it. With no driver there are no
// bytes waiting and nothing can be read.
using System;

namespace Library.Core
{
    public static class SerialCommWrapper
    {
        public static int BytesToRead()
        {
            return 0;
        }

        public static bool ReadByte(IntPtr buffer, int count)
        {
            return false;
        }
    }
}
