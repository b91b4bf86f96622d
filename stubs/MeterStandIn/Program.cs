// Stand-in for the meter, which is a device and is not rebuilt. It sits on one end of a serial
// line, echoes each character of a command as it arrives and answers the command with the reply
// that a replies file gives for it, or "Invalid Command": each line of the reply after a short
// pause, ended by a carriage return.
// Replies file: one line a command, COMMAND<TAB>reply; the two characters \r in a reply stand for a
// carriage return.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Library.Core.MeterStandIn
{
    public static class Program
    {
        private const int MeasuringPause = 500;

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: MeterStandIn <serial port> <replies file>");
                return 2;
            }

            Dictionary<string, string> replies = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(args[1]))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                {
                    replies[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\r", "\r");
                }
            }

            SerialPort port = new SerialPort(args[0], 9600);
            port.Encoding = Encoding.ASCII;
            port.Open();
            Console.WriteLine("meter stand-in on " + args[0]);

            StringBuilder command = new StringBuilder();
            while (true)
            {
                char received = (char)port.ReadChar();
                port.Write(received.ToString());
                if (received != '\r')
                {
                    command.Append(received);
                    continue;
                }

                string reply;
                if (!replies.TryGetValue(command.ToString(), out reply))
                {
                    reply = "Invalid Command";
                }
                Console.WriteLine(command + " -> " + reply.Replace("\r", "\\r"));
                command.Clear();
                foreach (string replyLine in reply.Split('\r'))
                {
                    Thread.Sleep(MeasuringPause);
                    // One character a millisecond, about the pace of a 9600 baud line.
                    foreach (char c in replyLine + "\r")
                    {
                        port.Write(c.ToString());
                        Thread.Sleep(1);
                    }
                }
            }
        }
    }
}
