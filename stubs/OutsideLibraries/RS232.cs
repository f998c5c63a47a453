// Stand-in for the outside library RS232. No machine here has serial hardware, so the RS485 line
// is carried over TCP, as a serial device server does: the environment variable COM<portNo>
// (COM3=127.0.0.1:4003) says where the line is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace RS232
{
    public delegate void DataEventsEventHandler(object sender, EventArgs e);

    // Receives the frames of a CSerialPort.
    public class CLister
    {
        public event DataEventsEventHandler DataEvents;

        private Byte[] lastBuff = new Byte[0];

        // Length of the last frame received.
        public int DataLength
        {
            get { return lastBuff.Length; }
        }

        // Copies the last frame received into buff.
        public void GetLastBuff(ref Byte[] buff)
        {
            Array.Copy(lastBuff, buff, Math.Min(lastBuff.Length, buff.Length));
        }

        internal void ReceiveFrame(Byte[] frame)
        {
            lastBuff = frame;
            if (DataEvents != null)
            {
                DataEvents(this, EventArgs.Empty);
            }
        }
    }

    public class CSerialPort
    {
        private readonly List<CLister> listeners = new List<CLister>();
        private int portNo;
        private TcpClient client;
        private Thread receiveThread;
        private volatile bool running;

        // The baud rate and the option have no meaning on a line carried over TCP.
        public void ConfigPort(string baud, int option, int portNo)
        {
            this.portNo = portNo;
        }

        // A listener is held once.
        public void AddListener(CLister listener)
        {
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        // Connects to the line that COM<portNo> names, closing any connection open before.
        public void StartPort()
        {
            string name = "COM" + portNo;
            string address = Environment.GetEnvironmentVariable(name);
            int colon = address == null ? -1 : address.LastIndexOf(':');
            if (colon < 0)
            {
                throw new IOException(name + " is not set to host:port");
            }
            ClosePort();
            try
            {
                client = new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
            }
            catch (SocketException e)
            {
                throw new IOException(String.Format("{0}={1}: {2}", name, address, e.Message), e);
            }
        }

        public void Start()
        {
            StartThread();
        }

        // Runs the one receive thread.
        public void StartThread()
        {
            if (IsStart())
            {
                return;
            }
            running = true;
            receiveThread = new Thread(Receive);
            receiveThread.IsBackground = true;
            receiveThread.Start();
        }

        public void StopThread()
        {
            running = false;
            Thread thread = receiveThread;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(1000);
            }
            receiveThread = null;
        }

        public bool IsStart()
        {
            return running && receiveThread != null && receiveThread.IsAlive;
        }

        public void ClosePort()
        {
            TcpClient open = client;
            client = null;
            if (open != null)
            {
                open.Close();
            }
        }

        public void Close()
        {
            StopThread();
            ClosePort();
        }

        public void SendData(Byte[] data, int length)
        {
            TcpClient open = client;
            if (open == null)
            {
                throw new InvalidOperationException("COM" + portNo + " is not open");
            }
            open.Client.Send(data, 0, length, SocketFlags.None);
        }

        // Gathers bytes until the line has been quiet for about 20 ms, then hands that frame to
        // every listener.
        private void Receive()
        {
            List<Byte> frame = new List<Byte>();
            while (running)
            {
                TcpClient open = client;
                Socket socket = open == null ? null : open.Client;
                bool readable = false;
                try
                {
                    readable = socket != null && socket.Poll(20000, SelectMode.SelectRead);
                    if (readable && socket.Available > 0)
                    {
                        Byte[] part = new Byte[socket.Available];
                        int count = socket.Receive(part);
                        for (int i = 0; i < count; i++)
                        {
                            frame.Add(part[i]);
                        }
                        continue;
                    }
                }
                catch (SocketException)
                {
                    socket = null;
                }
                catch (ObjectDisposedException)
                {
                    socket = null;
                }
                if (frame.Count > 0)
                {
                    Byte[] received = frame.ToArray();
                    frame.Clear();
                    Deliver(received);
                }
                if (socket == null || readable)
                {
                    // No line open, or the other end has closed it.
                    Thread.Sleep(20);
                }
            }
        }

        private void Deliver(Byte[] received)
        {
            CLister[] all;
            lock (listeners)
            {
                all = listeners.ToArray();
            }
            foreach (CLister listener in all)
            {
                try
                {
                    listener.ReceiveFrame(received);
                }
                catch (Exception e)
                {
                    // The receive thread goes on for the next frame.
                    Console.Error.WriteLine("RS232: a listener failed: " + e);
                }
            }
        }
    }
}
