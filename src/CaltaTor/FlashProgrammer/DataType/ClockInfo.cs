using static CaltaTor.FlashProgrammer.Native.NativeType;
using System;
using System.Linq;

namespace CaltaTor.FlashProgrammer.DataType
{
    public class ClockInfo
    {
        /// <summary>
        /// Whether the clock generation circuit initialization is required.
        /// true: Required, false: Not required
        /// </summary>
        public bool IsSetupRequired { get; }
        /// <summary>
        /// Range of input clock frequency (MHz)
        /// </summary>
        public MinMax InputClock { get; }
        /// <summary>
        /// CPU clock frequency range (MHz)
        /// </summary>
        public MinMax CpuClock { get; }
        /// <summary>
        /// Peripheral clock frequency range (MHz)
        /// </summary>
        public MinMax PeripheralClock { get; }
        /// <summary>
        /// Whether the input clock changes.
        /// </summary>
        public bool HasRangeInputClock => !(InputClock.Min == InputClock.Max);

        internal ClockInfo(RFP_ClockInfo nativeData)
        {
            // Any non-zero byte counts as true.
            IsSetupRequired = RfpConvert.ByteToBool(nativeData.setup_required);

            // Each pair is read as min then max, in that order.
            InputClock = new MinMax((int)nativeData.osc_min, (int)nativeData.osc_max);
            CpuClock = new MinMax((int)nativeData.cpu_min, (int)nativeData.cpu_max);
            PeripheralClock = new MinMax((int)nativeData.pclk_min, (int)nativeData.pclk_max);

        }
    }
}
