namespace VMeterTools
{
    /// <summary>
    /// DataUpDate updates the value held in MemeryMap. UpDateData writes a register on the slave.
    /// </summary>
    public  interface ImodbusUpdate
    {
        /// <summary>
        /// 更新MemeryMap记录的值
        /// </summary>
        /// <param name="addr">地址号</param>
        /// <param name="value">值</param>
        void DataUpDate(ushort addr, short value);
        /// <summary>
        /// 写从机寄存器
        /// </summary>
        /// <param name="addr"></param>
        /// <param name="value"></param>
         void UpDateData (ushort addr, short value);
    }
}
