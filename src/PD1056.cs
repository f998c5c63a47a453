/*
 * Models a slave at ID 5 whose readings span pairs of 16-bit registers, high word first, held in
 * the MemeryMap cache. The getters join each pair into one 32-bit value; current, power and energy
 * are then multiplied by adjustIndex and truncated, while voltage is returned unscaled. WriteTest
 * hands a single-register write straight to UpDateData.
 */
namespace VMeterTools
{
    public class PD1056:ModbusDevice
    {
        /// <summary>
        /// Multiplier for current, power and energy; the float product is cast to int, which
        /// truncates toward zero, so a raw 1001 becomes 940.94 and then 940.
        /// </summary>
        private const float adjustIndex = 0.94f;
        public PD1056()
        {
            this.Name = "PD1056";
            this.SetMemeryMap();
        }
        protected void SetMemeryMap()
        {
            this.SlaveID = 5;
            this.Enable = true;
            this.MemeryMap.Add(0x1000, 0);  //瞬时电压 电压高字
            this.MemeryMap.Add(0x1001, 0);  //瞬时电压 电压低字
            this.MemeryMap.Add(0x1008, 0);  //瞬时  电流 电流高字
            this.MemeryMap.Add(0x1009, 0);  //瞬时  电流 电流低字
            this.MemeryMap.Add(0x100d, 0);  //瞬时  有功 有功高字
            this.MemeryMap.Add(0x100e, 0);  //瞬时  有功  有功低字
            this.MemeryMap.Add(0x2000, 0);  //电度计数  正向有功电能高字
            this.MemeryMap.Add(0x2001, 0);  //电度计数  正向有功电能低字
            this.MemeryMap.Add(0x2100, 0);  //电度计数  电量开关锁定标志
            this.MemeryMap.Add(0x2101, 0);  //电度计数  电量开关报警标志
        }

        /// <summary>
        /// 瞬时电压
        /// </summary>
        public int RealTimeVoltage
        {
            get
            {
                // The ushort casts keep a low word at or above 0x8000 from being sign-extended:
                // high 0x0001 and low 0x86A0 give 65536 + 34464 = 100000.
                return ((ushort)(this.MemeryMap[0x1000]) << 16) + (ushort)this.MemeryMap[0x1001];
            }
        }
        /// <summary>
        /// 瞬时电流
        /// </summary>
        public int RealTimeCurrent
        {
            get
            {
                return ((int)((((ushort)(this.MemeryMap[0x1008]) << 16) + (ushort)this.MemeryMap[0x1009])*adjustIndex));
            }
        }
        /// <summary>
        /// 瞬时有功功率
        /// </summary>
        public int RealTimeKW
        {
            get
            {
                return (int)(((this.MemeryMap[0x100d] << 16) + (ushort)this.MemeryMap[0x100e])*adjustIndex);
            }
           
        }
        /// <summary>
        /// 正向有功电能
        /// </summary>
        public int PositiveElectrcity
        {
            get
            {
                return (int)((((ushort)(this.MemeryMap[0x2000]) << 16) + (ushort)this.MemeryMap[0x2001])*adjustIndex);
            }
           
        }

        public void WriteTest(ushort addr, short value)
        {
            this.UpDateData(addr, value);
        }
    }
}
