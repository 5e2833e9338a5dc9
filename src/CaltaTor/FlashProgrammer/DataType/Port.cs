using System;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Holds the level of one pin; a new port starts low unless another level is given.
    /// </summary>
    public class Port
    {
        /// <summary>
        /// IO設定
        /// </summary>
        public PortLevel Pin { get; set; }

        /// <summary>
        /// IO設定
        /// </summary>
        /// <param name="level">IO設定</param>
        public Port(PortLevel level = PortLevel.Low)
        {
            Pin = level;
        }

        /// <summary>
        /// 指定の端子がLOW出力かを取得
        /// </summary>
        public bool IsLow => Pin == PortLevel.Low;

        /// <summary>
        /// 指定の端子がHIGH出力かを取得
        /// </summary>
        public bool IsHigh => Pin == PortLevel.High;

        /// <summary>
        /// 指定の端子がHiZ出力かを取得
        /// </summary>
        public bool IsHiZ => Pin == PortLevel.HiZ;
    }
}
