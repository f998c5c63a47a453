/*
 * Drives the serial link on top of CDL645Meter by pairing a 100 ms timer with the received-data
 * handler. Each timer tick calls SendMessageEvent, which takes one hex-text frame from sendQueue,
 * turns it back into bytes and transmits it, then steps a setpoint and queues a run frame while a
 * run or down flag is set. Received data goes to PortResponseDataEvents, which decodes either an
 * a5 a6 status frame into the angle and state fields, or a Modbus function 3 reply into the
 * register maps of the devices with that slave address. AddDevice builds function 3 poll requests
 * from a device's register keys and routes its writes into sendQueue as function 6 frames.
 * SendCommand sends queued frames first and otherwise cycles through the poll list. ReSendMailBox,
 * the last frame taken for sending, is shared by the senders, the resend and frame-parsing
 * helpers, and the reply decoder.
 */
using System;
using System.Collections.Generic;
using RS232;
using PublicClassTools;
using System.Timers;
using System.Windows.Forms;
using CommTrace;

namespace VMeterTools
{
    public class CRS485Port : CDL645Meter, IDisposable
    {
        /// <summary>
        /// Position in pollList of the next poll request; SendCommand wraps it back to 0 once it
        /// reaches the list size.
        /// </summary>
        public int SelectedIndex;                  //MailBox列表指针
        public string ResponseMessage;
        public string PortSetting;
        public int PortNo;
        /// <summary>
        /// Fires every 100 ms with AutoReset on, and each Elapsed runs SendMessageEvent on a
        /// thread-pool thread. Queue draining therefore runs apart from the thread that enqueues
        /// commands.
        /// </summary>
        System.Timers.Timer TimeOut = new System.Timers.Timer();    //响应时间

        private bool portActived;       //串口是否打开
        private string portName;        //端口名字
        private string portBaudRate;    //波特率

        int ResponseErrCounter;
        /// <summary>
        /// Hex text of the last frame taken for sending. ReSendCommand repeats it, the GetFrame
        /// helpers parse it, and a function 3 reply uses its start address to place its values.
        /// Empty means there is nothing to repeat.
        /// </summary>
        public string ReSendMailBox;   //记录需要重发的帧

        private int responseTimeOut;    //响应超时
        private int timeTick;           //计数器
        private bool enTrace;

        public bool PortActived
        {
            get { return portActived; }
        }

        public string PortName
        {
            get { return portName; }
        }

        public string PortBaudRate
        {
            get { return portBaudRate; }
        }

        public int ResponseTimeOut
        {
            get { return responseTimeOut; }
            // Accepts 1 to 199; anything else, such as 0 or 250, sets the default 20.
            set { if (value > 0 && value < 200) responseTimeOut = value; else responseTimeOut = 20; }
        }

        public bool EnTrace
        {
            get { return enTrace; }
            set { enTrace = value; }
        }

        /// <summary>
        /// Releases only the timer. It is nulled so that TimeOutStart knows to build a new one and
        /// TimeOutStop skips it.
        /// </summary>
        public void Dispose()
        {
            if (TimeOut != null)
            {
                TimeOut.Dispose();
                TimeOut = null;
            }
        }

        public List<MailBox> pollList = new List<MailBox>();
        public List<ModbusDevice> deviceList = new List<ModbusDevice>();      //通讯设备列表

        /// <summary>
        /// Only records settings and wires handlers: no port is opened, and the timer does not run
        /// until StartRS485Port or TimeOutStart. Port 3 gives the name COM3.
        /// </summary>
        public CRS485Port(int Port,string strBaud)
        {

            ReSendMailBox = "";
            SelectedIndex = 0;
            responseTimeOut = 20;
            TimeOut.AutoReset = true;
            TimeOut.Interval = 100;//响应超时设置
            ResponseErrCounter = 0;
            portName= String.Format("COM{0}",Port);
            portBaudRate = strBaud;
            DataEvents += new DataEventsEventHandler(PortResponseDataEvents);
            TimeOut.Elapsed+=new ElapsedEventHandler(TimeOut_Elapsed);
            enTrace = false;

            PortNo = Port;
            PortSetting = strBaud;
        }

        ~CRS485Port()
        {
            Close();
        }

       

        //定时中断
        private void TimeOut_Elapsed(object sender, ElapsedEventArgs e)
        {
            //100ms进入一次定时中断，产生发送事件
            SendMessageEvent();
        }

        //发送一个Mail
        public void SendMessageEvent()
        {
            // Sends at most one queued frame per call. Then, for each run or down flag that is
            // set, it steps the setpoint by one and queues a new run frame, so a frame queued on
            // one tick goes out on a later tick.
            string sendStr = "";
            MailBox sendMail = new MailBox();
            if (sendQueue.Count > 0)
            {
                sendMail = sendQueue.Dequeue();
                sendStr = sendMail.Sent; 
                ReSendMailBox = sendStr;
                if (ReSendMailBox.CompareTo("") != 0)
                {
                    // Each text ends with a space, so splitting yields one empty last token, which
                    // the loop skips: "c3 3c " gives two bytes.
                    string[] byteStr = ReSendMailBox.Split(' ');
                    Byte[] views = new Byte[byteStr.Length - 1];
                    for (int i = 0; i < byteStr.Length - 1; i++)
                    {
                        views[i] = PublicCodeClass.HexToByte(byteStr[i]);
                    }
                    TransmitData(views, views.Length);
                }

                // SlaveID only picks the trace label: 0 logs as pitch and 1 as position; any other
                // value is sent without a trace line.
                switch (sendMail.SlaveID)
                {
                    case 0://俯仰
                        ComTrace.WriteLine(String.Format("俯仰轴发送：{0} 容量：{1}", sendStr, sendQueue.Count));
                        break;
                    case 1://水平
                        ComTrace.WriteLine(String.Format("方位轴发送：{0} 容量：{1}", sendStr, sendQueue.Count));
                        break;
                }
            }

            if (bPitchRun)
            {
                nSetPitchAngle++;
                SendPitchRun();
            }
            if (bPitchDown)
            {
                nSetPitchAngle--;
                // nSetPitchAngle is unsigned, so decrementing 0 wraps it to 4294967295. Cast to
                // int that is -1, which the clamp turns back to 0. The same holds for
                // nSetPositionAngle below.
                if ((int)nSetPitchAngle < 0) nSetPitchAngle = 0;
                SendPitchRun();
            }
            if (bPositionRun)
            {
                nSetPositionAngle++;
                SendPositionRun();
            }
            if (bPositionDown)
            {
                nSetPositionAngle--;
                if ((int)nSetPositionAngle < 0) nSetPositionAngle = 0;
                SendPositionRun();
            }
        }

        //串口响应达到消息
        private void PortResponseDataEvents(object m_Object, EventArgs e)
        {
            string notice = "";
            // Copies DataLength bytes with GetLastBuff and logs them as uppercase hex with a
            // millisecond timestamp before decoding.
            int len = DataLength;
            if (len == 0)
                return;
            Byte[] retMessage = new Byte[len];

            if (retMessage == null) return;
            GetLastBuff(ref retMessage);

            for (int i = 0; i < retMessage.Length; i++ )
                notice += String.Format("{0:X2} ", retMessage[i]);
            
            CommTrace.ComTrace.WriteLine(String.Format("俯仰数据接收: {0} {1} 长度: {2}", 
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"), notice, retMessage.Length));

            /*
             *  响应的类型分为内部处理        每秒自动返回状态
             *                上位机发送成功 接收状态或故障码
             *                故障处理       故障返回     .....
             *                应答处理       上行         A6
             */
            if (retMessage.Length >= 16 && retMessage[0] == 0xa5 && retMessage[1] == 0xa6)
            {
                // A frame with a bad checksum is dropped and leaves the angles and states as they were.
                if (CheckFrame(retMessage) == 0)
                {
                    // Both angles are 24-bit little-endian: bytes 10 27 00 give 0x002710, which is
                    // 10000.
                    nPitchAngle = (UInt32)retMessage[6] << 16;
                    nPitchAngle += (UInt32)retMessage[5] << 8;
                    nPitchAngle += retMessage[4];

                    ucPitchState = retMessage[7];
                    ucPitchErrCode = retMessage[8];

                    nPositionAngle = (UInt32)retMessage[11] << 16;
                    nPositionAngle += (UInt32)retMessage[10] << 8;
                    nPositionAngle += retMessage[9];

                    ucPositionState = retMessage[12];
                    ucPositionErrCode = retMessage[13];

                    AckCounter = retMessage[14];
                    BlindCounter = retMessage[15];
                    CommTrace.ComTrace.WriteLine(String.Format("接收：校验正确！"));
                }
            }
            else if (CheckResponse(retMessage) && retMessage[1] == 0x03)
            {
                // The register count comes from the reply length, as in GetResponseFc3, while the
                // start register comes from the frame last taken for sending. The values land on
                // the right registers only if no other frame replaced ReSendMailBox before the
                // reply arrived.
                Int16[] values = new Int16[(retMessage.Length - 5) / 2];
                GetResponseFc3(retMessage, ref values);
                int addr = GetFrameAddr();
                // Every device with a matching slave byte gets the values at addr, addr+1 and
                // onward; if several devices share a SlaveID, all of them are updated.
                foreach (ModbusDevice device in deviceList)
                {
                    if (device.SlaveID == retMessage[0])
                    {
                        for (int i = 0; i < values.Length; i++)
                            device.DataUpDate((UInt16)(addr + i), values[i]);
                    }
                }
            }

        }

        /// <summary>
        /// Empties the poll list, the devices and the queued frames, forgets the last frame, and
        /// stops the timer without disposing it, so TimeOutStart can resume on the same timer.
        /// </summary>
        public void ClearDeviceList()
        {
            pollList.Clear();
            deviceList.Clear();
            sendQueue.Clear();
            ReSendMailBox = "";
            ResponseErrCounter=0;

            timeTick = 0;

            TimeOutStop();
        }


        //写单个寄存器：FC6帧排入发送队列
        private void SendDataEvent(object sender, SendEventArgs e)
        {
            Byte[] message = new Byte[8];
            // Turns a device write into a Modbus function 6 (write single register) frame and
            // queues it. SendCommand takes queued mail before polls, so the write goes out ahead
            // of the next poll.
            BuildMessage((Byte)e.slaveID, 0x06, (UInt16)e.addr, (UInt16)e.value, ref message);
            string SentStr = "";
            for (int i = 0; i < message.Length; i++)
            {
                SentStr += String.Format("{0:x2} ", message[i]);
            }
            MailBox Mail = new MailBox();
            Mail.SlaveID = e.slaveID;
            Mail.Sent = SentStr;
            Mail.ReSentCount = 0;
            sendQueue.Enqueue(Mail);
        }

        //添加DevicMethos
        public void AddDevice(ModbusDevice device)
        {
            // The write handler is attached to every device, including broadcast address 255, but
            // address 255 gets no poll requests.
            device.SendDataEvent += new ModbusDevice.SendEventHandler(SendDataEvent);
            deviceList.Add(device);
            if (device.SlaveID != 255)  //不是广播地址
            {
                string strSent = "";
                //执行对设备的轮询
                int Index = 0;      //是否有连续串
                int listIndex = 0;  //是否为第一个
                UInt16 NextIndex = 0;
                // Groups runs of keys, each the previous key plus one, into one function 3 read:
                // keys 0,1,2,10,11 give start 0 count 3, then start 10 count 2. Keys arrive in
                // Dictionary enumeration order, and any key that does not directly follow the last
                // one starts a new run.
                foreach (UInt16 key in device.MemeryMap.Keys)
                {
                    if (listIndex == 0)
                    {
                        NextIndex = key;
                        Index = 0;
                        NextIndex++;
                        Index++;
                    }
                    else
                    {
                        if (key == NextIndex)
                        {
                            NextIndex++;
                            Index++;
                        }
                        else
                        {
                            // NextIndex-Index recovers the first key of the finished run: after
                            // keys 0,1,2, NextIndex is 3 and Index is 3, so the start is 0.
                            BuildSendFc3((Byte)device.SlaveID, (UInt16)(NextIndex - Index), (UInt16)Index, ref strSent);
                            MailBox PollMail = new MailBox();
                            PollMail.SlaveID = (Byte)device.SlaveID;
                            PollMail.Sent = strSent;
                            PollMail.ReSentCount = 0;

                            // Poll Status is copied from Enable at this point; changing Enable
                            // later does not touch entries already in pollList.
                            if (device.Enable == false)
                                PollMail.Status = 0;
                            else
                                PollMail.Status = 1;

                            pollList.Add(PollMail);
                            NextIndex = key;
                            Index = 0;
                            NextIndex++;
                            Index++;
                        }
                    }
                    listIndex++;
                }
                // Flushes the last run after the loop. With an empty MemeryMap this still adds a
                // request with start 0 and count 0.
                BuildSendFc3((Byte)device.SlaveID, (UInt16)(NextIndex - Index), (UInt16)Index, ref strSent);
                MailBox Mail = new MailBox();
                Mail.SlaveID = (Byte)device.SlaveID;
                Mail.Sent = strSent;
                Mail.ReSentCount = 0;

                if (device.Enable == false)
                    Mail.Status = 0;    //不启用
                else
                    Mail.Status = 1;    //启用


                pollList.Add(Mail);
            }

        }

        public void TimeOutStart()
        {
            DevicePortStatus = "Begining";
            // BusinessStop disposes the timer; a later start makes it anew.
            if (TimeOut == null)
            {
                TimeOut = new System.Timers.Timer(100);
                TimeOut.Elapsed += new ElapsedEventHandler(TimeOut_Elapsed);
            }
            TimeOut.Start();
        }

        public void TimeOutStop()
        {
            if (TimeOut != null)
                TimeOut.Stop();
        }

        //发送一个命令,从消息队列发送一个Mail，或者进行轮询
        public void SendCommand()
        {
            // Takes one queued frame if there is any, otherwise the next poll request. It records
            // the frame in ReSendMailBox and transmits it, so queued frames always go out before
            // polling.
            string sendStr = "";
            if (sendQueue.Count > 0)
            {
                sendStr = sendQueue.Dequeue().Sent;
                ReSendMailBox = sendStr;
                if (GetFrameStationID() == 255)
                    ResponseErrCounter = 2;
                if (enTrace)
                    ComTrace.WriteLine(String.Format("发送：{0} 容量：{1}-->地址：{2}", sendStr, sendQueue.Count, GetFrameAddr()));
            }
            else if (pollList.Count > 0)
            {
                if (SelectedIndex >= pollList.Count)
                    SelectedIndex = 0;
                if (SelectedIndex < pollList.Count)
                {
                    // A disabled poll clears ReSendMailBox, so nothing is transmitted on this
                    // call, but SelectedIndex still advances: each disabled entry uses up one
                    // call.
                    if (pollList[SelectedIndex].Status == 1)
                    {
                        sendStr = pollList[SelectedIndex].Sent;
                        ReSendMailBox = sendStr;
                        if (enTrace)
                            ComTrace.WriteLine(String.Format("发送：{0} 指针：{1}-->地址：{2}", sendStr, SelectedIndex, GetFrameAddr()));
                    }
                    else
                    {
                        ReSendMailBox = "";
                        DevicePortStatus = "Begining";
                    }
                    SelectedIndex++;
                }
            }
            if (sendStr.CompareTo("") != 0)
            {
                string[] byteStr = sendStr.Split(' ');
                Byte[] views = new Byte[byteStr.Length - 1];
                for (int i = 0; i < byteStr.Length - 1; i++)
                {
                    views[i] = PublicCodeClass.HexToByte(byteStr[i]);
                }
                TransmitData(views, views.Length);
            }
        }

        //重发一条命令
        public void ReSendCommand()
        {
            // Sends the recorded frame again without touching the queue or the poll position. With
            // ReSendMailBox empty, nothing is sent, and only the trace line is written when
            // tracing is on.
            if (enTrace)
                ComTrace.WriteLine(String.Format("重新发送：{0} 指针：{1}-->地址：{2}", ReSendMailBox, SelectedIndex, GetFrameAddr()));
            if (ReSendMailBox.CompareTo("") != 0)
            {
                string[] byteStr = ReSendMailBox.Split(' ');
                Byte[] views = new Byte[byteStr.Length - 1];
                for (int i = 0; i < byteStr.Length - 1; i++)
                {
                    views[i] = PublicCodeClass.HexToByte(byteStr[i]);
                }
                TransmitData(views, views.Length);
            }
        }

        //获取当前帧地址
        public int GetFrameAddr()
        {
            // Reads tokens 2 and 3 as a big-endian number, which is the start register of a Modbus
            // request: 01 03 00 10 00 02 gives 16. Returns -1 when no frame is recorded.
            int retValue = -1;
            if (ReSendMailBox.CompareTo("") != 0)
            {
                string[] byteStr = ReSendMailBox.Split(' ');
                retValue = PublicCodeClass.HexToByte(byteStr[2]);
                int t = PublicCodeClass.HexToByte(byteStr[3]);
                retValue = retValue * 256;
                retValue += t;
            }
            return retValue;
        }

        //获取当前帧长度
        public int GetFrameLen()
        {
            // Reads tokens 4 and 5 the same way: the register count of a read, or the value of a
            // function 6 write. Returns -1 when no frame is recorded.
            int retValue = -1;
            if (ReSendMailBox.CompareTo("") != 0)
            {
                string[] byteStr = ReSendMailBox.Split(' ');
                retValue = PublicCodeClass.HexToByte(byteStr[4]);
                int t = PublicCodeClass.HexToByte(byteStr[5]);
                retValue = retValue * 256;
                retValue += t;
            }
            return retValue;
        }

        //获取设备地址
        public int GetFrameStationID()
        {
            int retValue = -1;
            if (ReSendMailBox.CompareTo("") != 0)
            {
                string[] byteStr = ReSendMailBox.Split(' ');
                retValue = PublicCodeClass.HexToByte(byteStr[0]);
            }
            return retValue;
        }

        //判断Mail里面是否有这个设备
        public int IsHere(int stationID)
        {
            // Returns the index of the first poll request for the station, or -1. A device with
            // several runs has several entries, and only the first is reported.
            for (int i = 0; i < pollList.Count; i++)
            {
                if (pollList[i].SlaveID == stationID)
                    return i;
            }
            return -1;
        }

        //启动端口
        public void StartRS485Port()
        {
            // Already active: the port is only reopened, without registering again and without
            // touching the timer. Otherwise this object is registered as listener, the timer is
            // started and Start is called.
            if (portActived)
            {
                Open(PortSetting, PortNo, false);
            }
            else
            {
                Open(PortSetting, PortNo, true);
                TimeOutStart();
                Start();
            }
            portActived = true;

        }

        //关闭端口
        public void CloseRS485Port()
        {
            Close();
            TimeOutStop();
            portActived = false;
        }

        public override void StartThread()
        {
            base.StartThread();
            portActived = true;
        }

        public override void ClosePort()
        {
            base.ClosePort();
            portActived = false;
        }

        //关业务通讯定时器和端口
        public void BusinessStop()
        {
            // Unlike CloseRS485Port, this also disposes the timer, so a later TimeOutStart must
            // build a new one.
            Close();
            TimeOutStop();
            portActived = false;
            Dispose();
        }

        public void OpenPort(int Port,string strBaud)
        {
            // Stops the port thread, waits 100 ms and closes, then reopens without registering a
            // listener and starts the thread. If opening throws, the message is shown in a dialog
            // and PortActived stays false, as ClosePort left it.
            StopThread();
            System.Threading.Thread.Sleep(100);
            ClosePort();
            try
            {
                Open(strBaud, Port, false);
                StartThread();
                portActived = true;
            }
            catch (Exception ee)
            {
                System.Windows.Forms.MessageBox.Show(ee.Message);
            }
        }
    }
}
