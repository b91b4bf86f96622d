/*
 * Drives a serial link through System.IO.Ports.SerialPort: settings are held as strings, parsed
 * into the port in Open, and SendMessage writes each command one character at a time. Replies
 * arrive on the port's worker thread in comPort_DataReceived, which gathers text into the shared
 * buffer until a carriage return, strips the command's echo, and then raises DataReceived,
 * ReadyForNextCommandEvent or both, depending on the current command and the reply text.
 * CurCommand, set by SendMessage, is the state that links sending and receiving, so each reply is
 * read against the most recently sent command. A second receive path reads raw bytes through
 * SerialCommWrapper into rxBuf, drops the first bytes after each command via RejectByte, and
 * splits text on NewLine and Prompt, sharing the same buffer and events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading; 

namespace Library.Core
{
    public class RS232CommunicationChannel : ICommunicationChannel
    {
        #region data members

        private string baudRate = string.Empty;
        private string parity = string.Empty;
        private string stopBits = string.Empty;
        private string dataBits = string.Empty;
        private string portName = string.Empty;

        /// <summary>
        /// One port object serves the channel for its whole life; Open reconfigures and reopens it,
        /// and the receive handler is attached only once, in the constructor.
        /// </summary>
        private System.IO.Ports.SerialPort comPort = new System.IO.Ports.SerialPort();
        /// <summary>
        /// Text received but not yet raised. It is cleared by SendMessage and after each completed
        /// reply, and both receive paths append to it.
        /// </summary>
        private string buffer = string.Empty;
        private string replyLine = string.Empty;
        private string prompt = string.Empty;
        /// <summary>
        /// Copied to comPort.NewLine only in the constructor, so setting NewLine later changes only
        /// how the byte-reading path splits lines.
        /// </summary>
        private string newLine = "\r";
        /// <summary>
        /// Holds the last command exactly as sent. The receive handler looks for "GETLOG\r" and
        /// "GETMODE\r", so those branches apply only when the command carries its trailing carriage
        /// return.
        /// </summary>
        private string CurCommand = "";
        /// <summary>
        /// Creating this thread does not start it; NativeReadLoop runs only once Start is called on
        /// it.
        /// </summary>
        System.Threading.Thread nativeReadThread = new System.Threading.Thread(NativeReadLoop);
        #endregion

        public event DataReceivedEventHandler DataReceived;
        public event EventHandler ReadyForNextCommandEvent;

        public string BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }
        public string Parity
        {
            get { return parity; }
            set { parity = value; }
        }
        public string StopBits
        {
            get { return stopBits; }
            set { stopBits = value; }
        }
        public string DataBits
        {
            get { return dataBits; }
            set { dataBits = value; }
        }
        public string PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        public string Prompt
        {
            get { return prompt; }
            set { prompt = value; }
        }

        public string NewLine
        {
            get { return newLine; }
            set { newLine = value; }
        }

        /// <summary>
        /// Parity "0" and stop bits "1" are numeric strings that Enum.Parse in Open turns into
        /// Parity.None and StopBits.One.
        /// </summary>
        public RS232CommunicationChannel()
        {
            baudRate = GlobalData.BaudRateToUse;
            parity = "0";
            stopBits = "1";
            dataBits = "8";
            portName = GlobalData.CommPortToUse;
            comPort.NewLine = newLine;
            comPort.DataReceived += new SerialDataReceivedEventHandler(comPort_DataReceived);
        }
        ~RS232CommunicationChannel()
        {

        }
        #region METHODS

        //Open
        public void Open()
        {
            // An open port is closed first so the new settings can be applied. Port name and baud
            // rate are re-read from GlobalData on every open, so values set through the PortName
            // and BaudRate properties are replaced here.
            if (comPort.IsOpen)
            {
                comPort.Close();
            }
            portName = GlobalData.CommPortToUse;
            baudRate = GlobalData.BaudRateToUse;
            // int.Parse and Enum.Parse sit outside the try block, so a malformed setting throws
            // FormatException or ArgumentException to the caller.
            comPort.BaudRate = int.Parse(baudRate);
            comPort.DataBits = int.Parse(dataBits);
            comPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), stopBits);
            comPort.Parity = (Parity)Enum.Parse(typeof(Parity), parity);
            comPort.PortName = portName;
            comPort.Encoding = System.Text.Encoding.ASCII;
            comPort.WriteBufferSize = 4096;
            comPort.ReadBufferSize = 4096;
            comPort.WriteTimeout = 500;
            // Open failures are only logged; the caller gets no exception and the port stays
            // closed, so the next Write throws InvalidOperationException.
            try
            {
                comPort.Open();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (ex.InnerException != null)
                {
                    Console.WriteLine(ex.InnerException);
                }
                Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Close errors are logged and swallowed, so the caller cannot tell whether the port was
        /// closed.
        /// </summary>
        public void CloseChannel()
        {
            try
            {
                comPort.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (ex.InnerException != null)
                {
                    Console.WriteLine(ex.InnerException);
                }
                Console.WriteLine(ex.StackTrace);
            }
        }

        #region Native Write ComPort Emulator

        private const bool UseNative = false;
        int nCurrentTime;
        int cmdLength;
        int echoIndex;

        private IntPtr rxBuf;
        private static Boolean createdNew;
        private static WaitHandle waitHandle;

        /// <summary>
        /// Static because the thread is created in a field initializer, which cannot refer to the
        /// instance. It fetches the channel from ChannelFactory and, each time waitHandle is
        /// signalled, runs one byte-reading pass; the loop never exits.
        /// </summary>
        private static void NativeReadLoop()
        {
            RS232CommunicationChannel channel = (RS232CommunicationChannel)ChannelFactory.GetCommunicationChannel(Protocol.RS232);

            while (true)
            {
                waitHandle.WaitOne();
                channel.NativeComPort_DataReceived1();
            }
        }

        /// <summary>
        /// cmdLength is the byte count minus one, and RejectByte drops cmdLength + 2 bytes. For
        /// "GETMODE\r" (8 bytes) cmdLength is 7, so the first 9 received bytes are dropped.
        /// </summary>
        public void SendMessage(string msg)
        {
            this.CurCommand = msg;
            byte[] cmdbuf = System.Text.Encoding.ASCII.GetBytes(msg);
            char[] cmdbufchar = System.Text.Encoding.ASCII.GetChars(cmdbuf);
            cmdLength = cmdbuf.Length - 1;
            echoIndex = 0;
            // Opens lazily. Open catches its own failures, so what reaches this catch is mainly a
            // parsing error, and it is rethrown.
            if (!comPort.IsOpen)
            {
                try
                {
                    this.Open();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    if (ex.InnerException != null)
                    {
                        Console.WriteLine(ex.InnerException);
                    }
                    Console.WriteLine(ex.StackTrace);
                    throw ex;
                }
            }

            // Cleared before writing so leftovers from the previous reply are not joined to the
            // new one.
            buffer = string.Empty;
            try
            {
                // One character per Write, with a 10 ms pause after each, so an 8-character
                // command takes at least 80 ms to send.
                for (int i = 0; i < cmdbufchar.Length; i++)
                {
                    comPort.Write(cmdbufchar, i, 1);
                    System.Threading.Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (ex.InnerException != null)
                {
                    Console.WriteLine(ex.InnerException);
                }
                Console.WriteLine(ex.StackTrace);
                throw ex;
            }
        }

        /// <summary>
        /// Runs on SerialPort's worker thread. The loop calls ReadExisting until the buffer holds a
        /// carriage return. Leading CR and LF are stripped on each pass, so a blank line never
        /// counts as a complete line.
        /// </summary>
        private void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string curBuffer;
            string cmdComparison;
            do
            {
                curBuffer = comPort.ReadExisting();
                    this.buffer += curBuffer;
                    this.buffer = this.buffer.TrimStart(new char[] { '\n', '\r' });
            }
            while (buffer.IndexOf('\r') < 0);
            // The trailing carriage return is removed so the echo matches even when the line break
            // has already been trimmed away.
            cmdComparison = this.CurCommand.TrimEnd(new char[] {'\r'});
            // An empty CurCommand (before any SendMessage) matches at index 0, so every read is
            // discarded. Otherwise the echo and what came before it are dropped; reply text that
            // arrived with the echo stays and is handled once its line is complete.
            int echoAt = buffer.IndexOf(cmdComparison);
            if (echoAt >= 0)
            {
                curBuffer = string.Empty;
                buffer = cmdComparison.Length == 0 ? string.Empty
                    : buffer.Substring(echoAt + cmdComparison.Length).TrimStart(new char[] { '\n', '\r' });
                // Only the echo was complete, so the handler waits for the next event; the
                // remaining text stays in the buffer.
                if (buffer.IndexOf('\r') < 0)
                {
                    return;
                }
            }

            // Trailing line breaks are removed, so "12,34\r" becomes "12,34". A one-character
            // buffer is left as it is.
            if (buffer.Length > 1) this.buffer = this.buffer.TrimEnd(new char[] { '\n', '\r' });
            // A GETLOG prompt on a line of its own holds no comma: it ends the log with ready.
            if (CurCommand.Contains("GETLOG\r") && buffer.IndexOf(">") >= 0 && !HasValidData(buffer))
            {
                // The pause before the ready event matches the 10 ms spacing used throughout this
                // handler.
                System.Threading.Thread.Sleep(10);
                OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                curBuffer = string.Empty;
                buffer = string.Empty;
                return;
            }
            // A one-character buffer raises nothing and stays in the buffer, to be joined with the
            // next read.
            if (buffer.Length > 1)
            {
                replyLine = buffer;
                // A GETMODE reply is raised whatever its content, and it always ends the exchange.
                if (CurCommand.Contains("GETMODE\r"))
                {
                    OnDataReceived(new DataReceivedEventArgs(replyLine));
                    System.Threading.Thread.Sleep(10);
                    OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                    curBuffer = string.Empty;
                    buffer = string.Empty;
                    return;
                }

                // HasValidData treats a line containing a comma as a data line.
                if (HasValidData(replyLine))
                {
                    System.Console.WriteLine("Sending Buffer " + replyLine);
                    // Each GETLOG data line is raised, but ready fires only when that line also
                    // contains the '>' prompt, as in "1,2>".
                    if (CurCommand.Contains("GETLOG\r"))
                    {
                        OnDataReceived(new DataReceivedEventArgs(replyLine));
                        if (buffer.IndexOf(">") >= 0)
                        {
                            System.Threading.Thread.Sleep(10);
                            OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                        }
                        curBuffer = string.Empty;
                        buffer = string.Empty;
                        return;
                    }

                    // For any other command, a single data line completes the reply.
                    OnDataReceived(new DataReceivedEventArgs(replyLine));
                    System.Threading.Thread.Sleep(10);
                    OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                    curBuffer = string.Empty;
                    buffer = string.Empty;
                    return;
                }
                else
                {
                    // Lines without a comma are checked in order for "Invalid", "No" and "CSV". A
                    // match ends the exchange with a ready event, but the text is only logged. Any
                    // line containing "No" as a substring, such as "None", takes the second
                    // branch.
                    if (buffer.IndexOf("Invalid") >= 0)
                    {
                        Console.WriteLine("Second Invalid " + buffer);
                        OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                        curBuffer = string.Empty;
                        buffer = string.Empty;
                        return;
                    }
                    else
                    {
                        if (buffer.IndexOf("No") >= 0)
                        {
                            System.Console.WriteLine("No Call " + buffer);
                            OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                            curBuffer = string.Empty;
                            buffer = string.Empty;
                            return;
                        }
                        else
                        {
                            if (buffer.IndexOf("CSV") >= 0)
                            {
                                System.Console.WriteLine("CSV setting " + buffer);
                                OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                                curBuffer = string.Empty;
                                buffer = string.Empty;
                            }
                            else
                            {
                                // Any other line with no comma is raised as it is. It ends the
                                // reply, but a GETLOG reply ends only with its prompt.
                                OnDataReceived(new DataReceivedEventArgs(replyLine));
                                if (!CurCommand.Contains("GETLOG\r"))
                                {
                                    System.Threading.Thread.Sleep(10);
                                    OnReadyForNextCommandEvent(sender, EventArgs.Empty);
                                }
                                curBuffer = string.Empty;
                                buffer = string.Empty;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The byte value is ignored; only the count matters. Once echoIndex reaches cmdLength + 2,
        /// every byte is accepted until SendMessage resets echoIndex.
        /// </summary>
        private bool RejectByte(byte b)
        {
            bool filterBytes = true;
            if (echoIndex < cmdLength+2)
            {
                echoIndex = echoIndex + 1;
            }
            else
            {
                filterBytes=false;
            }

            return filterBytes;
        }

        /// <summary>
        /// Returns true when splitting on commas yields more than one part: "a,b" and "," give
        /// true, while "abc" and "" give false.
        /// </summary>
        private bool HasValidData(string buffer){
        
           
        string [] splitbuffer = buffer.Split(new char[] {','});
        bool validData = false;
        if (splitbuffer.Length > 1)
            validData = true;
        else 
            validData = false;

            

        return validData ;
        
        }
        /// <summary>
        /// Reads the pending byte count from SerialCommWrapper, fills rxBuf, and copies byte i from
        /// rxBuf + i, keeping only bytes that RejectByte does not drop.
        /// </summary>
        private void NativeComPort_DataReceived1()
        {
            List<byte> Recbytes = new List<byte>();
            int nBytesRead = SerialCommWrapper.BytesToRead();
            if (nBytesRead == 0)
            {
                // Suppress empty callback
                return;
            }
            bool result = SerialCommWrapper.ReadByte(rxBuf, nBytesRead);
            if (result)
            {
                for (int i = 0; i < nBytesRead; i++)
                {
                    byte b = Marshal.ReadByte(new IntPtr(rxBuf.ToInt32() + i));
                    if (!RejectByte(b))
                    {
                        Recbytes.Add(b);
                    }
                }
            }
            if (Recbytes.Count == 0)
                return;
            byte[] bytes = Recbytes.ToArray();
            string str = Encoding.ASCII.GetString(bytes);
            // ASCII decoding yields exactly one character per byte, so index i in bytes is also
            // index i in str. Bytes 230 and 248 decode as '?' and are replaced in place with the
            // characters shown.
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 230)
                {
                    str = str.Remove(i, 1);
                    str = str.Insert(i, "µ");
                }
                if (bytes[i] == 248)
                {
                    str = str.Remove(i, 1);
                    str = str.Insert(i, "˚");
                }
            }
            if (str.Length == 0)
            {
                return;
            }
            // A chunk without NewLine is appended to the buffer. If a Prompt is set and the
            // accumulated buffer contains it, ready fires and the buffer is cleared without
            // raising data.
            if (!str.Contains(this.newLine))
            {
                this.buffer += str;
                if (!string.IsNullOrEmpty(this.prompt) && this.buffer.Contains(this.prompt))
                {
                    Console.Write("B" + this.buffer + "B");
                    OnReadyForNextCommandEvent(this, EventArgs.Empty);
                    str = string.Empty;
                    this.buffer = string.Empty;

                }
            }
            else
            {
                // Each NewLine-terminated segment is joined to any pending buffer and raised if
                // non-empty. For example, with buffer "ab" and str "c\rde\r>", "abc" is raised,
                // then "de", leaving ">" in str.
                do
                {
                    int newLineIndex = str.IndexOf(this.newLine);
                    if (newLineIndex >= 0)
                    {
                        this.buffer += str.Substring(0, newLineIndex);
                        if (this.buffer.Length > 0)
                        {
                            Console.Write("A" + this.buffer + "A");
                            OnDataReceived(new DataReceivedEventArgs(this.buffer));
                            this.buffer = string.Empty;

                        }
                        str = str.Substring(newLineIndex + this.newLine.Length);
                    }
                } while (str.Contains(this.newLine));

                // moved "Write ahead" support below from DataReceived handler 
                if (!string.IsNullOrEmpty(this.prompt) && str.Contains(this.prompt))
                {
                    // When the text after the last NewLine contains the prompt, that text is
                    // dropped, so nothing is appended below and the console shows "BB".
                    this.buffer = string.Empty;
                    str = string.Empty; // clear in case we buffer whatever comes after the prompt
                    OnReadyForNextCommandEvent(this, EventArgs.Empty);
                    Console.Write("B" + str + "B");
                }
                this.buffer += str;// remainder of this device response , e.g. after matched prompt


            }


        }

        #endregion Native PortEmulator

        /// <summary>
        /// The null check lets the event fire with no subscribers. Handlers run synchronously, so
        /// the receive thread is held until they return.
        /// </summary>
        private void OnDataReceived(DataReceivedEventArgs e)
        {
            if (this.DataReceived != null)
            {
                this.DataReceived(e);
            }
        }

        /// <summary>
        /// Same pattern as OnDataReceived; the sender passed in is forwarded unchanged to
        /// subscribers.
        /// </summary>
        private void OnReadyForNextCommandEvent(object sender, EventArgs e)
        {
            if (this.ReadyForNextCommandEvent != null)
            {
                this.ReadyForNextCommandEvent(sender, e);
            }
        }

        #endregion

        #region not used
        /// <summary>
        /// Unlike NativeComPort_DataReceived1, only lines containing a comma are raised. Other
        /// lines stay in the buffer and are joined to the next segment: "OK\r1,2\r" raises the
        /// single line "OK1,2". The prompt is checked inside the loop, and only once the rest of
        /// the chunk holds no NewLine.
        /// </summary>
        private void NativeComPort_DataReceived()
        {
            List<byte> Recbytes = new List<byte>();
            int nBytesRead = SerialCommWrapper.BytesToRead();
            if (nBytesRead == 0)
            {
                // Suppress empty callback
                return;
            }
            bool result = SerialCommWrapper.ReadByte(rxBuf, nBytesRead);
            if (result)
            {
                for (int i = 0; i < nBytesRead; i++)
                {
                    byte b = Marshal.ReadByte(new IntPtr(rxBuf.ToInt32() + i));
                    if (!RejectByte(b))
                    {
                        Recbytes.Add(b);
                    }
                }
            }

            if (Recbytes.Count == 0)
                return;
            byte[] bytes = Recbytes.ToArray();
            string str = Encoding.ASCII.GetString(bytes);
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 230)
                {
                    str = str.Remove(i, 1);
                    str = str.Insert(i, "µ");
                }
                if (bytes[i] == 248)
                {
                    str = str.Remove(i, 1);
                    str = str.Insert(i, "˚");
                }
            }
            if (str.Length == 0)
            {
                return;
            }
            if (!str.Contains(this.newLine))
            {
                this.buffer += str;
                if (!string.IsNullOrEmpty(this.prompt) && this.buffer.Contains(this.prompt))
                {
                    OnReadyForNextCommandEvent(this, EventArgs.Empty);
                    this.buffer = string.Empty;
                }
            }
            else
            {
                do
                {
                    int newLineIndex = str.IndexOf(this.newLine);

                    if (newLineIndex >= 0)
                    {
                        this.buffer += str.Substring(0, newLineIndex);
                        if (this.buffer.Length > 0 && HasValidData(this.buffer))
                        {
                            OnDataReceived(new DataReceivedEventArgs(this.buffer));
                            this.buffer = string.Empty;
                        }
                        str = str.Substring(newLineIndex + this.newLine.Length);
                    }
                    if (!string.IsNullOrEmpty(this.prompt) && str.Contains(this.prompt) && !str.Contains(this.newLine))
                    {
                        OnReadyForNextCommandEvent(this, EventArgs.Empty);
                        str = string.Empty;
                        this.buffer = string.Empty;
                    }

                } while (str.Contains(this.newLine));
                this.buffer += str;// remainder of this device response , e.g. after matched prompt
            }

        }

        #endregion
    }
}
