using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace VMeterTools.Tests
{
    // Plays the far end of the RS485 line: a TcpListener on 127.0.0.1 that COM<portNo> points at.
    sealed class Line : IDisposable
    {
        const int Timeout = 5000;
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        TcpClient client;
        NetworkStream stream;

        public Line(int portNo)
        {
            listener.Start();
            Environment.SetEnvironmentVariable("COM" + portNo, "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        }

        // Takes the next connection the port makes.
        public void Accept()
        {
            var accepted = listener.AcceptTcpClientAsync();
            Assert.True(accepted.Wait(Timeout), "the port did not connect");
            if (client != null) client.Close();
            client = accepted.Result;
            stream = client.GetStream();
            stream.ReadTimeout = Timeout;
        }

        public Byte[] Read(int count)
        {
            Byte[] frame = new Byte[count];
            for (int got = 0; got < count; )
            {
                int n = stream.Read(frame, got, count - got);
                if (n == 0) throw new EndOfStreamException();
                got += n;
            }
            return frame;
        }

        public string ReadHex(int count)
        {
            return Hex(Read(count));
        }

        // True when nothing arrives within the time given.
        public bool IsQuiet(int milliseconds)
        {
            return !client.Client.Poll(milliseconds * 1000, SelectMode.SelectRead);
        }

        public void Write(Byte[] frame)
        {
            stream.Write(frame, 0, frame.Length);
        }

        public static string Hex(Byte[] frame)
        {
            return BitConverter.ToString(frame).Replace('-', ' ').ToLowerInvariant();
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < Timeout, "timed out");
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            if (client != null) client.Close();
            listener.Stop();
        }
    }
}
