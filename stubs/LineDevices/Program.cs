// A plain stand-in for the devices on the RS485 line: the pan-tilt head and the Modbus RTU
// stations. It listens on 127.0.0.1 at the port given as its first argument; each further
// argument sets a register as station:register=value (0x... for hex) and names that station.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace LineDevices
{
    static class Program
    {
        static readonly Dictionary<int, UInt16> registers = new Dictionary<int, UInt16>();
        static readonly HashSet<int> stations = new HashSet<int>();

        // The head's two axes: angle, state (0 off, 1 on, 2 run to an angle, 3 stopped), fault.
        static readonly int[] angle = new int[2];
        static readonly Byte[] state = new Byte[2];
        static readonly Byte[] fault = new Byte[2];
        static Byte ackCounter;
        static Byte failCounter;

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: LineDevices.exe port [station:register=value ...]");
                return 2;
            }
            for (int i = 1; i < args.Length; i++)
            {
                string[] parts = args[i].Split(':', '=');
                int station = Number(parts[0]);
                stations.Add(station);
                registers[station << 16 | Number(parts[1])] = (UInt16)Number(parts[2]);
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on {0}", listener.LocalEndpoint);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.Client);
                    }
                    catch (SocketException e)
                    {
                        Console.WriteLine("line dropped: {0}", e.Message);
                    }
                }
            }
        }

        static int Number(string text)
        {
            return text.StartsWith("0x") ? Convert.ToInt32(text.Substring(2), 16) : int.Parse(text);
        }

        // A frame is what arrives before the line falls quiet for 20 ms.
        static void Serve(Socket socket)
        {
            List<Byte> frame = new List<Byte>();
            while (true)
            {
                if (socket.Poll(20000, SelectMode.SelectRead))
                {
                    Byte[] part = new Byte[Math.Max(socket.Available, 1)];
                    int count = socket.Receive(part);
                    if (count == 0)
                    {
                        return;
                    }
                    frame.AddRange(new ArraySegment<Byte>(part, 0, count));
                }
                else if (frame.Count > 0)
                {
                    Byte[] received = frame.ToArray();
                    frame.Clear();
                    Console.WriteLine("got  {0}", Hex(received));
                    Byte[] answer = Answer(received);
                    if (answer != null)
                    {
                        Console.WriteLine("sent {0}", Hex(answer));
                        socket.Send(answer);
                    }
                }
            }
        }

        static Byte[] Answer(Byte[] frame)
        {
            if (frame.Length == 11 && frame[0] == 0xc3 && frame[1] == 0x3c)
            {
                return Head(frame);
            }
            if (frame.Length != 8 || !stations.Contains(frame[0]) || Crc(frame, 6) != (frame[6] | frame[7] << 8))
            {
                return null;
            }
            int key = frame[0] << 16 | frame[2] << 8 | frame[3];
            int value = frame[4] << 8 | frame[5];
            if (frame[1] == 0x06)
            {
                registers[key] = (UInt16)value;
                return frame;
            }
            if (frame[1] != 0x03)
            {
                return null;
            }
            Byte[] answer = new Byte[5 + 2 * value];
            answer[0] = frame[0];
            answer[1] = 0x03;
            answer[2] = (Byte)(2 * value);
            for (int i = 0; i < value; i++)
            {
                UInt16 held;
                registers.TryGetValue(key + i, out held);
                answer[3 + 2 * i] = (Byte)(held >> 8);
                answer[4 + 2 * i] = (Byte)held;
            }
            int crc = Crc(answer, answer.Length - 2);
            answer[answer.Length - 2] = (Byte)crc;
            answer[answer.Length - 1] = (Byte)(crc >> 8);
            return answer;
        }

        // A head command: c3 3c, FC, length, command, five data bytes, their sum low byte first.
        static Byte[] Head(Byte[] frame)
        {
            if (Sum(frame, 2, 9) != (frame[9] | frame[10] << 8))
            {
                failCounter++;
                return Status();
            }
            ackCounter++;
            int axis = frame[4] >> 4 & 1;       // 8x pitch, 9x azimuth
            switch (frame[4] & 0x0f)
            {
                case 0x01:
                    angle[axis] = frame[5] | frame[6] << 8 | frame[7] << 16;
                    state[axis] = 2;
                    break;
                case 0x08:
                    state[axis] = (Byte)(frame[5] == 0xaa ? 1 : 0);
                    break;
                case 0x00:
                    state[axis] = 3;
                    break;
                case 0x0c:
                    angle[axis] = 0;
                    break;
            }
            return Status();
        }

        // a5 a6, FC, length 12, each axis's angle (3 bytes low first), state and fault, the ack and
        // fail counters, then the sum from the FC on, low byte first.
        static Byte[] Status()
        {
            Byte[] status = new Byte[18];
            status[0] = 0xa5;
            status[1] = 0xa6;
            status[2] = 0x01;
            status[3] = 12;
            for (int axis = 0; axis < 2; axis++)
            {
                int at = 4 + 5 * axis;
                status[at] = (Byte)angle[axis];
                status[at + 1] = (Byte)(angle[axis] >> 8);
                status[at + 2] = (Byte)(angle[axis] >> 16);
                status[at + 3] = state[axis];
                status[at + 4] = fault[axis];
            }
            status[14] = ackCounter;
            status[15] = failCounter;
            int sum = Sum(status, 2, 16);
            status[16] = (Byte)sum;
            status[17] = (Byte)(sum >> 8);
            return status;
        }

        static int Sum(Byte[] frame, int from, int to)
        {
            int sum = 0;
            for (int i = from; i < to; i++)
            {
                sum += frame[i];
            }
            return sum & 0xffff;
        }

        // Modbus CRC-16 of the first length bytes.
        static int Crc(Byte[] frame, int length)
        {
            int crc = 0xffff;
            for (int i = 0; i < length; i++)
            {
                crc ^= frame[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? crc >> 1 ^ 0xa001 : crc >> 1;
                }
            }
            return crc;
        }

        static string Hex(Byte[] frame)
        {
            return BitConverter.ToString(frame).Replace('-', ' ').ToLowerInvariant();
        }
    }
}
