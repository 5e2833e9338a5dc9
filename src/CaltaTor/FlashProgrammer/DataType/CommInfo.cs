using static CaltaTor.FlashProgrammer.Native.NativeType;
using System;

namespace CaltaTor.FlashProgrammer.DataType
{
    public sealed class CommInfo
    {
        /// <summary>
        /// Name of the supported communication method.
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Explanation of communication method
        /// </summary>
        public string Description { get; }
        /// <summary>
        /// Availability of communication method
        /// </summary>
        public bool Enable { get; }


        internal CommInfo(RFP_CommListInfo nativeData)
        {
            // Strings are taken from the native structure as they are.
            Name = nativeData.name;
            Description = nativeData.desc_name;
            // Any non-zero byte counts as true.
            Enable = RfpConvert.ByteToBool(nativeData.enable);
        }
    }
}
