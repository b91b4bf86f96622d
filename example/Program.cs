/*
 * Drives the meter from the command line. It opens the shared RS232 channel on the given port and
 * model, then sends each remaining argument followed by a carriage return, waiting for readiness
 * before the next one. Every received line is printed. While the current command is GETMEAS, the
 * line is also split on commas and parsed as a channel 1 pH reading.
 */
using System;
using System.Threading;
using Library.Core;

namespace Library.Core.Example
{
    /// <summary>
    /// Sends each command given on the command line to the meter, one after the other, printing
    /// what comes back; a GETMEAS reply is parsed as a pH reading.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Example <serial port> <meter model: AS71, AS81 or a number> <command>...");
                return 2;
            }

            GlobalData.CommPortToUse = args[0];
            // Enum.Parse takes a name or a bare number such as 5, even a number that no MeterModel
            // member has.
            GlobalData.MeterInfo.SetMeterModel((int)Enum.Parse(typeof(MeterModel), args[1]));

            ICommunicationChannel channel = ChannelFactory.GetCommunicationChannel(Protocol.RS232);
            AutoResetEvent ready = new AutoResetEvent(false);
            // Shared with the DataReceived handler: the loop sets it before each send, so the
            // handler knows which command a line answers.
            string command = string.Empty;
            channel.DataReceived += delegate(DataReceivedEventArgs e)
            {
                Console.WriteLine("received: " + e.Data);
                if (command == "GETMEAS")
                {
                    pHMeasData reading = new pHMeasRespData(e.Data.Split(','), pHMeasRespData.CH1_pH_MEAS_RESPONSE_ID).m_pHMeasData;
                    Console.WriteLine("sample " + reading.m_strSampleId + ": " + reading.m_fpHValue + " " + reading.m_strpHUnit
                        + ", " + reading.m_fmVValue + " " + reading.m_strmVUnit + ", " + reading.m_fTempValue + " " + reading.m_strTempUnit);
                }
            };
            channel.ReadyForNextCommandEvent += delegate(object sender, EventArgs e)
            {
                ready.Set();
            };

            channel.Open();
            for (int i = 2; i < args.Length; i++)
            {
                command = args[i];
                Console.WriteLine("sending: " + command);
                channel.SendMessage(command + "\r");
                // Waits up to 10 s for ReadyForNextCommandEvent; on timeout it only reports, then
                // goes on to the next command.
                if (!ready.WaitOne(10000))
                {
                    Console.WriteLine("no answer to " + command + " in time");
                }
            }
            channel.CloseChannel();
            return 0;
        }
    }
}
