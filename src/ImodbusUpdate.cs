namespace VMeterTools
{
    /// <summary>
    /// DataUpDate writes a register on the slave. UpDateData updates the value held in MemeryMap,
    /// according to its own summary.
    /// </summary>
    public  interface ImodbusUpdate
    {
        /// <summary>
        /// 写从机寄存器
        /// </summary>
        /// <param name="addr">地址号</param>
        /// <param name="value">值</param>
        void DataUpDate(ushort addr, short value);
        /// <summary>
        /// 更新MemeryMap记录的值
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="value"></param>
         void UpDateData (ushort addr, short value);
    }
}
