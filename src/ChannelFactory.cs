using System;

namespace Library.Core
{
    /// <summary>
    /// Hands out the one channel of each protocol, the same instance on every call.
    /// </summary>
    public static class ChannelFactory
    {
        private static RS232CommunicationChannel rs232Channel = null;

        public static ICommunicationChannel GetCommunicationChannel(Protocol protocol)
        {
            if (protocol == Protocol.RS232)
            {
                if (rs232Channel == null)
                {
                    rs232Channel = new RS232CommunicationChannel();
                }
                return rs232Channel;
            }
            return null;
        }
    }
}
