/*
 * Defines the channel contract: open, send a command string and close. One event carries each
 * received line; the other marks that the next command may be sent.
 */
using System;

namespace Library.Core
{
    public enum Protocol
    {
        RS232
    }

    /// <summary>
    /// Unlike EventHandler, a handler of this delegate gets only the event data, with no sender.
    /// </summary>
    public delegate void DataReceivedEventHandler(DataReceivedEventArgs e);

    /// <summary>
    /// One line of text received from the meter.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        private string data = string.Empty;

        public DataReceivedEventArgs(string data)
        {
            this.data = data;
        }

        public string Data
        {
            get { return data; }
        }
    }

    public interface ICommunicationChannel
    {
        event DataReceivedEventHandler DataReceived;
        event EventHandler ReadyForNextCommandEvent;

        void Open();
        void SendMessage(string msg);
        void CloseChannel();
    }
}
