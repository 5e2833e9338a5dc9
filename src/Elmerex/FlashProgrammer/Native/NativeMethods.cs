/*
 * Declares the platform-invoke entry points into the native library RFP, together with the packed
 * structs and callback delegates they exchange. RFP_Open returns an IntPtr handle that the device
 * calls take first and RFP_Close takes at the end. RFPHex_Create returns a separate image handle,
 * which the write, verify, read, range and option calls take as hex and RFPHex_Delete takes back.
 * Most calls return a uint result. Both classes are internal, so only this assembly calls the
 * library directly.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Elmerex.FlashProgrammer.Native
{
    static class NativeMethods
    {
        /// <summary>
        /// Because no extension is given, the runtime loader resolves the platform's own file name
        /// for RFP, such as RFP.dll on Windows.
        /// </summary>
        const string DllPath = "RFP";

        [DllImport(DllPath)]
        public static extern uint RFP_GetVersion();

        [DllImport(DllPath)]
        public static extern uint RFP_GetBuildType();

        [DllImport(DllPath)]
        public static extern uint RFP_GetLastError();

        /// <summary>
        /// The StringBuilder is marshaled as an ANSI buffer sized by its Capacity, so create it
        /// with a capacity of at least bufSize. Imports with no CharSet also use ANSI, since that
        /// is the default.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_GetLastErrorString(
            uint langType,
            StringBuilder buf,
            uint bufSize);

        /// <summary>
        /// commInfo needs at least maxList entries; [Out] copies the filled structs back into the
        /// caller's array after the call.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_GetCommList(
            uint commType,
            uint maxList,
            [Out] NativeType.RFP_CommListInfo[] commInfo);

        /// <summary>
        /// The iProc and qProc delegates are turned into native function pointers. If the library
        /// keeps them after this call, the caller must hold references to both delegates for as
        /// long as the library may call them, or the garbage collector can reclaim them.
        /// DeviceType, CommType, InterfaceType and OpenFlags values fit the uint parameters by
        /// cast.
        /// </summary>
        [DllImport(DllPath)]
        public static extern IntPtr RFP_Open(
            uint devType,
            uint commType,
            string name,
            uint ifType,
            uint flag,
            NativeType.RFP_IProc iProc,
            NativeType.RFP_QProc qProc);

        [DllImport(DllPath)]
        public static extern uint RFP_Close(
            IntPtr flash,
            uint closeType);

        [DllImport(DllPath)]
        public static extern uint RFP_GetCommStatus(
            IntPtr flash,
            ref NativeType.RFP_CommStatus status);

        [DllImport(DllPath)]
        public static extern uint RFP_SetPowerSupply(
            IntPtr flash,
            ushort voltage);

        [DllImport(DllPath)]
        public static extern uint RFP_SetIO(
            IntPtr flash,
            uint outBit,
            uint enableBit);

        [DllImport(DllPath)]
        public static extern uint RFP_SetReset(
            IntPtr flash,
            byte resetLevel);

        [DllImport(DllPath)]
        public static extern uint RFP_LoadParameter(
            IntPtr flash,
            string filename);

        /// <summary>
        /// ModeEntryType and ConnectFlags values fit modeEntry and flag by cast.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_Connect(
            IntPtr flash,
            uint modeEntry,
            uint initBaud,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_SetConnectInfo(
            IntPtr flash,
            uint setupType,
            uint size,
            byte[] data);

        /// <summary>
        /// clkInfo is passed by ref, so the struct goes in and its fields, including the fixed
        /// arrays, are copied back after the call.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_GetClockInfo(
            IntPtr flash,
            ref NativeType.RFP_ClockInfo clkInfo);

        [DllImport(DllPath)]
        public static extern uint RFP_SetupClock(
            IntPtr flash,
            byte clkSet,
            uint oscClock,
            uint cpuClock,
            uint perifClock);

        /// <summary>
        /// No parameter carries the length of baudrate, so the caller must size the array for every
        /// entry the library writes.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_GetBaudrateInfo(
            IntPtr flash,
            ref NativeType.RFP_BaudrateInfo baudInfo,
            [Out] uint[] baudrate);

        [DllImport(DllPath)]
        public static extern uint RFP_SetupBaudrate(
            IntPtr flash,
            uint baudrate);

        /// <summary>
        /// No buffer size is passed, so the StringBuilder's capacity must cover the longest string
        /// the library writes for the requested type.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_GetDeviceString(
            IntPtr flash,
            uint type,
            StringBuilder name);

        [DllImport(DllPath)]
        public static extern uint RFP_GetDeviceInfo(
            IntPtr flash,
            uint type,
            out uint data);

        /// <summary>
        /// Unlike its neighbours this call returns a byte, and it takes no array length, so
        /// areaInfo must already have room for every area written.
        /// </summary>
        [DllImport(DllPath)]
        public static extern byte RFP_GetMemoryInfo(
            IntPtr flash,
            [Out] NativeType.RFP_MemoryAreaInfo[] areaInfo);

        [DllImport(DllPath)]
        public static extern uint RFP_CheckAreaOver(
            IntPtr flash,
            IntPtr hex);

        [DllImport(DllPath)]
        public static extern uint RFP_HasAreaData(
            IntPtr flash,
            IntPtr hex,
            uint area);

        [DllImport(DllPath)]
        public static extern uint RFP_HexChecksum(
            IntPtr flash,
            IntPtr hex,
            uint sumType,
            uint area,
            uint flag,
            out uint hexSum);

        [DllImport(DllPath)]
        public static extern uint RFP_BlankCheck(
            IntPtr flash,
            uint area,
            uint flag,
            out uint isBlank);

        [DllImport(DllPath)]
        public static extern uint RFP_Erase(
            IntPtr flash,
            uint area,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_Write(
            IntPtr flash,
            IntPtr hex,
            uint area,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_Verify(
            IntPtr flash,
            IntPtr hex,
            uint area,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_Read(
            IntPtr flash,
            IntPtr hex,
            uint area,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_Checksum(
            IntPtr flash,
            uint sumType,
            uint area,
            uint flag,
            out uint deviceSum);

        /// <summary>
        /// startAddr and endAddr bound a single range here; the Array variants below take addrNum
        /// pairs instead.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_RangeBlankCheck(
            IntPtr flash,
            uint startAddr,
            uint endAddr,
            uint flag,
            out uint isBlank);

        /// <summary>
        /// startAddr[i] and endAddr[i] form the i-th range, so with addrNum 2 both arrays need at
        /// least two entries and indices 0 and 1 are read from each.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_RangeEraseArray(
            IntPtr flash,
            uint addrNum,
            uint[] startAddr,
            uint[] endAddr,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_RangeWriteArray(
            IntPtr flash,
            IntPtr hex,
            uint addrNum,
            uint[] startAddr,
            uint[] endAddr,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_RangeVerifyArray(
            IntPtr flash,
            IntPtr hex,
            uint addrNum,
            uint[] startAddr,
            uint[] endAddr,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_RangeChecksum(
            IntPtr flash,
            uint sumType,
            uint startAddr,
            uint endAddr,
            uint flag,
            out uint device_sum);

        [DllImport(DllPath)]
        public static extern uint RFP_RangeReadArray(
            IntPtr flash,
            IntPtr hex,
            uint addrNum,
            uint[] startAddr,
            uint[] endAddr,
            uint flag);

        /// <summary>
        /// This call takes two image handles, iHex and oHex, with the same addrNum pairing of range
        /// arrays.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_RangeCopyHex(
            IntPtr flash,
            IntPtr iHex,
            IntPtr oHex,
            uint addrNum,
            uint[] startAddr,
            uint[] endAddr,
            uint flag);

        /// <summary>
        /// OptionDataType values fit optType and WriteDeviceOptionFlags values fit flag by cast.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_WriteDeviceOption(
            IntPtr flash,
            IntPtr hex,
            uint optType,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_VerifyDeviceOption(
            IntPtr flash,
            IntPtr hex,
            uint optType,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_ReadDeviceOption(
            IntPtr flash,
            IntPtr hex,
            uint optType,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFP_BootCommand(
            IntPtr flash,
            uint type,
            uint flag);

        [DllImport(DllPath)]
        public static extern IntPtr RFPHex_Create();

        [DllImport(DllPath)]
        public static extern void RFPHex_Delete(
            IntPtr hex);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_SetPassword(IntPtr hex, string password, uint flag);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadFile(IntPtr hex, string filename, uint flag);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadBinary(IntPtr hex, uint offset, string filename, uint flag);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadKey(IntPtr hex, uint optType, string filename, uint flag);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_LoadUserKey(IntPtr hex, uint address, string filename, uint flag);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_SaveFile(IntPtr hex, string filename, uint fileType, uint flag);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_SaveBinary(IntPtr hex, string filename, uint address, uint size, uint flag);

        [DllImport(DllPath)]
        public static extern uint RFPHex_GetChecksum(
            IntPtr hex,
            uint sumType,
            uint startAddr,
            uint endAddr,
            uint flag,
            out uint hexSum);

        /// <summary>
        /// The marshaler passes the array's storage but not its length, so size must not exceed
        /// data.Length.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFPHex_SetData(
            IntPtr hex,
            uint address,
            uint size,
            byte[] data,
            uint flag);

        /// <summary>
        /// [Out] copies the filled bytes back into the caller's array, which needs at least size
        /// bytes.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFPHex_GetData(
            IntPtr hex,
            uint address,
            uint size,
            [Out] byte[] data,
            uint flag);

        [DllImport(DllPath)]
        public static extern uint RFPHex_SetOption(
            IntPtr hex,
            uint optType,
            uint size,
            byte[] data);

        [DllImport(DllPath)]
        public static extern uint RFPHex_GetOption(
            IntPtr hex,
            uint optType,
            uint size,
            [Out] byte[] data);

        /// <summary>
        /// This call returns a uint for the same hex and optType pair that RFPHex_GetOption takes.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFPHex_GetOptionSize(
            IntPtr hex,
            uint optType);

        /// <summary>
        /// This call works on a file name rather than a handle, and the uint it writes to fileType
        /// converts to FileType by cast.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_CheckFileType(string filename, out uint fileType);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_GetFileInfo(string filename, out uint fileSize, out uint fileCrc);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_Encrypt(string filename, string outputName, string password, uint flag);

        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFPHex_Decrypt(string filename, string outputName, string password, uint flag);

        /// <summary>
        /// As with RFP_GetLastErrorString, the buffer's capacity should be at least bufferSize.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Ansi)]
        public static extern uint RFP_ReadProfileString(
            string filename,
            string sectionName,
            string keyName,
            StringBuilder buffer,
            uint bufferSize);

        /// <summary>
        /// dProc follows the same delegate lifetime rule as the RFP_Open callbacks.
        /// </summary>
        [DllImport(DllPath)]
        public static extern uint RFP_SetDrvConfig(
            IntPtr flash,
            uint mode,
            NativeType.RFP_DProc dProc);
    }

    static class NativeType
    {
        /// <summary>
        /// Pack = 1 removes padding, giving two ANSI ByValTStr fields of 64 and 80 bytes, then
        /// enable (1) and flag (4), 149 bytes in all. Each ByValTStr keeps room for its terminator,
        /// so name holds at most 63 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_CommListInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string desc_name;

            public byte enable;
            public uint flag;
        };

        /// <summary>
        /// Packed to 78 bytes: a 64-byte name, two uint versions, a ushort vcc and a final uint.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_CommStatus
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string name;

            public uint version_old;
            public uint version;
            public ushort vcc;
            public uint reserved;
        };

        /// <summary>
        /// Packed to 12 bytes: a ushort, two bytes and two uints.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_TargetStatus
        {
            public ushort uvcc;
            public byte ucon;
            public byte urst;
            public uint port_bit;
            public uint reserved;
        };


        /// <summary>
        /// Packed to 164 bytes: 1, six uints (24), 1, the 8-byte supportclk, 1, 32 ushorts (64), 1,
        /// then 32 more ushorts (64). The ByValArray lengths are fixed at 8 and 32 entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_ClockInfo
        {
            public byte setup_required;

            /// 0: not set
            public uint osc_min;

            /// 0: not set
            public uint osc_max;

            /// 0: not set
            public uint cpu_min;

            /// 0: not set
            public uint cpu_max;

            /// 0: not set
            public uint pclk_min;

            /// 0: not set
            public uint pclk_max;

            public byte supportclkNum;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] supportclk;//[8]

            public byte cpuratioNum;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public ushort[] cpuratio;//[32];

            public byte pclkratioNum;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public ushort[] pclkratio; //[32];
        }

        /// <summary>
        /// Packed to 26 bytes. Because setup_required and baudType are lone bytes between uints,
        /// the later fields sit at the offsets the library expects only with Pack = 1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_BaudrateInfo
        {
            /// 1: need to set up baud rate after clock set
            public byte setup_required;

            /// CPU clock[KHz]
            public uint cpu_clock;

            /// Peri clock[KHz]
            public uint peri_clock;

            public byte baudType;

            public uint baud_min;

            public uint baud_max;

            public uint baudNum;

            public uint baud_default;
        }

        /// <summary>
        /// Each entry is six uints, 24 bytes; area fits AreaType and attribute fits
        /// MemoryAttributeTypes by cast.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RFP_MemoryAreaInfo
        {
            public uint area;

            public uint address;

            public uint size;

            public uint write_unitsize;

            public uint erase_unitsize;

            public uint attribute;
        }

        /// <summary>
        /// Five uints, 20 bytes per entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InfoAreaData
        {
            public uint areaType;
            public uint target;
            public uint addrType;
            public uint startAddr;
            public uint endAddr;
        }

        /// <summary>
        /// No UnmanagedFunctionPointer attribute is applied, so the callback delegates use the
        /// platform default calling convention, and each uint they return goes back to the library.
        /// </summary>
        public delegate uint RFP_IProc(
            IntPtr flash,
            uint type,
            uint pid,
            uint param1,
            IntPtr param2);

        /// <summary>
        /// output is an out parameter, so the callback must assign it before returning; data
        /// arrives as a raw IntPtr and has to be read through Marshal methods.
        /// </summary>
        public delegate uint RFP_QProc(
            IntPtr flash,
            uint type,
            uint idType,
            uint size,
            IntPtr data,
            out uint output);

        /// <summary>
        /// Unlike the other two callbacks, this one returns nothing to the library.
        /// </summary>
        public delegate void RFP_DProc(
            IntPtr flash,
            uint type,
            uint size,
            IntPtr data);
    }
}
