/*
 * Keeps one Modbus slave's register image and carries writes out through an event. Poll replies
 * decoded by the port class land in MemeryMap through DataUpDate. The keys of MemeryMap also
 * decide which registers the port polls, once, when the device is added. UpDateData raises
 * SendDataEvent, which the port turns into a queued write frame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LogViewLib;

namespace VMeterTools
{
    /*
     *  Modbus 设备
     * 
     * (1)发送队列供接口发送数据
     * (2)SlaveID 设备ID
     */
    public class ModbusDevice:ImodbusUpdate
    {
        /*
         *  值改变发送事件
         */

        public event SendEventHandler SendDataEvent;

        public delegate void SendEventHandler(object sender, SendEventArgs e);

        /*
         *  设备操作方法
         */
        protected int slaveID;   

        /// <summary>
        /// Sent on the wire as one byte, so only 0 to 255 are meaningful: 256 would become 0, and
        /// 255 is treated as broadcast and never polled.
        /// </summary>
        public int SlaveID
        {
            set { slaveID = value; }
            get { return slaveID; }
        }

        /// <summary>
        /// Its keys must be in place before the device is added to the port, because the poll
        /// requests are built from them once at that point.
        /// </summary>
        public Dictionary<UInt16, Int16> MemeryMap = new Dictionary<UInt16,Int16>();

        public Dictionary<UInt16, UInt16> WriteMemeryMap = new Dictionary<ushort, ushort>();

        volatile Boolean writeLock;

        public Queue<MailBox> sendQueue = new Queue<MailBox>();

        public Boolean WriteLock
        {
            set { writeLock = value; }
            get { return writeLock; }
        }

        //通讯状态
        int status;

        //端口状态
        UInt32 errorCounter;

        //是否启用
        Boolean enable;

        //设备名称
        string name;

        //通讯状态
        public int Status
        {
            set { status = value; }
            get { return status; }
        }
        
        /*!
        端口状态
        \param		no
        \return		返回状态
        \sa		
        */
        public UInt32 ErrorCounter
        {
            set { errorCounter = value; }
            get { return errorCounter; }
        }

        /*!
        模块是否启动
        \param		no
        \return		返回状态
        \sa		
        */
        public Boolean Enable
        {
            set { enable = value; }
            get { return enable; }
        }

        /*!
        设备名称
        \param		no
        \return		返回状态
        \sa		
        */
        public string Name
        {
            set { name = value; }
            get { return name; }
        }

        /// <summary>
        /// New devices start enabled, so they are polled unless Enable is cleared before AddDevice.
        /// </summary>
        public ModbusDevice()
        {
            slaveID = 0;
            name = "Device";
            enable = true;
            status = 0;
            errorCounter = 0;

        }

        /*!
        state数据
        \param		no
        \return		返回状态
        \sa		
        */
        public void DataUpDate(UInt16 addr, Int16 value)
        {
            //对事件进行处理
            MemeryMap[addr] = value;
        }

        public void UpDateData(UInt16 addr,Int16 value)
        {
            try
            {
                // Leaves MemeryMap as it is. The value is cast to UInt16, so -1 is sent as 65535.
                // With no subscriber nothing happens, and only an ArgumentException from the
                // handler is caught and logged.
                SendEventArgs myargs = new SendEventArgs((Byte)(this.SlaveID), addr, (UInt16)value);
                if (SendDataEvent != null)
                {
                    SendDataEvent(this, myargs);    //触发事件
                }
            }

            catch (ArgumentException message)
            {
                System.Diagnostics.Trace.WriteLine(message.Message);
                LogView.MessagerLogView(2, message.Message, "ModbusDevice");
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Stores the byte and 16-bit inputs in int fields, so slaveID stays within 0 to 255, and addr
    /// and value within 0 to 65535.
    /// </summary>
    public class SendEventArgs : EventArgs
    {
        public readonly int slaveID;
        public readonly int addr;
        public readonly int value;

        //构造函数
        public SendEventArgs(Byte slaveID, UInt16 addr, UInt16 value)
        {
            this.slaveID = slaveID;
            this.addr = addr;
            this.value = value;
        }
    }
}
