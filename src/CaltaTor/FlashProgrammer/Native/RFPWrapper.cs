/*
 * Declares the managed side of the native library loaded as "RFP". NativeType holds its packed
 * structures and callback delegates, and NativeMethods holds its entry points; both classes are
 * internal to the assembly. A session starts with RFP_Open, which returns an opaque proc_id
 * pointer. Most other RFP_ calls take that pointer first, and the two callbacks registered at open
 * receive it back. RFPHex_ functions work on a separate opaque hex handle from RFPHex_Create,
 * which several RFP_ calls also take. Structures use Pack = 1 so their bytes line up with the
 * native layout with no padding.
 */
using CaltaTor.FlashProgrammer.Native;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CaltaTor.FlashProgrammer.Native
{
    /// <summary>
    /// The structures are copied field by field to and from native memory in declaration order.
    /// Reordering fields, changing a field's type or changing a SizeConst shifts every later
    /// offset, and the native side would then read the wrong bytes.
    /// </summary>
    static class NativeType
    {
        /// <summary>
        /// Information area data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InfoAreaData
        {
            /// <summary>
            /// Five uints with no padding: areaType at offset 0, target at 4, addrType at 8,
            /// startAddr at 12, endAddr at 16, for 20 bytes in all. Every field is blittable, so
            /// the struct has the same layout in managed and native memory.
            /// </summary>
            public uint areaType;
            public uint target;
            public uint addrType;
            public uint startAddr;
            public uint endAddr;
        }

        /// <summary>
        /// With Pack = 1, cpu_clock starts at offset 1, directly after the one-byte setup_required;
        /// default packing would push it to offset 4. Tracing the rest: peri_clock at 5, baudType
        /// at 9, baud_min at 10, baud_max at 14, baudNum at 18 and baud_default at 22, for 26 bytes
        /// in total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_BaudrateInfo
        {
            public byte setup_required;
            public uint cpu_clock;
            public uint peri_clock;
            public byte baudType;
            public uint baud_min;
            public uint baud_max;
            public uint baudNum;
            public uint baud_default;
        };

        /// <summary>
        /// Query callback handed to RFP_Open. The out parameter reaches native code as a pointer to
        /// a uint that the callback fills before returning, and data is raw memory that is not
        /// marshaled. The function pointer made from the delegate does not keep it alive, so the
        /// caller must hold a reference for as long as the session can call back.
        /// </summary>
        public delegate uint RFP_QProc(IntPtr proc_id, uint type, uint id_type, uint size, IntPtr data, out uint output);

        /// <summary>
        /// Total size is 164 bytes: setup_required at 0, six uints from 1 to 24, supportclkNum at
        /// 25, supportclk 26 to 33, cpuratioNum at 34, cpuratio 35 to 98, pclkratioNum at 99 and
        /// pclkratio 100 to 163. Passing it by ref to RFP_GetClockInfo copies it in and then back
        /// out.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_ClockInfo
        {
            public byte setup_required;
            public uint osc_min;
            public uint osc_max;
            public uint cpu_min;
            public uint cpu_max;
            public uint pclk_min;
            public uint pclk_max;
            /// <summary>
            /// The count byte and the fixed array are independent fields. The array below is always
            /// marshaled at its full 8 bytes, whatever count this field holds.
            /// </summary>
            public byte supportclkNum;
            /// <summary>
            /// ByValArray embeds the elements inline in the struct rather than as a pointer. On the
            /// way back from native code, the marshaler builds a fresh array of exactly SizeConst
            /// elements.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] supportclk;
            public byte cpuratioNum;
            /// <summary>
            /// 32 ushorts take 64 bytes inline, starting at offset 35 because of the one-byte count
            /// before them; the element type fixes the width at 2 bytes each.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public ushort[] cpuratio;
            public byte pclkratioNum;
            /// <summary>
            /// Occupies offsets 100 to 163, ending the struct. Adding a field after it changes the
            /// size the native side expects.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public ushort[] pclkratio;
        };

        /// <summary>
        /// 149 bytes per entry: name 0 to 63, desc_name 64 to 143, enable at 144 and flag 145 to
        /// 148. RFP_GetCommList fills an array of these, so entries sit 149 bytes apart in native
        /// memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_CommListInfo
        {
            /// <summary>
            /// ByValTStr with the struct's default ANSI character set makes a fixed 64-byte buffer.
            /// That fits at most 63 characters plus the terminator; longer managed strings are
            /// truncated on the way in, and on return the text is read up to the first null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;
            /// <summary>
            /// An 80-byte inline buffer, so at most 79 characters survive marshaling.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string desc_name;
            /// <summary>
            /// Pack = 1 leaves enable at offset 144 and the following uint flag unaligned at 145.
            /// </summary>
            public byte enable;
            public uint flag;
        }

        /// <summary>
        /// 78 bytes: name 0 to 63, version_old at 64, version at 68, vcc at 72 and reserved at 74.
        /// Because it holds a string, the struct is not blittable and is converted on every call
        /// rather than pinned.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_CommStatus
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;
            public uint version_old;
            public uint version;
            /// <summary>
            /// A two-byte field; changing it to uint would move reserved from offset 74 to 76.
            /// </summary>
            public ushort vcc;
            public uint reserved;
        };

        /// <summary>
        /// 717 bytes in total: name 0 to 63, loader_file_name 64 to 319, device_name 320 to 383,
        /// start_address at 384, external_memory_name 388 to 451, external_memory_size at 452,
        /// write_unit at 456, sector_num at 460, sector_size 461 to 588 and sector_count 589 to
        /// 716.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_ExternalLoaderInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;
            /// <summary>
            /// A 256-byte ANSI buffer, which holds a path of up to 255 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string loader_file_name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string device_name;
            public uint start_address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string external_memory_name;
            public uint external_memory_size;
            public uint write_unit;
            /// <summary>
            /// A single-byte count followed directly by two inline arrays of 32 uints (128 bytes
            /// each). As with the clock structure, the arrays are always marshaled at full length
            /// regardless of this count.
            /// </summary>
            public byte sector_num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public uint[] sector_size;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public uint[] sector_count;
        }

        /// <summary>
        /// Information callback handed to RFP_Open, with the same lifetime rule as the query
        /// callback. Its data argument is an unmarshaled pointer, so reading what it points to
        /// needs Marshal copy calls made inside the callback.
        /// </summary>
        public delegate uint RFP_IProc(IntPtr proc_id, uint type, uint process, uint parameter, IntPtr data);

        /// <summary>
        /// 96 bytes: eight uints fill offsets 0 to 31 and name occupies 32 to 95. RFP_GetMemoryInfo
        /// fills an array of these, so elements are 96 bytes apart.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_MemoryAreaInfo
        {
            public uint area;
            public uint address;
            public uint size;
            public uint write_unitsize;
            public uint erase_unitsize;
            public uint sum_unitsize;
            public uint read_unitsize;
            public uint attribute;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;
        }

        /// <summary>
        /// Driver callback registered through RFP_SetDrvConfig. data arrives as a raw pointer, so
        /// the bytes must be copied out inside the callback and the pointer not kept.
        /// </summary>
        public delegate void RFP_DProc(IntPtr proc_id, uint type, uint size, IntPtr data);

    }

    /// <summary>
    /// Each import binds to the library "RFP" by its EntryPoint name, and the platform resolves the
    /// file name. String parameters without an explicit CharSet still marshal as ANSI, the
    /// DllImport default. A StringBuilder buffer's native size comes from its capacity, so it must
    /// be set before the call. [Out] is what copies results back into arrays of non-blittable
    /// structs; uint and byte arrays are pinned instead. Handles are raw IntPtr values that nothing
    /// releases automatically, and delegates passed in must stay referenced while registered.
    /// </summary>
    static class NativeMethods
    {
        /// <summary>
        /// RFP_GetVersion.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetVersion")]
        public static extern uint RFP_GetVersion();

        /// <summary>
        /// RFP_GetBuildType.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetBuildType")]
        public static extern uint RFP_GetBuildType();

        /// <summary>
        /// RFP_GetLastError.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetLastError")]
        public static extern uint RFP_GetLastError();

        /// <summary>
        /// RFP_GetLastErrorString.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetLastErrorString")]
        public static extern uint RFP_GetLastErrorString(uint language, System.Text.StringBuilder buffer, uint capacity);

        /// <summary>
        /// RFP_GetCommList.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetCommList")]
        public static extern uint RFP_GetCommList(uint comm_type, uint max_count, [Out] NativeType.RFP_CommListInfo[] info_list);

        /// <summary>
        /// RFP_Open.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_Open")]
        public static extern IntPtr RFP_Open(uint device_type, uint comm_type, string comm_name, uint interface_type, uint flag, NativeType.RFP_IProc information_proc, NativeType.RFP_QProc query_proc);

        /// <summary>
        /// RFP_Close.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_Close")]
        public static extern uint RFP_Close(IntPtr proc_id, uint flag);

        /// <summary>
        /// RFP_GetCommStatus.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetCommStatus")]
        public static extern uint RFP_GetCommStatus(IntPtr proc_id, ref NativeType.RFP_CommStatus status);

        /// <summary>
        /// RFP_SetPowerSupply.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetPowerSupply")]
        public static extern uint RFP_SetPowerSupply(IntPtr proc_id, ushort setting);

        /// <summary>
        /// RFP_SetIO.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetIO")]
        public static extern uint RFP_SetIO(IntPtr proc_id, uint value, uint mask);

        /// <summary>
        /// RFP_ConnectEx.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_ConnectEx")]
        public static extern uint RFP_ConnectEx(IntPtr proc_id, uint mode_entry, uint baud, uint flag, IntPtr connect_info);

        /// <summary>
        /// RFP_SetConnectInfo.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetConnectInfo")]
        public static extern uint RFP_SetConnectInfo(IntPtr proc_id, uint type, uint size, Byte[] input_data);

        /// <summary>
        /// RFP_GetClockInfo.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetClockInfo")]
        public static extern uint RFP_GetClockInfo(IntPtr proc_id, ref NativeType.RFP_ClockInfo clk_info);

        /// <summary>
        /// RFP_SetupClock.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetupClock")]
        public static extern uint RFP_SetupClock(IntPtr proc_id, byte init, uint xtal, uint main, uint peri);

        /// <summary>
        /// RFP_GetBaudrateInfo.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetBaudrateInfo")]
        public static extern uint RFP_GetBaudrateInfo(IntPtr proc_id, ref NativeType.RFP_BaudrateInfo baud_info, [Out] uint[] baudrates);

        /// <summary>
        /// RFP_SetupBaudrate.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetupBaudrate")]
        public static extern uint RFP_SetupBaudrate(IntPtr proc_id, uint baud);

        /// <summary>
        /// RFP_GetDeviceString.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetDeviceString")]
        public static extern uint RFP_GetDeviceString(IntPtr proc_id, uint type, System.Text.StringBuilder buffer);

        /// <summary>
        /// RFP_GetDeviceInfo.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetDeviceInfo")]
        public static extern uint RFP_GetDeviceInfo(IntPtr proc_id, uint type, out uint value);

        /// <summary>
        /// RFP_GetMemoryInfo.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetMemoryInfo")]
        public static extern byte RFP_GetMemoryInfo(IntPtr proc_id, [Out] NativeType.RFP_MemoryAreaInfo[] info_list);

        /// <summary>
        /// RFP_CheckAreaOver.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_CheckAreaOver")]
        public static extern uint RFP_CheckAreaOver(IntPtr proc_id, IntPtr hex_handle);

        /// <summary>
        /// RFP_BlankCheck.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_BlankCheck")]
        public static extern uint RFP_BlankCheck(IntPtr proc_id, uint area, uint flag, out uint resultValue);

        /// <summary>
        /// RFP_AutoProcedure.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_AutoProcedure")]
        public static extern uint RFP_AutoProcedure(IntPtr proc_id, uint actions, IntPtr handle, uint list_num, uint[] start_list, uint[] end_list, uint sum_type, uint flags);

        /// <summary>
        /// RFP_Erase.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_Erase")]
        public static extern uint RFP_Erase(IntPtr proc_id, uint area, uint flag);

        /// <summary>
        /// RFP_Read.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_Read")]
        public static extern uint RFP_Read(IntPtr proc_id, IntPtr handle, uint area, uint flag);

        /// <summary>
        /// RFP_RangeBlankCheck.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_RangeBlankCheck")]
        public static extern uint RFP_RangeBlankCheck(IntPtr proc_id, uint startAddr, uint endAddr, uint flag, out uint resultValue);

        /// <summary>
        /// RFP_RangeWriteArray.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_RangeWriteArray")]
        public static extern uint RFP_RangeWriteArray(IntPtr proc_id, IntPtr hex_handle, uint list_num, uint[] start_list, uint[] end_list, uint flag);

        /// <summary>
        /// RFP_RangeReadArray.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_RangeReadArray")]
        public static extern uint RFP_RangeReadArray(IntPtr proc_id, IntPtr hex_handle, uint list_num, uint[] start_list, uint[] end_list, uint flag);

        /// <summary>
        /// RFP_RangeCopyHex.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_RangeCopyHex")]
        public static extern uint RFP_RangeCopyHex(IntPtr proc_id, IntPtr src_handle, IntPtr dst_handle, uint list_num, uint[] start_list, uint[] end_list, uint flag);

        /// <summary>
        /// RFP_WriteDeviceOption.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_WriteDeviceOption")]
        public static extern uint RFP_WriteDeviceOption(IntPtr proc_id, IntPtr handle, uint type, uint flag);

        /// <summary>
        /// RFP_VerifyDeviceOption.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_VerifyDeviceOption")]
        public static extern uint RFP_VerifyDeviceOption(IntPtr proc_id, IntPtr handle, uint type, uint flag);

        /// <summary>
        /// RFP_ReadDeviceOption.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_ReadDeviceOption")]
        public static extern uint RFP_ReadDeviceOption(IntPtr proc_id, IntPtr handle, uint type, uint flag);

        /// <summary>
        /// RFP_BootCommand.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_BootCommand")]
        public static extern uint RFP_BootCommand(IntPtr proc_id, uint command, uint flag);

        /// <summary>
        /// RFP_SetupExternalLoader.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetupExternalLoader")]
        public static extern uint RFP_SetupExternalLoader(IntPtr proc_id, string loader_path, string board_name);

        /// <summary>
        /// RFP_GetExternalLoaderInfo.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetExternalLoaderInfo")]
        public static extern uint RFP_GetExternalLoaderInfo(IntPtr proc_id, string loader_path, ref NativeType.RFP_ExternalLoaderInfo info);

        /// <summary>
        /// RFP_GetExternalLoaderList.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_GetExternalLoaderList")]
        public static extern uint RFP_GetExternalLoaderList(IntPtr proc_id, uint max_count, [Out] NativeType.RFP_ExternalLoaderInfo[] info_list);

        /// <summary>
        /// RFPHex_Create.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_Create")]
        public static extern IntPtr RFPHex_Create();

        /// <summary>
        /// RFPHex_Delete.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_Delete")]
        public static extern void RFPHex_Delete(IntPtr hex_handle);

        /// <summary>
        /// RFPHex_SetPassword.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_SetPassword", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_SetPassword(IntPtr hex_handle, string password, uint flag);  // multi-byte

        /// <summary>
        /// RFPHex_SetSecureLoaderPassword.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_SetSecureLoaderPassword", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_SetSecureLoaderPassword(IntPtr hex_handle, int size, byte[] first_password, byte[] second_password);

        /// <summary>
        /// RFPHex_LoadFileOffset.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_LoadFileOffset", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadFileOffset(IntPtr hex_handle, string file_name, uint offset, uint flag);  // multi-byte

        /// <summary>
        /// RFPHex_LoadBinary.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_LoadBinary", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadBinary(IntPtr hex_handle, uint address, string file_name, uint flag);  // multi-byte

        /// <summary>
        /// RFPHex_LoadKey.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_LoadKey", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadKey(IntPtr hex_handle, uint type, string file_name, uint flag);  // multi-byte

        /// <summary>
        /// RFPHex_LoadUserKey.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_LoadUserKey", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadUserKey(IntPtr hex_handle, uint type, string file_name, uint flag);  // multi-byte

        /// <summary>
        /// RFPHex_SaveFile.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_SaveFile", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_SaveFile(IntPtr hex_handle, string file_name, uint file_type, uint flag);  // multi-byte

        /// <summary>
        /// RFPHex_SaveBinary.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_SaveBinary", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_SaveBinary(IntPtr hex_handle, string file_name, uint address, uint size, uint flag);  // multi-byte

        /// <summary>
        /// RFPHex_SetData.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_SetData")]
        public static extern uint RFPHex_SetData(IntPtr hex_handle, uint address, uint size, byte[] data, uint flag);

        /// <summary>
        /// RFPHex_GetData.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetData")]
        public static extern uint RFPHex_GetData(IntPtr hex_handle, uint address, uint size, [Out] byte[] data, uint flag);

        /// <summary>
        /// RFPHex_SetOption.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_SetOption")]
        public static extern uint RFPHex_SetOption(IntPtr hex_handle, uint type, uint data_size, byte[] data);

        /// <summary>
        /// RFPHex_GetOption.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetOption")]
        public static extern uint RFPHex_GetOption(IntPtr hex_handle, uint type, uint data_size, [Out] byte[] data);

        /// <summary>
        /// RFPHex_GetOptionSize.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetOptionSize")]
        public static extern uint RFPHex_GetOptionSize(IntPtr hex_handle, uint type);

        /// <summary>
        /// RFPHex_CheckFileType.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_CheckFileType", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_CheckFileType(string file_name, out uint file_type);

        /// <summary>
        /// RFPHex_GetFileInfo.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFPHex_GetFileInfo", CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_GetFileInfo(string file_name, out uint file_size, out uint file_crc);

        /// <summary>
        /// RFP_SetDrvConfig.
        /// </summary>
        [DllImport("RFP", EntryPoint = "RFP_SetDrvConfig")]
        public static extern uint RFP_SetDrvConfig(IntPtr proc_id, uint type, NativeType.RFP_DProc proc);
    }
}
