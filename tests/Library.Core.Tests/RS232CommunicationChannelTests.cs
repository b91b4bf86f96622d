/*
 * Tests the RS232 channel end to end over a pseudo-terminal pair, where each exchange plays the
 * meter on its own thread. The class fixture builds the line and opens the one shared channel
 * once. Every test instance attaches its own handlers in the constructor and removes them in
 * Dispose. The handlers record received lines and a <ready> marker in arrival order, so assertions
 * compare the exact sequence of data and readiness.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Library.Core;
using Xunit;

namespace Library.Core.Tests
{
    /// <summary>
    /// A serial line made of a socat pseudo-terminal pair: the channel opens one end through
    /// GlobalData, the test plays the meter on the other.
    /// </summary>
    public class SerialLineFixture : IDisposable
    {
        public readonly string ProgramEnd;
        public readonly SerialPort Meter;
        public readonly ICommunicationChannel Channel;
        private readonly string folder;
        private readonly Process socat;

        public SerialLineFixture()
        {
            // A fresh folder per fixture keeps its pty links apart from those of earlier runs.
            folder = Path.Combine(Path.GetTempPath(), "serial-line-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ProgramEnd = Path.Combine(folder, "program");
            string meterEnd = Path.Combine(folder, "meter");
            socat = Process.Start("socat", "pty,raw,echo=0,link=" + ProgramEnd + " pty,raw,echo=0,link=" + meterEnd);
            Stopwatch started = Stopwatch.StartNew();
            // Process.Start returns before socat has made the links, so this polls for up to 10 s;
            // after that it goes on regardless.
            while (!(File.Exists(ProgramEnd) && File.Exists(meterEnd)) && started.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(50);
            }

            Meter = new SerialPort(meterEnd, 9600);
            // Bounds each ReadChar on the meter thread, so a command that never arrives throws
            // after 5 s instead of hanging.
            Meter.ReadTimeout = 5000;
            Meter.Open();

            GlobalData.CommPortToUse = ProgramEnd;
            GlobalData.BaudRateToUse = "9600";
            // ChannelFactory returns the same instance on every call, so this is the channel every
            // test in the class shares.
            Channel = ChannelFactory.GetCommunicationChannel(Protocol.RS232);
            Channel.Open();
        }

        public void Dispose()
        {
            Channel.CloseChannel();
            Meter.Close();
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(folder, true);
        }
    }

    public class RS232CommunicationChannelTests : IClassFixture<SerialLineFixture>, IDisposable
    {
        private const int MeasuringPause = 500;
        private readonly SerialLineFixture line;
        private readonly List<string> events = new List<string>();
        /// <summary>
        /// Auto-reset: each WaitOne in Exchange consumes one signal, so every exchange needs a
        /// readiness of its own.
        /// </summary>
        private readonly AutoResetEvent ready = new AutoResetEvent(false);

        public RS232CommunicationChannelTests(SerialLineFixture line)
        {
            this.line = line;
            line.Channel.DataReceived += OnData;
            line.Channel.ReadyForNextCommandEvent += OnReady;
        }

        public void Dispose()
        {
            // The channel outlives this instance; handlers left attached would add later tests'
            // events to this list.
            line.Channel.DataReceived -= OnData;
            line.Channel.ReadyForNextCommandEvent -= OnReady;
        }

        private void OnData(DataReceivedEventArgs e)
        {
            lock (events)
            {
                events.Add(e.Data);
            }
        }

        private void OnReady(object sender, EventArgs e)
        {
            lock (events)
            {
                events.Add("<ready>");
            }
            ready.Set();
        }

        /// <summary>
        /// Sends the command through the channel and answers it as the meter does: each character
        /// echoed as it arrives, a pause while it measures, then each reply line ended by CR.
        /// Returns the events raised once ready has come.
        /// </summary>
        private List<string> Exchange(string command, params string[] replyLines)
        {
            return Exchange(false, command, replyLines);
        }

        /// <summary>
        /// As above; with echoWithReply the meter holds the echo back and writes it together with
        /// the first reply line, so that both arrive in one read.
        /// </summary>
        private List<string> Exchange(bool echoWithReply, string command, params string[] replyLines)
        {
            string received = string.Empty;
            Thread meter = new Thread(() =>
            {
                // Reads until the CR that ends the command; the test reads received only after
                // Join, when the thread has finished writing it.
                while (!received.EndsWith("\r"))
                {
                    string character = ((char)line.Meter.ReadChar()).ToString();
                    if (!echoWithReply)
                    {
                        line.Meter.Write(character);
                    }
                    received += character;
                }
                // The echo goes out after the measuring pause, in the same write as the first
                // reply line, which is then dropped from the list.
                if (echoWithReply)
                {
                    Thread.Sleep(MeasuringPause);
                    line.Meter.Write(received + replyLines[0] + "\r");
                    replyLines = replyLines.Skip(1).ToArray();
                }
                foreach (string reply in replyLines)
                {
                    Thread.Sleep(MeasuringPause);
                    // One character a millisecond, about the pace of a 9600 baud line.
                    foreach (char c in reply + "\r")
                    {
                        line.Meter.Write(c.ToString());
                        Thread.Sleep(1);
                    }
                }
            });
            meter.Start();
            line.Channel.SendMessage(command + "\r");
            meter.Join();
            // The meter must have received exactly the command and one CR, nothing more.
            Assert.Equal(command + "\r", received);
            Assert.True(ready.WaitOne(5000), "no ReadyForNextCommandEvent for " + command);
            lock (events)
            {
                // Returns a copy taken under the lock, so later handler calls cannot change what
                // the test compares.
                return new List<string>(events);
            }
        }

        [Fact]
        public void Command_EchoIsDroppedAndReplyIsRaisedBeforeReady()
        {
            string reply = "12/13/26,10:00,S001,CH1,pH,7.01,pH,-2.5,mV,25.0,C,98.5,%,ATC,1";
            // The echoed GETMEAS is never raised as data, whether it comes alone or in one read
            // with the reply; the reply line comes before <ready>.
            Assert.Equal(new string[] { reply, "<ready>" }, Exchange("GETMEAS", reply));
            // Cleared between exchanges so the next expected list holds only the second exchange.
            events.Clear();
            Assert.Equal(new string[] { reply, "<ready>" }, Exchange(true, "GETMEAS", reply));
        }

        [Fact]
        public void GetLog_EachLineIsRaisedAndReadyComesWithThePrompt()
        {
            string[] log = new string[] { "1,S001,7.01,pH", "2,S002,6.98,pH", "3,S003,7.00,pH>" };
            // A last line ending in > is raised as data, then ready follows.
            Assert.Equal(new string[] { log[0], log[1], log[2], "<ready>" }, Exchange("GETLOG", log));
            events.Clear();
            // A leading Log line is raised like any other, while a bare > line is not raised and
            // only brings ready.
            Assert.Equal(new string[] { "Log", log[0], log[1], "<ready>" }, Exchange("GETLOG", "Log", log[0], log[1], ">"));
        }

        [Fact]
        public void ReplyWithoutComma_IsRaisedBeforeReady()
        {
            Assert.Equal(new string[] { "pH", "<ready>" }, Exchange("GETMODE", "pH"));
            events.Clear();
            Assert.Equal(new string[] { "Done", "<ready>" }, Exchange("SETMODE", "Done"));
        }

        [Fact]
        public void ErrorReplies_GiveReadyWithoutData()
        {
            // Invalid Command and No Data are not raised as data; only ready is.
            Assert.Equal(new string[] { "<ready>" }, Exchange("GETMEASS", "Invalid Command"));
            events.Clear();
            Assert.Equal(new string[] { "<ready>" }, Exchange("GETLOG", "No Data"));
        }

        [Fact]
        public void SendMessage_ThrowsWhenThePortDoesNotExist()
        {
            // The test expects SendMessage on the closed channel to throw
            // InvalidOperationException, or a subclass, when GlobalData names a port that does not
            // exist.
            line.Channel.CloseChannel();
            GlobalData.CommPortToUse = line.ProgramEnd + "-missing";
            try
            {
                Assert.ThrowsAny<InvalidOperationException>(() => line.Channel.SendMessage("GETMEAS\r"));
            }
            finally
            {
                // Restores the port and reopens the channel, so the later tests that share it
                // still work.
                GlobalData.CommPortToUse = line.ProgramEnd;
                line.Channel.Open();
            }
        }
    }
}
