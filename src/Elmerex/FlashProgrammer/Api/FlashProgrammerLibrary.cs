/*
 * Wraps the native flash programmer entry points in NativeMethods, one instance method per entry
 * point, grouped into device, hex-image, profile-file and driver-debug regions. Each method casts
 * managed argument types to the native ones (enums and int sizes become uint) and, for most calls,
 * turns the raw uint status into an ApiErrorCode through RfpConvert.UIntToErrorCodes. Handles come
 * back as plain IntPtr values that the caller keeps and passes in again as flash or hex. The class
 * holds no state of its own, and every method is virtual, so a derived class can replace any
 * single call without touching the others.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Elmerex.FlashProgrammer.Native;

namespace Elmerex.FlashProgrammer.Api
{
    /// <summary>
    /// Has no fields and no constructor logic, so an instance needs no setup before its methods are
    /// called.
    /// </summary>
    internal class FlashProgrammerLibrary
    {
        #region Base

        /// <summary>
        /// Returns the native value as is, with no RfpConvert step, so the result is a plain number
        /// rather than an ApiErrorCode.
        /// </summary>
        public virtual uint RFP_GetVersion()
        {
            return NativeMethods.RFP_GetVersion();
        }

        public virtual uint RFP_GetBuildType()
        {
            return NativeMethods.RFP_GetBuildType();
        }

        /// <summary>
        /// The last-error value goes through the same conversion as call statuses, so it can be
        /// compared with ApiErrorCode members such as Success (0).
        /// </summary>
        public virtual ApiErrorCode RFP_GetLastError()
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_GetLastError());
        }

        /// <summary>
        /// bufSize is cast to uint and is not compared with buf.Capacity, so the caller passes a
        /// size no larger than the builder's capacity; in the default unchecked context a negative
        /// size such as -1 becomes 4294967295.
        /// </summary>
        public virtual ApiErrorCode RFP_GetLastErrorString(LangType langType, StringBuilder buf, int bufSize)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_GetLastErrorString((uint) langType, buf, (uint) bufSize));
        }

        /// <summary>
        /// Returns a count, not a status: the native uint is cast to int, so a value above
        /// int.MaxValue would come out negative. The caller keeps maxList within commInfo's length,
        /// since nothing here compares them.
        /// </summary>
        public virtual int RFP_GetCommList(CommType commType, int maxList, NativeType.RFP_CommListInfo[] commInfo)
        {
            return (int) NativeMethods.RFP_GetCommList((uint) commType, (uint) maxList, commInfo);
        }

        /// <summary>
        /// The returned handle gets no status conversion and no copy is kept, so the caller holds
        /// it for every later call and for RFP_Close. If the native side keeps iProc or qProc after
        /// this call returns, the caller must keep those delegates referenced so the garbage
        /// collector does not reclaim them.
        /// </summary>
        public virtual IntPtr RFP_Open(DeviceType devType, CommType commType, string name, InterfaceType ifType, uint flag, NativeType.RFP_IProc iProc, NativeType.RFP_QProc qProc)
        {
            return NativeMethods.RFP_Open((uint) devType, (uint) commType, name, (uint) ifType, flag, iProc, qProc);
        }

        public virtual ApiErrorCode RFP_Close(IntPtr flash, uint closeType)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_Close(flash, closeType));
        }

        /// <summary>
        /// status is passed by reference, so the caller's struct is filled in place rather than
        /// returned.
        /// </summary>
        public virtual ApiErrorCode RFP_GetCommStatus(IntPtr flash, ref NativeType.RFP_CommStatus status)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_GetCommStatus(flash, ref status));
        }

        public virtual ApiErrorCode RFP_SetPowerSupply(IntPtr flash, ushort voltage)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_SetPowerSupply(flash, voltage));
        }

        public virtual ApiErrorCode RFP_SetIO(IntPtr flash, uint outBit, uint enableBit)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_SetIO(flash, outBit, enableBit));
        }

        public virtual ApiErrorCode RFP_SetReset(IntPtr flash, byte resetLevel)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_SetReset(flash, resetLevel));
        }

        public virtual ApiErrorCode RFP_LoadParameter(IntPtr flash, string filename)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_LoadParameter(flash, filename));
        }

        public virtual ApiErrorCode RFP_Connect(IntPtr flash, uint modeEntry, uint initBaud, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_Connect(flash, modeEntry, initBaud, flag));
        }

        /// <summary>
        /// size travels apart from data and is cast to uint unchecked, so the caller keeps it
        /// within data.Length.
        /// </summary>
        public virtual ApiErrorCode RFP_SetConnectInfo(IntPtr flash, uint setupType, int size, byte[] data)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_SetConnectInfo(flash, setupType, (uint) size, data));
        }

        public virtual ApiErrorCode RFP_GetClockInfo(IntPtr flash, ref NativeType.RFP_ClockInfo clkInfo)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_GetClockInfo(flash, ref clkInfo));
        }

        public virtual ApiErrorCode RFP_SetupClock(IntPtr flash, byte clkSet, uint oscClock, uint cpuClock, uint perifClock)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_SetupClock(flash, clkSet, oscClock, cpuClock, perifClock));
        }

        /// <summary>
        /// baudInfo is filled in place through ref, while the baudrate array goes out with no
        /// element count alongside it.
        /// </summary>
        public virtual ApiErrorCode RFP_GetBaudrateInfo(IntPtr flash, ref NativeType.RFP_BaudrateInfo baudInfo, uint[] baudrate)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_GetBaudrateInfo(flash, ref baudInfo, baudrate));
        }

        public virtual ApiErrorCode RFP_SetupBaudrate(IntPtr flash, uint baudrate)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_SetupBaudrate(flash, baudrate));
        }

        /// <summary>
        /// Unlike RFP_GetLastErrorString, no buffer size accompanies name.
        /// </summary>
        public virtual ApiErrorCode RFP_GetDeviceString(IntPtr flash, uint type, StringBuilder name)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_GetDeviceString(flash, type, name));
        }

        /// <summary>
        /// data is an out parameter, so the caller gets a value even when the returned code is not
        /// Success and should check the code first.
        /// </summary>
        public virtual ApiErrorCode RFP_GetDeviceInfo(IntPtr flash, uint type, out uint data)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_GetDeviceInfo(flash, type, out data));
        }

        /// <summary>
        /// Returns the native int unchanged rather than an ApiErrorCode, so callers must not
        /// compare it with ApiErrorCode members.
        /// </summary>
        public virtual int RFP_GetMemoryInfo(IntPtr flash, NativeType.RFP_MemoryAreaInfo[] areaInfo)
        {
            return NativeMethods.RFP_GetMemoryInfo(flash, areaInfo);
        }

        public virtual ApiErrorCode RFP_CheckAreaOver(IntPtr flash, IntPtr hex)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_CheckAreaOver(flash, hex));
        }

        public virtual ApiErrorCode RFP_HasAreaData(IntPtr flash, IntPtr hex, AreaType area)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_HasAreaData(flash, hex, (uint) area));
        }

        public virtual ApiErrorCode RFP_HexChecksum(IntPtr flash, IntPtr hex, SumTypes sumType, AreaType area, uint flag, out uint hexSum)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_HexChecksum(flash, hex, (uint) sumType, (uint) area, flag, out hexSum));
        }

        public virtual ApiErrorCode RFP_BlankCheck(IntPtr flash, AreaType area, uint flag, out uint isBlank)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_BlankCheck(flash, (uint) area, flag, out isBlank));
        }

        public virtual ApiErrorCode RFP_Erase(IntPtr flash, AreaType area, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_Erase(flash, (uint) area, flag));
        }

        /// <summary>
        /// flag is sent as a raw uint, so bits combine before the call: ApiAllFlags.Verify
        /// (0x00010000) with NoErase (0x00000020) gives 0x00010020, passed unchanged. area is sent
        /// as its numeric value, so renumbering AreaType members changes what the native call
        /// receives.
        /// </summary>
        public virtual ApiErrorCode RFP_Write(IntPtr flash, IntPtr hex, AreaType area, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_Write(flash, hex, (uint) area, flag));
        }

        public virtual ApiErrorCode RFP_Verify(IntPtr flash, IntPtr hex, AreaType area, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_Verify(flash, hex, (uint) area, flag));
        }

        public virtual ApiErrorCode RFP_Read(IntPtr flash, IntPtr hex, AreaType area, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_Read(flash, hex, (uint) area, flag));
        }

        public virtual ApiErrorCode RFP_Checksum(IntPtr flash, SumTypes sumType, AreaType area, uint flag, out uint deviceSum)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_Checksum(flash, (uint) sumType, (uint) area, flag, out deviceSum));
        }

        public virtual ApiErrorCode RFP_RangeBlankCheck(IntPtr flash, uint startAddr, uint endAddr, uint flag, out uint isBlank)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_RangeBlankCheck(flash, startAddr, endAddr, flag, out isBlank));
        }

        /// <summary>
        /// addrNum is cast to uint and sent beside the two address arrays; nothing here checks it
        /// against their lengths, so the caller keeps addrNum no larger than either array.
        /// </summary>
        public virtual ApiErrorCode RFP_RangeEraseArray(IntPtr flash, int addrNum, uint[] startAddr, uint[] endAddr, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_RangeEraseArray(flash, (uint) addrNum, startAddr, endAddr, flag));
        }

        public virtual ApiErrorCode RFP_RangeWriteArray(IntPtr flash, IntPtr hex, int addrNum, uint[] startAddr, uint[] endAddr, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_RangeWriteArray(flash, hex, (uint) addrNum, startAddr, endAddr, flag));
        }

        public virtual ApiErrorCode RFP_RangeVerifyArray(IntPtr flash, IntPtr hex, int addrNum, uint[] startAddr, uint[] endAddr, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_RangeVerifyArray(flash, hex, (uint) addrNum, startAddr, endAddr, flag));
        }

        public virtual ApiErrorCode RFP_RangeChecksum(IntPtr flash, SumTypes sumType, uint startAddr, uint endAddr, uint flag, out uint deviceSum)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_RangeChecksum(flash, (uint) sumType, startAddr, endAddr, flag, out deviceSum));
        }

        public virtual ApiErrorCode RFP_RangeReadArray(IntPtr flash, IntPtr hex, int addrNum, uint[] startAddr, uint[] endAddr, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_RangeReadArray(flash, hex, (uint) addrNum, startAddr, endAddr, flag));
        }

        /// <summary>
        /// Takes an input and an output hex handle plus the same count-and-two-arrays address form
        /// as the other range methods.
        /// </summary>
        public virtual ApiErrorCode RFP_RangeCopyHex(IntPtr flash, IntPtr iHex, IntPtr oHex, int addrNum, uint[] startAddr, uint[] endAddr, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_RangeCopyHex(flash, iHex, oHex, (uint) addrNum, startAddr, endAddr, flag));
        }

        public virtual ApiErrorCode RFP_WriteDeviceOption(IntPtr flash, IntPtr hex, OptionDataType optType, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_WriteDeviceOption(flash, hex, (uint) optType, flag));
        }

        public virtual ApiErrorCode RFP_VerifyDeviceOption(IntPtr flash, IntPtr hex, OptionDataType optType, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_VerifyDeviceOption(flash, hex, (uint) optType, flag));
        }

        public virtual ApiErrorCode RFP_ReadDeviceOption(IntPtr flash, IntPtr hex, OptionDataType optType, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_ReadDeviceOption(flash, hex, (uint) optType, flag));
        }

        public virtual ApiErrorCode RFP_BootCommand(IntPtr flash, BootCommandType type, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_BootCommand(flash, (uint) type, flag));
        }

        #endregion

        #region Hex

        /// <summary>
        /// Returns the native pointer unchanged; the wrapper keeps no reference, so the caller owns
        /// it and passes it as hex to the other methods.
        /// </summary>
        public virtual IntPtr RFPHex_Create()
        {
            return NativeMethods.RFPHex_Create();
        }

        /// <summary>
        /// Returns nothing, so this call gives the caller no status to check.
        /// </summary>
        public virtual void RFPHex_Delete(IntPtr hex)
        {
            NativeMethods.RFPHex_Delete(hex);
        }

        public virtual ApiErrorCode RFPHex_SetPassword(IntPtr hex, string password, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_SetPassword(hex, password, flag));
        }

        public virtual ApiErrorCode RFPHex_LoadFile(IntPtr hex, string filename, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_LoadFile(hex, filename, flag));
        }

        public virtual ApiErrorCode RFPHex_LoadBinary(IntPtr hex, uint offset, string filename, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_LoadBinary(hex, offset, filename, flag));
        }

        public virtual ApiErrorCode RFPHex_LoadKey(IntPtr hex, OptionDataType optType, string filename, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_LoadKey(hex, (uint) optType, filename, flag));
        }

        public virtual ApiErrorCode RFPHex_LoadUserKey(IntPtr hex, uint address, string filename, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_LoadUserKey(hex, address, filename, flag));
        }

        public virtual ApiErrorCode RFPHex_SaveFile(IntPtr hex, string filename, uint fileType, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_SaveFile(hex, filename, fileType, flag));
        }

        public virtual ApiErrorCode RFPHex_SaveBinary(IntPtr hex, string filename, uint address, int size, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_SaveBinary(hex, filename, address, (uint) size, flag));
        }

        public virtual ApiErrorCode RFPHex_GetChecksum(IntPtr hex, SumTypes sumType, uint startAddr, uint endAddr, uint flag, out uint hexSum)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_GetChecksum(hex, (uint) sumType, startAddr, endAddr, flag, out hexSum));
        }

        /// <summary>
        /// size is cast to uint and sent apart from data, so the caller keeps it within
        /// data.Length.
        /// </summary>
        public virtual ApiErrorCode RFPHex_SetData(IntPtr hex, uint address, int size, byte[] data, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_SetData(hex, address, (uint) size, data, flag));
        }

        /// <summary>
        /// byte arrays are blittable and are pinned for the call, so bytes the native side writes
        /// into data are visible to the caller afterwards.
        /// </summary>
        public virtual ApiErrorCode RFPHex_GetData(IntPtr hex, uint address, int size, byte[] data, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_GetData(hex, address, (uint) size, data, flag));
        }

        public virtual ApiErrorCode RFPHex_SetOption(IntPtr hex, OptionDataType optType, int size, byte[] data)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_SetOption(hex, (uint) optType, (uint) size, data));
        }

        public virtual ApiErrorCode RFPHex_GetOption(IntPtr hex, OptionDataType optType, int size, byte[] data)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_GetOption(hex, (uint) optType, (uint) size, data));
        }

        /// <summary>
        /// The native uint size is cast to int, so a value above int.MaxValue would come out
        /// negative.
        /// </summary>
        public virtual int RFPHex_GetOptionSize(IntPtr hex, OptionDataType optType)
        {
            return (int) NativeMethods.RFPHex_GetOptionSize(hex, (uint) optType);
        }

        /// <summary>
        /// Takes only a file name and no flash or hex handle, so it needs neither RFP_Open nor
        /// RFPHex_Create first.
        /// </summary>
        public virtual ApiErrorCode RFPHex_CheckFileType(string filename, out uint fileType)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_CheckFileType(filename, out fileType));
        }

        public virtual ApiErrorCode RFPHex_GetFileInfo(string filename, out uint fileSize, out uint fileCrc)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_GetFileInfo(filename, out fileSize, out fileCrc));
        }

        public virtual ApiErrorCode RFPHex_Encrypt(string filename, string outputName, string password, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_Encrypt(filename, outputName, password, flag));
        }

        public virtual ApiErrorCode RFPHex_Decrypt(string filename, string outputName, string password, uint flag)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFPHex_Decrypt(filename, outputName, password, flag));
        }

        #endregion

        #region File

        /// <summary>
        /// bufferSize is already a uint and goes through unchanged; the caller passes a value
        /// within buffer's capacity.
        /// </summary>
        public virtual ApiErrorCode RFP_ReadProfileString(string filename, string sectionName, string keyName, StringBuilder buffer, uint bufferSize)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_ReadProfileString(filename, sectionName, keyName, buffer, bufferSize));
        }

        #endregion

        #region Debugging using TK850a

        /// <summary>
        /// As with RFP_Open, if the native side keeps dProc after returning, the caller must keep
        /// the delegate referenced for as long as it may be called.
        /// </summary>
        public virtual ApiErrorCode RFP_SetDrvConfig(IntPtr flash, uint mode, NativeType.RFP_DProc dProc)
        {
            return RfpConvert.UIntToErrorCodes(NativeMethods.RFP_SetDrvConfig(flash, mode, dProc));
        }

        #endregion
    }
}
