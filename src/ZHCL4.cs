/*
 * Models a slave at ID 5 with measurement and status registers 0 to 13 and setting registers 32 to
 * 40, read from the MemeryMap cache, plus an output control word at 41 kept in WriteMemeryMap.
 * Voltages, current and temperature are stored in tenths and divided by ten on read; resistances,
 * status words and settings are returned raw. Several properties are derived: LoadVoltage and
 * LoadStatus from the cable link word, EmergcySwitch and ElecLockStatus from input bits, and
 * AuxPowerStatus from a voltage threshold. Writes go through UpDateData; for register 41 the class
 * first stores the new word in WriteMemeryMap so the OutBit setters can build on it.
 */
using System;

namespace VMeterTools
{
    /// <summary>
    /// 直流控制器
    /// </summary>
    public class ZHCL4:ModbusDevice
    {
        /// <summary>
        /// Name keeps a hyphen that the class name lacks, so code matching on Name must use
        /// "ZHCL-4".
        /// </summary>
        public ZHCL4()
        {
            this.Name = "ZHCL-4";
            this.SetMemeryMap();
        }
        /// <summary>
        /// Registers 14 to 31 are added to neither map, and no property below reads them.
        /// </summary>
        protected void SetMemeryMap()
        {
            this.SlaveID = 5;
            this.Enable = true;
            this.MemeryMap.Add(0, 0);  //BVB 母线电压
            this.MemeryMap.Add(1, 0);  //BVA 辅助电源输入电压
            this.MemeryMap.Add(2, 0);  //BVX 采样点电压
            this.MemeryMap.Add(3, 0);  //BVE 电池电压
            this.MemeryMap.Add(4, 0);  //BICH 充电电流
            this.MemeryMap.Add(5, 0);  //TIN 温度
            this.MemeryMap.Add(6, 0);  //VDCS 母线电压
            this.MemeryMap.Add(7, 0);  //VDCF 母线电压
            this.MemeryMap.Add(8, 0);  //RDCS 母线绝缘阻抗
            this.MemeryMap.Add(9, 0);  //RDCF 母线绝缘阻抗
            this.MemeryMap.Add(10, 0);  //SYT 系统状态
            this.MemeryMap.Add(11, 0);  //DCA 电池连接状态
            this.MemeryMap.Add(12, 0);  //DCB 线路连接状态
            this.MemeryMap.Add(13, 0);  //DCI 输入状态字
            // Register 41 goes into WriteMemeryMap rather than MemeryMap, so OutputControlWord and
            // the OutBit properties read the word this class last stored, starting at 0, and never
            // a cached slave reading.
            this.WriteMemeryMap.Add(41, 0);  //DCO 输出控制字
            this.MemeryMap.Add(32, 0);  //BOV 母线过压设置
            this.MemeryMap.Add(33, 0);  //BLV 母线欠压设置
            this.MemeryMap.Add(34, 0);  //AOV 辅源过压
            this.MemeryMap.Add(35, 0);  //ALV 辅源欠压
            this.MemeryMap.Add(36, 0);  //BVO 电池过压
            this.MemeryMap.Add(37, 0);  //BVL 电池欠压
            this.MemeryMap.Add(38, 0);  //BCH 充电电流
            this.MemeryMap.Add(39, 0);  //BRI 母线绝缘
            this.MemeryMap.Add(40, 0);  //AGR 模拟量量程
        }
        /// <summary>
        /// 母线电压
        /// </summary>
        public float BusVoltage
        {
            get
            {
                // Signed word in tenths: raw 2200 reads 220.0, and a raw value above 32767 reads
                // negative.
                return  (float)this.MemeryMap[0]/10.0f;
            }
        }
        /// <summary>
        /// 辅助电源输入电压
        /// </summary>
        public float AuxVoltage
        {
            get
            {
                // AuxPowerStatus compares this scaled value, not the raw word.
                return   (float)this.MemeryMap[1]/10.0f;
            }
        }
        /// <summary>
        /// 采样点电压
        /// </summary>
        public float SamplePointVoltage
        {
            get
            {
                return  (float)this.MemeryMap[2] / 10.0f;
            }
        }
        /// <summary>
        ///电池电压
        /// </summary>
        public float BatteryVoltage
        {
            get
            {
                // Same tenths scaling: raw 2450 reads 245.0.
                return (float)this.MemeryMap[3]/10.0f ;
            }
        }
        /// <summary>
        ///充电电流 
        /// </summary>
        public float ChargeringCurrent
        {
            get
            {
                // Masking with 0x7FFF drops bit 15 before scaling, so the result lies between 0
                // and 3276.7: raw 0x8064, cached as -32668, sign-extends to 0xFFFF8064 and masks
                // to 100, giving 10.0, the same as raw 0x0064.
                return (this.MemeryMap[4] & 0X7fff) / 10.0f;

            }
           
        }
        /// <summary>
        /// 电池室温度
        /// </summary>
        public float Temperature
        {
            get
            {
                // Same tenths scaling and signed, so raw -55 reads -5.5.
                return (float)this.MemeryMap[5] / 10.0f;
            }
        }
        /// <summary>
        ///母线正电压 
        /// </summary>
        public float BusVoltagePositive
        {
            get
            {
                // Signed, unlike the resistance words: a negative raw value yields a negative
                // reading, so raw -1100 gives -110.0.
                return(float)this.MemeryMap[6] / 10.0f;
            }
        }
        /// <summary>
        /// 母线负电压
        /// </summary>
        public float BusVoltageNegative
        {
            get
            {
                return (float)this.MemeryMap[7] / 10.0f;
            }
        }
        /// <summary>
        /// 母线正绝缘阻抗
        /// </summary>
        public ushort BusResistancePositive
        {
            get
            {
                // Unscaled; the ushort cast reinterprets the cached word, so -1 reads as 65535.
                return  (ushort)this.MemeryMap[8] ;
            } 
        }
        /// <summary>
        /// 母线负绝缘阻抗
        /// </summary>
        public ushort BusResistanceNegative
        {
            get
            {
                // Unscaled like BusResistancePositive; 0x8000, cached as -32768, reads 32768.
                return  (ushort)(this.MemeryMap[9]);
            }
           
        }
        /// <summary>
        /// 系统状态
        /// </summary>
        public ushort SystemStatus
        {
            get
            {
                // Returned as raw bits; no property here splits SystemStatus or BatteryLinkStatus
                // into flags.
                return (ushort)this.MemeryMap[10];
            }
        }
        /// <summary>
        /// 电池联络排接状态
        /// </summary>
        public ushort BatteryLinkStatus
        {
            get
            {
                return (ushort)this.MemeryMap[11];
            }
        }
        /// <summary>
        /// 电缆联络排状态
        /// </summary>
        public ushort CableLinkStatus
        {
            get
            {
                // Also read by LoadVoltage and LoadStatus, which test its low three bits.
                return (ushort)this.MemeryMap[12];
            }
        }
        /// <summary>
        /// 负载电压等级
        /// </summary>
        public short LoadVoltage
        {
            get
            {
                // Bits 0, 1 and 2 are tested in that order, and each later match overwrites r, so
                // the highest set bit wins: 0x01 gives 4, 0x03 gives 6, 0x05 or 0x07 gives 12, and
                // 0 or bits only above 2 give 0; the byte r widens to the short return.
                byte r = 0;
                ushort linkStatus = this.CableLinkStatus;
                ushort tag500g = (ushort)(linkStatus & 0x01);
                if (tag500g!=0)                  //电缆检测0.5g  直流馈线对断路器 合闸状态
                {
                    r = 4;
                }
                ushort tag2g = (ushort)(linkStatus & 0x02);
                if (tag2g!=0)               //电缆检测2g   直流馈线对断路器 分闸状态
                {
                    // Overrides the 4 set above when both bit 0 and bit 1 are present.
                    r = 6;
                }
                ushort tag20g = (ushort)(linkStatus & 0x04);
                if (tag20g!=0)              //电缆检测20g   直流馈线对断路器 合闸状态
                {
                    // Overrides either earlier value, so bit 2 decides whenever it is set.
                    r = 12;
                }
                return r;
            }
        }
        /// <summary>
        ///  负载状态
        /// </summary>
        public byte LoadStatus
        {
            get
            {
                byte r = 0;
                // Depends only on bit 0 of CableLinkStatus, the same bit as LoadVoltage's first
                // test, so LoadStatus is 1 whenever that bit is set, even if LoadVoltage reports 6
                // or 12.
                if ((this.CableLinkStatus & 0x01) != 0)
                {
                    r = 1;
                }
                return r;
            }
        }
        /// <summary>
        /// 急停状态
        /// </summary>
        public byte EmergcySwitch
        {
            get
            {
                byte r = 0;
                // Follows bit 9, mask 0x0200, of the input status word as 1 or 0.
                if(this.InBit9 )
                {
                    r = 1;
                }
                return r;
            }
        }
        /// <summary>
        /// 电磁锁状态
        /// </summary>
        public byte ElecLockStatus
        {
            get
            {
                byte r = 0;
                // Follows bit 8, mask 0x0100, of the input status word as 1 or 0.
                if (this.InBit8)
                {
                    r = 1;
                }
                return r;
            }
        }
        /// <summary>
        ///  辅助电源状态
        /// </summary>
        public byte AuxPowerStatus
        {
            get
            {
                byte r = 0;
                // Strictly greater than 10.0 after scaling: raw 100 gives 10.0 and status 0, while
                // raw 101 gives 10.1 and status 1.
                if (this.AuxVoltage > 10.0f)
                {
                    r = 1;
                }
                return r;
            }
        }
        /// <summary>
        /// 输入状态字
        /// </summary>
        public ushort InputStatusWord
        {
            get
            {
                // Raw register 13; InBit0 to InBit15 each test one of its bits.
                return  (ushort)this.MemeryMap[13];
            }
        }
        /// <summary>
        /// InBit0 to InBit15 share one pattern: AND the cached register 13 with 1 shifted left by
        /// the bit number and report true when the result is nonzero; all are read-only.
        /// </summary>
        public Boolean InBit0
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0001);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
           
        }
        public Boolean InBit1
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0002);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit2
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0004);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit3
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0008);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit4
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0010);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit5
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0020);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit6
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0040);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit7
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0080);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        /// <summary>
        /// ElecLockStatus reports this bit.
        /// </summary>
        public Boolean InBit8
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0100);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        /// <summary>
        /// EmergcySwitch reports this bit.
        /// </summary>
        public Boolean InBit9
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0200);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit10
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0400);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit11
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X0800);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit12
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X1000);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit13
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X2000);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit14
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.MemeryMap[13] & 0X4000);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
        }
        public Boolean InBit15
        {
            get
            {
                Boolean r = false;
                // Register 13 is a signed word, so this bit is set exactly when the cached value
                // is negative; the sign-extended AND still yields 0x8000.
                ushort bit = (ushort)(this.MemeryMap[13] & 0X8000);
                if (bit != 0)
                {
                    r = true;
                }
                 return r;
            }
        }
        /// <summary>
        /// 母线过压告警定值
        /// </summary>
        public ushort BusOverVoltageLimitValue
        {
            // Settings 32 to 40 are raw and unscaled, unlike the tenths used for voltages; the
            // getter casts the cached word to ushort, so -25536 reads as 40000.
            get
            {
                return (ushort)this.MemeryMap[32];
            }
            set
            {
                // The cast to short keeps the 16 bits, so setting 40000 sends -25536; no range
                // check is made against the other limits.
                this.UpDateData(32, (short)value);
            }
        }
        /// <summary>
        /// 母线欠压告警定值
        /// </summary>
        public ushort BusLowVoltageLimitValue
        {
            get
            {
                return (ushort)this.MemeryMap[33];
            }
            set
            {
                this.UpDateData(33, (short)value);
            }
        }
        /// <summary>
        /// 辅助电源过压告警定值
        /// </summary>
        public ushort AuxiliaryPowerOverVoltageLimitValue
        {
            get
            {
                return (ushort)this.MemeryMap[34];
            }
            set
            {
                // Setting this does not change AuxPowerStatus, which compares AuxVoltage against a
                // fixed 10.0.
                this.UpDateData(34, (short)value);
            }
        }
        /// <summary>
        /// 辅助电源欠压告警定值
        /// </summary>
        public ushort AuxiliaryPowerLowVoltageLimitValue
        {
            get
            {
                return (ushort)this.MemeryMap[35];
            }
            set
            {
                this.UpDateData(35, (short)value);
            }
        }
        /// <summary>
        /// 电池过压定值
        /// </summary>
        public ushort BatteryOverVoltageLimitValue
        {
            get
            {
                return (ushort)this.MemeryMap[36];
            }
            set
            {
                this.UpDateData(36, (short)value);
            }
        }
        /// <summary>
        /// 电池欠压定值
        /// </summary>
        public ushort BatteryLowVoltageLimitValue
        {
            get
            {
                return (ushort)this.MemeryMap[37];
            }
            set
            {
                this.UpDateData(37, (short)value);
            }
        }
        /// <summary>
        /// 电池过流定值
        /// </summary>
        public ushort BatteryOverCurrentLimitValue
        {
            get
            {
                return (ushort)this.MemeryMap[38];
            }
            set
            {
                // Register 38 is not the one ChargeringCurrent reads, which is 4, and this value
                // is neither masked nor scaled.
                this.UpDateData(38, (short)value);
            }
        }
        /// <summary>
        /// 母线绝缘电阻告警定值
        /// </summary>
        public ushort BusIsolationLimitValue
        {
            get
            {
                // Register 39 is a raw word; it is not compared here with BusResistancePositive or
                // BusResistanceNegative.
                return (ushort)this.MemeryMap[39];
            }
            set
            {
                this.UpDateData(39, (short)value);
            }
        }
        /// <summary>
        /// 传感器量程
        /// </summary>
        public short SensorRange
        {
            get
            {
                // The register is returned signed, so 0xFFFF returns -1 and 0x8000 returns -32768.
                return this.MemeryMap[40];
            } 
            set
            {
                // SensorRange is short on both sides, so the cast changes nothing and any short
                // value is sent as is.
                this.UpDateData(40, (short)value);
            }
        }
        /// <summary>
        /// 输出控制字
        /// </summary>
        public ushort OutputControlWord
        {
            get
            {
                // Returns WriteMemeryMap[41], which this class changes only through
                // OutputControlWord and the OutBit setters.
                return this.WriteMemeryMap[41];
            }
            set
            {
                // The cache is written before the slave write so that later OutBit setters start
                // from this word: setting 0x0005 and then OutBit1 = true sends 0x0007.
                this.WriteMemeryMap[41] = value;
                // The ushort-to-short cast keeps the bits, so 0x8000 is sent as -32768.
                this.UpDateData(41, (short)value);
            }
        }
        public Boolean OutBit0
        {
            get
            {
                Boolean r = false;
                // Reads WriteMemeryMap, so it reports the bit as last stored by this class, which
                // starts false.
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0001);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            // Read-modify-write on the stored word: OR with the mask sets the bit and AND with its
            // complement clears it, leaving the other bits as stored. Because each setter stores
            // NewValue before sending, calls accumulate: OutBit0 = true and then OutBit3 = true
            // sends 0x0001 and then 0x0009.
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    // OR sets bit 0 whether or not it was already set, so repeating true sends the
                    // same word again.
                    NewValue = (ushort)(0x01 | OldValue);
                }
                else
                {
                    // 0xFFFE is every bit but bit 0, so clearing from 0x0009 gives 0x0008.
                    NewValue = (ushort)((0xfffe) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        /// <summary>
        /// OutBit1 to OutBit11 repeat OutBit0 with the mask 1 shifted left by the bit number and
        /// its 16-bit complement, such as 0x0002 and 0xFFFD; bits 12 to 15 have no OutBit property
        /// and can be changed through OutputControlWord.
        /// </summary>
        public Boolean OutBit1
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0002);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x02 | OldValue);
                }
                else
                {
                    // 0xFFFD clears bit 1 only: 0x0007 becomes 0x0005.
                    NewValue = (ushort)((0xfffd) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit2
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0004);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue; 
                if (value)
                {
                    NewValue = (ushort)(0x04 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xfffb) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit3
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0008);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    // With 0x0005 stored, setting OutBit3 true gives 0x000D.
                    NewValue = (ushort)(0x08 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xfff7) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit4
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0010);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x10 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xffef) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit5
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0020);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x20 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xffdf) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41,(short ) NewValue);
            }
        }
        public Boolean OutBit6
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0040);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x40 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xffbf) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit7
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0080);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    // Setting bit 7 on 0x0000 gives 0x0080; the whole word is still resent, not
                    // just this bit.
                    NewValue = (ushort)(0x80 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xff7f) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit8
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0100);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x100 | OldValue);
                }
                else
                {
                    // From bit 8 on, the complement's high byte changes: 0xFEFF clears bit 8, so
                    // 0x01FF becomes 0x00FF.
                    NewValue = (ushort)((0xfeff) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit9
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0200);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x200 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xfdff) & OldValue);
                }
                // Each setter writes register 41 as a whole word, so changing one bit resends
                // every other bit as last stored.
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit10
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0400);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x400 | OldValue);
                }
                else
                {
                    NewValue = (ushort)((0xfbff) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
        public Boolean OutBit11
        {
            get
            {
                Boolean r = false;
                ushort bit = (ushort)(this.WriteMemeryMap[41] & 0X0800);
                if (bit != 0)
                {
                    r = true;
                }
                return r;
            }
            set
            {
                ushort OldValue = this.WriteMemeryMap[41];
                ushort NewValue = OldValue;
                if (value)
                {
                    NewValue = (ushort)(0x800 | OldValue);
                }
                else
                {
                    // 0xF7FF clears bit 11, so 0x0FFF becomes 0x07FF; the cast to short when
                    // sending keeps the bits unchanged.
                    NewValue = (ushort)((0xf7ff) & OldValue);
                }
                this.WriteMemeryMap[41] = NewValue;
                this.UpDateData(41, (short)NewValue);
            }
        }
    }
}
