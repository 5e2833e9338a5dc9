/*
 * Wraps one native external-loader record in a read-only object. Each native text that is null
 * becomes an empty string, and the native sector size and count arrays become one list of (size,
 * count) pairs.
 */
using static CaltaTor.FlashProgrammer.Native.NativeType;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Describes an external loader: the external memory it programs and its sectors.
    /// </summary>
    public class ExternalLoaderInfo
    {
        public string Name { get; }
        public string LoaderFileName { get; }
        public string DeviceName { get; }
        public uint StartAddress { get; }
        public string ExternalMemoryName { get; }
        public uint ExternalMemorySize { get; }
        public uint WriteUnit { get; }

        /// <summary>
        /// Sector groups as (size, count) pairs.
        /// </summary>
        public IReadOnlyList<(uint, uint)> Sector { get; }

        internal ExternalLoaderInfo(RFP_ExternalLoaderInfo nativeData)
        {
            Name = nativeData.name ?? "";
            LoaderFileName = nativeData.loader_file_name ?? "";
            DeviceName = nativeData.device_name ?? "";
            StartAddress = nativeData.start_address;
            ExternalMemoryName = nativeData.external_memory_name ?? "";
            ExternalMemorySize = nativeData.external_memory_size;
            WriteUnit = nativeData.write_unit;
            // Only the first sector_num entries of the two native arrays are used, and entries at
            // the same index are paired. For example, sector_num 2 with sizes {0x1000, 0x10000}
            // and counts {16, 1} gives [(0x1000, 16), (0x10000, 1)].
            Sector = Enumerable.Range(0, nativeData.sector_num)
                .Select(i => (nativeData.sector_size[i], nativeData.sector_count[i]))
                .ToList();
        }
    }
}
