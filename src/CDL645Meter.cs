/*
 * Builds, checks and parses two kinds of serial frames for a pitch and position drive: Modbus RTU
 * requests carrying a CRC-16 (address, function, start, count), and fixed 11-byte command frames
 * that begin c3 3c and end in a 16-bit little-endian byte sum. The Modbus read and write requests
 * go straight out through the wrapped CSerialPort. The pitch and position commands are only
 * rendered as space-separated hex text in a MailBox and queued on sendQueue, for a derived sender
 * to drain later. The public angle, state and counter fields and the run/down flags are shared
 * state: the derived port class fills them from received frames and reads them when stepping
 * setpoints. DevicePortStatus records the last step reached, as text.
 */
using System;
using RS232;
using SynchronizedQueue;

namespace VMeterTools
{
    public class CDL645Meter : CLister
    {
        public const int constInt1 = 8;
        public const int constInt2 = 35;
        public const int constInt3 = 43;
        public const int constInt4 = 50;

        /// <summary>
        /// Created in the constructor and never reassigned; every port operation of this class and
        /// its subclass goes through it.
        /// </summary>
        private CSerialPort m_Serial;

        /// <summary>
        /// Holds outgoing frames as hex text, one MailBox each. The pitch and position command
        /// methods only enqueue here; the derived port class dequeues one entry per timer tick or
        /// SendCommand call and converts the text back to bytes.
        /// </summary>
        public SynchronizedQueue<MailBox> sendQueue = new SynchronizedQueue<MailBox>(false);

        public float WorkLength;   // 工作长度
        public byte SlaveAddress;  // 设备地址
        /// <summary>
        /// Set from bytes 4 to 6 of a received a5 a6 status frame as a 24-bit little-endian value,
        /// so bits above 23 stay zero; nPositionAngle is filled the same way from bytes 9 to 11.
        /// </summary>
        public UInt32 nPitchAngle;      // 俯仰角度
        public byte ucPitchState;       // 俯仰工作状态
        public byte ucPitchErrCode;     // 俯仰故障码
        public UInt32 nPositionAngle;   // 方位角度
        public byte ucPositionState;    // 方位工作状态
        public byte ucPositionErrCode;  // 方位故障码
        /// <summary>
        /// Copied, together with BlindCounter, from bytes 14 and 15 of each status frame that
        /// passes CheckFrame; this class only stores the device's counts and increments neither of
        /// them.
        /// </summary>
        public byte AckCounter;         // 通讯成功计数
        public byte BlindCounter;       // 通讯失败计数

        /// <summary>
        /// While set, each 100 ms tick in the derived port class adds one to nSetPitchAngle and
        /// queues a SendPitchRun frame; bPitchDown subtracts one instead, clamped at zero.
        /// </summary>
        public bool bPitchRun;          // 俯仰运行
        public bool bPitchDown;         // 俯仰降落
        public byte FcID;               // FC码

        /// <summary>
        /// Holds Begining after construction, Waiting response after a direct send, and Read
        /// successful or Write successful after a reply is parsed.
        /// </summary>
        public string DevicePortStatus; // 将状态改成字符型
        
        /// <summary>
        /// Only the low three bytes reach the wire, because SendPitchRun packs this low byte first
        /// into 24 bits: 0x012345 goes out as 45 23 01, and 0x01000000 as 00 00 00.
        /// nSetPositionAngle is packed the same way.
        /// </summary>
        public UInt32 nSetPitchAngle;   // 设置俯仰角
        public UInt32 nSetPositionAngle;// 设置方位角
        public bool bPositionRun;       // 方位旋转
        public bool bPositionDown;      // 方位反转

        /// <summary>
        /// Configures the port from the baud text and the port number, then starts it. With flag
        /// true, this object is passed to AddListener before the start; with flag false, no
        /// registration is made here.
        /// </summary>
        public void Open(string strBaud, int Port, bool flag)
        {
            m_Serial.ConfigPort(strBaud, 0, Port);
            if (flag)
            {
                m_Serial.AddListener(this);
            }
            m_Serial.StartPort();
        }
        public void Close()
        {
            m_Serial.Close();
        }
        public void Start()
        {
            m_Serial.Start();
        }
        public bool IsAlive()
        {
             return m_Serial.IsStart();
        }
        public virtual void StartThread()
        {
            m_Serial.StartThread();
        }
        public void StopThread()
        {
            m_Serial.StopThread();
        }
        public virtual void ClosePort()
        {
            m_Serial.ClosePort();
        }

        public CDL645Meter()
        {
            m_Serial = new CSerialPort();
            DevicePortStatus = "Begining";
        }

        /// <summary>
        /// Runs on the finalizer thread at a time the runtime chooses, so code that needs the port
        /// closed at a known point should call Close itself.
        /// </summary>
        ~CDL645Meter()
        {
            m_Serial.Close();
        }

        //和校验
        private int CheckSums(Byte[] buff,int dataLen)
        {
            // Adds the first dataLen-2 bytes, keeps the low eight bits and writes them into
            // buff[dataLen-2]. buff[dataLen-1] is left untouched, and the result is always 0. For
            // 01 02 03 with dataLen 5, the sum 6 lands in buff[3]. dataLen must be between 2 and
            // buff.Length.
            int sum = 0;
            for (int i = 0; i < dataLen - 2; i++)
            {
                sum += buff[i];
            }
            sum %= 256;
            buff[dataLen - 2] = (Byte)sum;
            return 0;
        }

        //和校验
        private int CheckSums(Byte[] buff)
        {
            // Same as the overload above with dataLen taken as buff.Length, so the sum covers
            // everything but the last two bytes and lands in the second-to-last one.
            int sum = 0;
            for (int i = 0; i < buff.Length-2; i++)
            {
                sum += buff[i];
            }
            sum %= 256;
            buff[buff.Length - 2] = (Byte)sum;
            return 0;
        }

        // CRC校验
        private void GetCRC(Byte[] message, ref Byte[] CRC)
        {
            // Modbus CRC-16: start at 0xFFFF, XOR in each byte, then shift right eight times,
            // XORing 0xA001 whenever the bit shifted out was 1. Only the first Length-2 bytes are
            // covered, because the last two positions hold the CRC itself; the same full frame can
            // therefore be passed both when building and when checking.
            UInt16 CRCFull = 0xFFFF;
            Byte CRCLSB;
            for (int i = 0; i < (message.Length) - 2; i++)
            {
                CRCFull = (UInt16)(CRCFull ^ message[i]);
                for (int j = 0; j < 8; j++)
                {
                    CRCLSB = (Byte)(CRCFull & 0x0001);
                    CRCFull = (UInt16)((CRCFull >> 1) & 0x7FFF);
                    if (CRCLSB == 1)
                        CRCFull = (UInt16)(CRCFull ^ 0xA001);
                }
            }
            // The low byte goes to CRC[0] and is sent first, as Modbus RTU places the CRC low byte
            // before the high byte. CRC must have at least two elements.
            CRC[1] = (Byte)((CRCFull >> 8) & 0xFF);
            CRC[0] = (Byte)(CRCFull & 0xFF);
        }

        // 建立一个通讯帧
        //message:接收CRC校验的通讯帧
        //address:从设备地址
        //type：FC码
        //start：寄存器地址
        //registers:待传输数据
        protected void BuildMessage(Byte address, Byte type, UInt16 start, UInt16 registers, ref Byte[] message)
        {
            //在通讯帧缓冲器中填入设备地址
            message[0] = address;
            //将FC码填入通讯帧
            message[1] = type;
            //将初始寄存器的高字节放入ADU
            message[2] = (Byte)(start >> 8);
            //将初始寄存器的低字节放入ADU
            message[3] = (Byte)start;
            //将寄存器高字节放入ADU
            message[4] = (Byte)(registers >> 8);
            //将寄存器低字节放入ADU
            message[5] = (Byte)registers;

            // 校验码分为高字节和低字节放入ADU
            Byte[] CRC = new Byte[2];
            // Bytes 0 to 5 are final at this point. GetCRC skips only the last two positions, so
            // with the usual 8-byte buffer the CRC covers exactly the six header bytes. message
            // must already hold at least eight elements, because ref does not allocate one.
            GetCRC(message, ref CRC);
            message[message.Length - 2] = CRC[0];
            message[message.Length - 1] = CRC[1];
        }

        //帧校验
        public int CheckFrame(Byte[] buff)
        {
            // Checks a frame whose byte 3 gives the payload length. Bytes 2 through (byte 3 + 3)
            // are summed, and the sum follows as 16 bits, low byte first. Returns 0 on a match,
            // and -1 on a short buffer, a length byte pointing past the end, or a mismatch. For an
            // 11-byte command frame, byte 3 is 5, SumLen is 7, bytes 2 to 8 are summed, and the
            // sum is read from bytes 9 and 10.
            int CheckSum = 0;
            if (buff == null || buff.Length < 4)
            {
                return -1;
            }
            // SumLen counts the function and length bytes plus the payload. The buffer must hold
            // at least SumLen+4 bytes, which the next test enforces by requiring SumLen+3 to be a
            // valid index.
            int SumLen = buff[3] + 2;
            if (SumLen + 3 >= buff.Length)
            {
                return -1;
            }
            // Checksum is little-endian, right after the summed bytes: low byte at SumLen+2,
            // high byte at SumLen+3.
            int FrameSum = (buff[SumLen + 3] << 8) + buff[SumLen + 2];
            for (int i = 0; i < SumLen; i++)
            {
                CheckSum += buff[i + 2];
            }
            if (FrameSum != CheckSum)
            {
                return -1;
            }
            return 0;
        }

        // 检验一个通讯帧
        public bool CheckResponse(Byte[] response)
        {
            // 重新计算校验码并与响应帧的校验码比较
            Byte[] CRC = new Byte[2];
            // response must hold at least two bytes, since the last two are read as the received
            // CRC. The CRC is recomputed over the rest; its low byte is compared with the
            // second-to-last byte and its high byte with the last.
            GetCRC(response, ref CRC);

            // 响应帧和计算机负责校验的校验码内容一致，返回真
            if ((CRC[0] == response[response.Length - 2]) && (CRC[1] == response[response.Length - 1]))
            {
                return true;
            }
            else
                return false;
        }

        // 通讯测试
        public bool TestCRC(ref Byte[] message)
        {
            // 重新计算校验码并与当前校验码比较并重新填写
            Byte[] CRC = new Byte[2];
            // Overwrites the last two bytes with a fresh CRC over the rest, so any buffer matches
            // afterwards; the result is always true.
            GetCRC(message, ref CRC);
            message[message.Length - 2] = CRC[0];
            message[message.Length - 1] = CRC[1];
            return true;
        }

        //发送数组
        public void TransmitData(Byte[] message,int Length)
        {
            //发送数据
            m_Serial.SendData(message, Length);
        }

        //发送Fc3
        public bool SendFc3(Byte address, UInt16 start, UInt16 registers)
        {
            // Builds the 8-byte function 3 request and writes it at once, bypassing sendQueue.
            // True is returned as soon as SendData returns, not when a reply arrives.
            Byte[] message = new Byte[8];

            // 通讯帧建立
            BuildMessage(address, 0x03, start, registers, ref message);

            //发送数据
            m_Serial.SendData(message, message.Length);

            DevicePortStatus =  "Waiting response";
            return true;
        }

        //发送Fc3
        public bool SendFc3Poll(Byte address, UInt16 start, UInt16 registers)
        {
            Byte[] message = new Byte[8];

            // 通讯帧建立
            BuildMessage(address, 0x03, start, registers, ref message);

            DevicePortStatus = "Waiting response";
            return true;
        }

        //发送Fc3
        public bool BuildSendFc3(Byte address, UInt16 start, UInt16 registers, ref string strSent)
        {
            // Renders the request as lowercase two-digit hex with a space after every byte, so
            // eight bytes become 24 characters ending in a space. The senders in the derived class
            // split on spaces and drop the final empty token.
            Byte[] message = new Byte[8];

            // 通讯帧建立
            BuildMessage(address, 0x03, start, registers, ref message);

            string SentStr = "";

            for (int i = 0; i < message.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", message[i]);
            }

            strSent = SentStr;

            return true;
        }

        //发送Fc3
        public Byte GetResponseFc3(Byte[] response, ref Int16[] values)
        {
            int i;
            // A function 3 reply is address, function, byte count, data and two CRC bytes, so
            // (Length-5)/2 is the register count: a 9-byte reply gives 2. values must have at
            // least that many elements.
            int Length = (response.Length - 5) / 2;

            for (i = 0; i < Length; i++)
            {
                // Each register is read big-endian from index 3+2i, so bytes 12 34 give 0x1234.
                // The shift happens in Int16, so a high byte of 0x80 or more yields a negative
                // value.
                values[i] = response[2 * i + 3];
                values[i] <<= 8;
                values[i] += response[2 * i + 4];
            }

            DevicePortStatus = "Read successful";	
            

            // Returns the byte count from index 2, not the number of values filled.
            return response[2];

        }

        /// <summary>
        /// Queues an 11-byte command frame: header c3 3c, byte 2 set to 01, byte 3 holding the
        /// length 5, then five payload bytes 88 aa 00 00 00, then the checksum CheckFrame expects.
        /// Nothing is sent here; the frame leaves on a later tick of the derived port class.
        /// </summary>
        public void SendPitchOn()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x88;
            buff[5] = 0xaa;
            buff[6] = 0x00;
            buff[7] = 0x00;
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            // Sums bytes 2 through 8 (byte 3 plus two bytes): 01+05+88+aa = 0x138, stored low byte
            // first as 38 01 in bytes 9 and 10.
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr ="";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            // SlaveID 0 selects the pitch label in the sender's trace; ReSentCount starts at zero.
            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Same frame as SendPitchOn except that byte 5 is 55, which gives checksum 01+05+88+55 =
        /// 0xE3, sent as e3 00.
        /// </summary>
        public void SendPitchOff()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x88;
            buff[5] = 0x55;
            buff[6] = 0x00;
            buff[7] = 0x00;
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr ="";
            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Byte 4 is 81, and bytes 5 to 7 carry nSetPitchAngle low byte first, so the checksum
        /// changes with the angle: for 0x000100 it is 01+05+81+00+01 = 0x88.
        /// </summary>
        public void SendPitchRun()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x81;
            buff[5] = (Byte)nSetPitchAngle;
            buff[6] = (Byte)(nSetPitchAngle >> 8);
            buff[7] = (Byte)(nSetPitchAngle >> 16);
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum >> 8);
            string SentStr = "";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Byte 4 is 80 with an all-zero payload, so the checksum is 01+05+80 = 0x86.
        /// </summary>
        public void SendPitchStop()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x80;
            buff[5] = 0x00;
            buff[6] = 0;
            buff[7] = 0;
            buff[8] = 0;
            buff[9] = 0;
            buff[10] = 0;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr = "";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Byte 4 is 98 and byte 5 is aa, so the checksum is 0x148, sent as 48 01.
        /// </summary>
        public void SendPositionOn()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x98;
            buff[5] = 0xaa;
            buff[6] = 0x00;
            buff[7] = 0x00;
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr = "";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Byte 4 is 98 and byte 5 is 55, so the checksum is 01+05+98+55 = 0xF3.
        /// </summary>
        public void SendPositionOff()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x98;
            buff[5] = 0x55;
            buff[6] = 0x00;
            buff[7] = 0x00;
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr = "";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Byte 4 is 90 with an all-zero payload, so the checksum is 0x96.
        /// </summary>
        public void SendPositionStop()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x90;
            buff[5] = 0x00;
            buff[6] = 0x00;
            buff[7] = 0x00;
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr = "";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Byte 4 is 9c with an all-zero payload, so the checksum is 0xA2.
        /// </summary>
        public void SendPositionReset()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();

            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x9c;
            buff[5] = 0x00;
            buff[6] = 0x00;
            buff[7] = 0x00;
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr = "";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        /// <summary>
        /// Byte 4 is 91, with nSetPositionAngle in bytes 5 to 7 low byte first; bits above 23 are
        /// dropped.
        /// </summary>
        public void SendPositionRun()
        {
            int CheckSum = 0;
            MailBox bm = new MailBox();
            Byte[] buff = new Byte[11];
            buff[0] = 0xc3;
            buff[1] = 0x3c;
            buff[2] = 0x01;	//FC
            buff[3] = 0x05;
            buff[4] = 0x91;
            buff[5] = (Byte)nSetPositionAngle;
            buff[6] = (Byte)(nSetPositionAngle >> 8);
            buff[7] = (Byte)(nSetPositionAngle >> 16);
            buff[8] = 0x00;
            buff[9] = 0x00;
            buff[10] = 0x00;
            for (int i = 0; i < buff[3] + 2; i++)
            {
                CheckSum += buff[i + 2];
            }
            buff[buff.Length - 2] = (Byte)CheckSum;
            buff[buff.Length - 1] = (Byte)(CheckSum>>8);
            string SentStr = "";

            for (int i = 0; i < buff.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", buff[i]);
            }

            bm.SlaveID = 0;
            bm.Sent = SentStr;
            bm.ReSentCount = 0;
            sendQueue.Enqueue(bm);
        }

        //发送Fc16
        public bool SendFc16(Byte address, UInt16 start, UInt16 registers)
        {
            // Uses the same 8-byte layout as SendFc3 with function 0x10, and writes it at once
            // without going through sendQueue.
            Byte[] message = new Byte[8];

            // 通讯帧建立
            BuildMessage(address, 0x10, start, registers, ref message);

            //发送数据
            m_Serial.SendData(message, message.Length);

            DevicePortStatus = "Waiting response";            
            return true;
        }

        //发送Fc16
        public Byte GetResponseFc16(Byte[] response, ref Int16[] values)
        {
            int i;

            // Reads (Length-4)/2 big-endian pairs from index 3, with the same Int16 packing as
            // GetResponseFc3. An 8-byte reply yields 2 values, taken from bytes 3 to 6. The return
            // value is always the constant 4.
            int Length = (response.Length - 4) / 2;

            for (i = 0;i<Length ; i++)
            {
                values[i] = response[2 * i + 3];
                values[i] <<= 8;
                values[i] += response[2 * i + 4];
            }

		DevicePortStatus = "Write successful";
            return 4;
        }
    }
}
