using static CaltaTor.FlashProgrammer.Native.NativeType;
using System;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Version values are raw uints. UIntToVersionString turns them into text.
    /// </summary>
    public class CommStatus
    {
        /// <summary>
        /// Name of the communication library
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Old version of RFP library
        /// </summary>
        public uint OldVersion { get; }
        /// <summary>
        /// Version of RFP library
        /// </summary>
        public uint Version { get; }
        internal CommStatus(RFP_CommStatus nativeData)
        {
            Name = nativeData.name;
            OldVersion = nativeData.version_old;
            Version = nativeData.version;
        }
    }
}
