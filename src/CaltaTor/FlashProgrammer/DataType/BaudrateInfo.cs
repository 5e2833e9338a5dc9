using static CaltaTor.FlashProgrammer.Native.NativeType;
using System;

namespace CaltaTor.FlashProgrammer.DataType
{
    public class BaudrateInfo
    {
        /// <summary>
        /// Whether perform serial baud rate calculation.
        /// true: Perform, false: Not perform
        /// </summary>
        public bool IsSetupRequired { get; }
        /// <summary>
        /// CPU clock frequency (MHz)
        /// </summary>
        public int CpuClock { get; }
        /// <summary>
        /// Peripheral clock frequency. (MHz)
        /// </summary>
        public int PerifClock { get; }
        /// <summary>
        /// Whether the baud rate is fixed(true) or variable(false).
        /// </summary>
        public bool IsFixedBaudrate { get; }
        /// <summary>
        /// Baud rate setting range (takes only the lower 4 bytes).
        /// </summary>
        public MinMax BaudrateRange { get; }
        /// <summary>
        /// Value of default baud rate (first value)
        /// </summary>
        public int DefaultBaudrate { get; }

        internal BaudrateInfo(RFP_BaudrateInfo nativeData)
        {
            // Any non-zero byte counts as true.
            IsSetupRequired = RfpConvert.ByteToBool(nativeData.setup_required);
            CpuClock = (int)nativeData.cpu_clock;
            PerifClock = (int)nativeData.peri_clock;
            //0: Fixed,   1: Rate range
            IsFixedBaudrate = (nativeData.baudType == 0);
            // Native values are cast to int, so values above int.MaxValue turn negative.
            BaudrateRange = new MinMax((int)nativeData.baud_min, (int)nativeData.baud_max);
            DefaultBaudrate = (int)nativeData.baud_default;

        }
    }
}
