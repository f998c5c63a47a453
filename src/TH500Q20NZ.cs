/*
 * Models a slave at ID 1 with eight registers, 0 to 7, held in the MemeryMap cache. Setpoint
 * registers hold tenths, so each float getter divides the cached word by ten and each setter
 * multiplies by ten, rounds and hands the word to UpDateData. Register 5 is a status word exposed
 * whole, as sixteen bit flags, and through PowerOn and PowerOff, which overwrite it entirely.
 * Every getter here reads MemeryMap, not the slave directly.
 */
namespace VMeterTools
{
    /// <summary>
    /// 51系列高频充电,Modbus 协议,直控版
    /// </summary>
    public class TH500Q20NZ : ModbusDevice
    {

        public TH500Q20NZ()
        {
            // Name is set before SetMemeryMap fills the register table; both run once per
            // instance.
            this.Name = "TH500Q20NZ";
            this.SetMemeryMap();
        }
        /// <summary>
        /// Each register starts at 0, so every getter returns zero and every flag false until
        /// MemeryMap holds a newer value.
        /// </summary>
        protected void SetMemeryMap()
        {
            this.SlaveID = 1;
            this.Enable = true;
            this.MemeryMap.Add(0, 0);  //充电电压设定值 //裸值，需要处理10成倍，记录字，可读写。
            this.MemeryMap.Add(1, 0);  //充电电流设定值 同上
            this.MemeryMap.Add(2, 0);  //充电电流下限 同上
            this.MemeryMap.Add(3, 0);  //充电电压上限 同上
            this.MemeryMap.Add(4, 0);  //充电电压下限 同上
            // Unlike registers 0 to 4, 6 and 7, this word is not scaled; ChargerStatusWord, the
            // Bit properties, PowerOn and PowerOff all use it.
            this.MemeryMap.Add(5, 0);  //状态字 可读写
            this.MemeryMap.Add(6, 0);  //浮充电压
            this.MemeryMap.Add(7, 0);  //均充电压
        }
        /// <summary>
        /// 充电电压设定值
        /// </summary>
        public float ChargingVoltage 
        {
            // For example, raw 535 returns 53.5.
            get {
                // The cached word is signed, so raw values above 32767 read negative: 0xFFFF gives
                // -0.1.
                return (float)this.MemeryMap[0]/10.0f;
            }
            // The setter writes the value times ten, rounded to the nearest whole number, so
            // setting 53.5 writes 535, which reads back as 53.5.
            set {
                // Math.Round on the product uses round-half-to-even, so 0.25 gives 2.5 and then 2,
                // and the result must fit a short, which limits setpoints to -3276.8 through
                // 3276.7.
                this.UpDateData(0, (short)System.Math.Round(value * 10));
            }
        }
        /// <summary>
        /// 充电电流设定值
        /// </summary>
        public float ChargingCurrent
        {
            get
            {
                return (float)this.MemeryMap[1] / 10.0f;
            }
            set
            {
                // Same as ChargingVoltage: the value is written times ten, rounded.
                this.UpDateData(1, (short)System.Math.Round(value * 10));
            }
        }
        /// <summary>
        ///  充电电流下限值
        /// </summary>
        public float ChargingCurrentLowLimit
        {
            get
            {
                return (float)this.MemeryMap[2] / 10.0f;
            }
            set
            {
                // Same scaling; the low limit is sent on its own and is not checked against the
                // current setpoint or any other register.
                this.UpDateData(2, (short)System.Math.Round(value * 10));
            }
        }
        /// <summary>
        ///  充电电压上限
        /// </summary>
        public float ChargingVoltageUpLimit
        {
            get
            {
                return ((float)this.MemeryMap[3]) / 10.0f;
            }
            set
            {
                this.UpDateData(3, (short)System.Math.Round(value * 10));
            }
        }
        /// <summary>
        /// 充电电压下限
        /// </summary>
        public float ChargingVoltageLowLimit
        {
            get
            {
                return (float)this.MemeryMap[4] / 10.0f;
            }
            set
            {
                // Precision beyond one decimal is lost: setting 48.04 sends Math.Round(480.4) =
                // 480, which reads back as 48.0.
                this.UpDateData(4, (short)System.Math.Round(value * 10));
            }
        }
        /// <summary>
        /// 充电机状态字
        /// </summary>
        public ushort ChargerStatusWord
        {
            get
            {
                // Casting to ushort shows the raw bits, so a cached -1 reads as 65535.
                return (ushort)this.MemeryMap[5];
            }
           set
            {
                // The cast back to short keeps the same 16 bits, so 65535 is sent as -1.
                this.UpDateData(5, (short)value);
            }
        }
        public bool Bit0
        {
            get
            {
                bool r=false;
                ushort statusWord=(ushort)this.MemeryMap[5];
                // Only bit 0 is tested: a word of 0x0007 gives true and 0x0006 gives false.
                ushort bit=(ushort)(statusWord&1);   //开机设置
                if(bit==1)
                {
                    r=true;
                }
                return r;
            }
            set
            {
                // The new word is built from the cached MemeryMap value, so every other bit is
                // sent back as last cached: with 0x0006 cached, true sends 0x0007 and false sends
                // 0x0006, since 0xFFFE clears only bit 0.
                ushort OldValue =(ushort)this.MemeryMap[5];
                ushort NewValue=OldValue;
                if (value)
                {
                    NewValue = (ushort)(1 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xfffe) & OldValue);
                }
                this.UpDateData(5, (short)NewValue);
            }
        }
        /// <summary>
        /// Bit1 through Bit15 are read-only and follow one pattern: mask the cached status word
        /// with 1 shifted left by the bit number, from 0x2 for Bit1 up to 0x8000 for Bit15, and
        /// compare the result with that mask.
        /// </summary>
        public bool Bit1
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 2);
                if (bit == 2)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit2
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 4);
                if (bit == 4)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit3
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 8);
                if (bit == 8)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit4
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x10);
                if (bit == 0x10)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit5
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x20);
                if (bit == 0x20)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit6
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x40);
                if (bit == 0x40)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit7
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x80);
                if (bit == 0x80)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit8
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x100);
                if (bit == 0x100)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit9
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x200);
                if (bit == 0x200)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit10
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x400);
                if (bit == 0x400)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit11
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x800);
                if (bit == 0x800)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit12
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x1000);
                if (bit == 0x1000)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit13
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x2000);
                if (bit == 0x2000)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit14
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                ushort bit = (ushort)(statusWord & 0x4000);
                if (bit == 0x4000)
                {
                    r = true;
                }
                return r;
            }
        }
        public bool Bit15
        {
            get
            {
                bool r = false;
                ushort statusWord = (ushort)this.MemeryMap[5];
                // The ushort cast keeps this test valid when bit 15 makes the cached short
                // negative: -32768 becomes 0x8000 and the mask matches.
                ushort bit = (ushort)(statusWord & 0x8000);
                if (bit == 0x8000)
                {
                    r = true;
                }
                return r;
            }
        }

        /// <summary>
        ///  浮充电压
        /// </summary>
        public float FloatingChargeingVoltage
        {
            get
            {
                // Read in tenths like the other setpoints, so raw 540 reads 54.0.
                return (float)this.MemeryMap[6] / 10.0f;
            }
            set
            {
                // Like the other setpoint setters, this writes the value times ten, rounded.
                this.UpDateData(6, (short)System.Math.Round(value * 10));
            }
        }
        /// <summary>
        /// 均充电压
        /// </summary>
        public float AverageChargingVoltage
        {
            get
            {
                return (float)this.MemeryMap[7] / 10.0f;
            }
            set
            {
                this.UpDateData(7, (short)System.Math.Round(value * 10));
            }
        }

        /// <summary>
        /// 充电机开机
        /// </summary>
        public  void PowerOn()
        {
              // Replaces the whole status word with 0 through ChargerStatusWord, so every flag is
              // cleared, unlike the Bit0 setter, which keeps the other bits.
              this.ChargerStatusWord  =0;
        }

        /// <summary>
        /// 充电机关机
        /// </summary>
        public void PowerOff()
        {
            // Sends exactly 1: bit 0 set and bits 1 to 15 cleared, whatever they held before.
            this.ChargerStatusWord  =1;
        }
      
    }
}
