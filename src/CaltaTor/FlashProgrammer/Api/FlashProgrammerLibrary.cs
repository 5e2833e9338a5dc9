/*
 * Wraps each native flash-programmer entry point in NativeMethods one to one. On the way in it
 * casts managed enums and int sizes to uint; on the way out it turns uint status results into
 * ApiErrorCode through RfpConvert.UIntToErrorCodes. Two kinds of handle pass through: device
 * sessions from RFP_Open, ended by RFP_Close, and hex buffers from RFPHex_Create, freed by
 * RFPHex_Delete. A few calls take both kinds. Some calls return raw counts, sizes or handles
 * instead of an error code, and no state is kept between calls.
 */
using CaltaTor.FlashProgrammer.Native;
using System;
using System.Text;
using NT = CaltaTor.FlashProgrammer.Native.NativeType;
using NM = CaltaTor.FlashProgrammer.Native.NativeMethods;

namespace CaltaTor.FlashProgrammer.Api
{
    /// <summary>
    /// Every method is virtual, so a subclass can replace any single native call while the others
    /// still reach NativeMethods. HexBuffer and RfpFile call methods with these names through an
    /// Api member.
    /// </summary>
    internal class FlashProgrammerLibrary
    {
        public virtual uint RFP_GetVersion(
            )
        {
            // Returned as the raw uint with no error conversion, as is the build type below.
            return NM.RFP_GetVersion();
        }

        public virtual uint RFP_GetBuildType(
            )
        {
            return NM.RFP_GetBuildType();
        }

        public virtual ApiErrorCode RFP_GetLastError(
            )
        {
            // The native last-error value is converted the same way as the per-call status codes.
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetLastError());
        }

        public virtual ApiErrorCode RFP_GetLastErrorString(
            LangType lang,
            StringBuilder str,
            int size
            )
        {
            // size is cast to uint and passed together with str, which native code writes into;
            // keep size no larger than str's capacity so the two agree.
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetLastErrorString((uint)lang, str, (uint)size));
        }

        public virtual int RFP_GetCommList(
            CommType commType,
            int numOfMaxInfo,
            NT.RFP_CommListInfo[] info
            )
        {
            // The native uint result is not treated as an error code here: it is cast straight to
            // int, so a value above int.MaxValue would read as negative.
            return (int)NM.RFP_GetCommList((uint)commType, (uint)numOfMaxInfo, info);
        }

        public virtual IntPtr RFP_Open(
            DeviceType device,
            CommType comm,
            string commId,
            InterfaceType interfaceType,
            uint flags,
            NT.RFP_IProc iproc,
            NT.RFP_QProc qproc
            )
        {
            // Each enum is cast to its number, e.g. CommType.Usb becomes 3 and DeviceType.RX
            // becomes 1. The handle comes back unchecked and is later passed to RFP_Close. If
            // native code keeps iproc or qproc after this call, the caller must keep those
            // delegates referenced so they are not collected.
            return NM.RFP_Open((uint)device, (uint)comm, commId, (uint)interfaceType, flags, iproc, qproc);
        }

        public virtual ApiErrorCode RFP_Close(
            IntPtr handle,
            uint type
            )
        {
            // type is forwarded as a raw uint; CloseType has values such as ResetHiz = 2, but this
            // signature does not enforce them.
            return RfpConvert.UIntToErrorCodes(NM.RFP_Close(handle, type));
        }

        public virtual ApiErrorCode RFP_GetCommStatus(
            IntPtr handle,
            ref NT.RFP_CommStatus info
            )
        {
            // info is passed by ref, so the native call works on the caller's struct in place.
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetCommStatus(handle, ref info));
        }

        public virtual ApiErrorCode RFP_SetPowerSupply(
            IntPtr handle,
            ushort value
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_SetPowerSupply(handle, value));
        }

        public virtual ApiErrorCode RFP_SetIO(
            IntPtr handle,
            uint value,
            uint mask
            )
        {
            // value and mask go to native code as given, with no shifting or validation here.
            return RfpConvert.UIntToErrorCodes(NM.RFP_SetIO(handle, value, mask));
        }

        public virtual ApiErrorCode RFP_Connect(
            IntPtr handle,
            uint modeEntry,
            uint initialBaudrate,
            uint flags,
            IntPtr rfpHex
            )
        {
            // Calls the native RFP_ConnectEx entry point, so the rfpHex handle travels with the
            // connect request. flags is a raw uint; ConnectFlags values can be OR-ed into it, e.g.
            // EndianLittle | ForceConnect = 0x12.
            return RfpConvert.UIntToErrorCodes(NM.RFP_ConnectEx(handle, modeEntry, initialBaudrate, flags, rfpHex));
        }

        public virtual ApiErrorCode RFP_SetConnectInfo(
            IntPtr handle,
            uint type,
            int size,
            byte[] info
            )
        {
            // size is cast from int to uint; the array itself is not measured, so the native call
            // trusts the stated size.
            return RfpConvert.UIntToErrorCodes(NM.RFP_SetConnectInfo(handle, type, (uint)size, info));
        }

        public virtual ApiErrorCode RFP_GetClockInfo(
            IntPtr handle,
            ref NT.RFP_ClockInfo info
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetClockInfo(handle, ref info));
        }

        public virtual ApiErrorCode RFP_SetupClock(
            IntPtr handle,
            byte option,
            uint clock,
            uint pllRate,
            uint systemRate
            )
        {
            return RfpConvert.UIntToErrorCodes(
                NM.RFP_SetupClock(handle, option, clock, pllRate, systemRate)
                );
        }

        /// <summary>
        /// baudrates is an array the native side fills in place alongside info.
        /// </summary>
        public virtual ApiErrorCode RFP_GetBaudrateInfo(
            IntPtr handle,
            ref NT.RFP_BaudrateInfo info,
            uint[] baudrates
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetBaudrateInfo(handle, ref info, baudrates));
        }

        public virtual ApiErrorCode RFP_SetupBaudrate(
            IntPtr handle,
            uint baudrate
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_SetupBaudrate(handle, baudrate));
        }

        public virtual ApiErrorCode RFP_GetDeviceString(
            IntPtr handle,
            uint type,
            StringBuilder str
            )
        {
            // No length argument travels with str, so its allocated capacity is the only bound on
            // what native code receives.
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetDeviceString(handle, type, str));
        }

        public virtual ApiErrorCode RFP_GetDeviceInfo(
            IntPtr handle,
            uint type,
            out uint data
            )
        {
            // data is assigned through the out parameter by the native call; DeviceInfoType holds
            // type numbers such as AreaCount = 1.
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetDeviceInfo(handle, type, out data));
        }

        public virtual int RFP_GetMemoryInfo(
            IntPtr handle,
            NT.RFP_MemoryAreaInfo[] info
            )
        {
            // Returns the native int unchanged, without ApiErrorCode conversion, unlike the
            // surrounding calls.
            return NM.RFP_GetMemoryInfo(handle, info);
        }

        public virtual ApiErrorCode RFP_CheckAreaOver(
            IntPtr handleDev,
            IntPtr handleHex
            )
        {
            // handleDev and handleHex are forwarded in that order; swapping them hands each
            // parameter the other kind of handle.
            return RfpConvert.UIntToErrorCodes(NM.RFP_CheckAreaOver(handleDev, handleHex));
        }

        public virtual ApiErrorCode RFP_BlankCheck(
            IntPtr handle,
            AreaType type,
            uint flags,
            out uint lastaddr
            )
        {
            // The area is cast to its number, e.g. AreaType.Code1 becomes 1 and AreaType.Chip
            // becomes 0xFFFFFFFF; lastaddr is set by the native call.
            return RfpConvert.UIntToErrorCodes(NM.RFP_BlankCheck(handle, (uint)type, flags, out lastaddr));
        }

        /// <summary>
        /// rangeNum is the number of entries the native side reads from startList and endList;
        /// the lists and sumType are passed through with no validation.
        /// </summary>
        public virtual ApiErrorCode RFP_AutoProcedure(
            IntPtr handle,
            AutoProcedureActions actions,
            IntPtr rfpHex,
            int rangeNum,
            uint[] startList,
            uint[] endList,
            SumTypes sumType,
            uint flags
            )
        {
            // actions is a flags value, so combined steps pass as one uint: EraseAll | Write |
            // Verify is 0x2 | 0x10 | 0x20 = 0x32.
            return RfpConvert.UIntToErrorCodes(NM.RFP_AutoProcedure(
                handle,
                (uint)actions,
                rfpHex,
                (uint)rangeNum,
                startList,
                endList,
                (uint)sumType,
                flags
                ));
        }

        public virtual ApiErrorCode RFP_Erase(
            IntPtr handle,
            AreaType region,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_Erase(handle, (uint)region, flags));
        }

        public virtual ApiErrorCode RFP_Read(
            IntPtr handle,
            IntPtr rfpHex,
            AreaType region,
            uint flags
            )
        {
            // The device handle comes first and the hex buffer second, the reverse of the
            // rfpHex-first RFPHex_* calls.
            return RfpConvert.UIntToErrorCodes(NM.RFP_Read(handle, rfpHex, (uint)region, flags));
        }

        public virtual ApiErrorCode RFP_RangeBlankCheck(
            IntPtr handle,
            uint startAddr,
            uint endAddr,
            uint flags,
            out uint lastaddr
            )
        {
             // startAddr and endAddr are forwarded as given, with no check of their order.
             return RfpConvert.UIntToErrorCodes(NM.RFP_RangeBlankCheck(handle, startAddr, endAddr, flags, out lastaddr));
        }

        /// <summary>
        /// rangeNum counts the entries described by startList and endList; a negative value wraps
        /// when cast to uint.
        /// </summary>
        public virtual ApiErrorCode RFP_RangeWriteArray(
            IntPtr handle,
            IntPtr rfpHex,
            int rangeNum,
            uint[] startList,
            uint[] endList,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(
                NM.RFP_RangeWriteArray(handle, rfpHex, (uint)rangeNum, startList, endList, flags)
                );
        }

        public virtual ApiErrorCode RFP_RangeReadArray(
            IntPtr handle,
            IntPtr rfpHex,
            int rangeNum,
            uint[] startList,
            uint[] endList,
            uint flags
            )
        {
            // Same argument shape as RFP_RangeWriteArray, with rangeNum cast to uint the same way.
            return RfpConvert.UIntToErrorCodes(
                NM.RFP_RangeReadArray(handle, rfpHex, (uint)rangeNum, startList, endList, flags)
                );
        }

        public virtual ApiErrorCode RFP_RangeCopyHex(
            IntPtr handleDev,
            IntPtr handleSrc,
            IntPtr handleDst,
            int rangeNum,
            uint[] startList,
            uint[] endList,
            uint flags
            )
        {
            // Three handles pass in fixed order: device, source buffer, destination buffer; the
            // range lists follow as in the other range calls.
            return RfpConvert.UIntToErrorCodes(NM.RFP_RangeCopyHex(
                handleDev,
                handleSrc,
                handleDst,
                (uint)rangeNum,
                startList,
                endList,
                flags
                ));
        }

        public virtual ApiErrorCode RFP_WriteDeviceOption(
            IntPtr handle,
            IntPtr rfpHex,
            OptionDataType type,
            uint flags
            )
        {
            // OptionDataType is cast to uint; the write, verify and read option calls share this
            // four-argument shape.
            return RfpConvert.UIntToErrorCodes(NM.RFP_WriteDeviceOption(handle, rfpHex, (uint)type, flags));
        }

        public virtual ApiErrorCode RFP_VerifyDeviceOption(
            IntPtr handle,
            IntPtr rfpHex,
            OptionDataType type,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_VerifyDeviceOption(handle, rfpHex, (uint)type, flags));
        }

        public virtual ApiErrorCode RFP_ReadDeviceOption(
            IntPtr handle,
            IntPtr rfpHex,
            OptionDataType type,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_ReadDeviceOption(handle, rfpHex, (uint)type, flags));
        }

        public virtual ApiErrorCode RFP_BootCommand(
            IntPtr handle,
            BootCommandType command,
            uint flags
            )
        {
            // BootCommandType holds only SwasRecover = 0x1B, so this cast sends 0x1B to native
            // code.
            return RfpConvert.UIntToErrorCodes(NM.RFP_BootCommand(handle, (uint)command, flags));
        }

        public virtual ApiErrorCode RFP_SetupExternalLoader(
            IntPtr handle,
            string filepath,
            string scriptPath
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFP_SetupExternalLoader(handle, filepath, scriptPath));
        }

        public virtual ApiErrorCode RFP_GetExternalLoaderInfo(
            IntPtr handle,
            string filepath,
            ref NT.RFP_ExternalLoaderInfo outputInfo
            )
        {
            // outputInfo is passed by ref so the native call can update the caller's struct for
            // the loader at filepath.
            return RfpConvert.UIntToErrorCodes(NM.RFP_GetExternalLoaderInfo(handle, filepath, ref outputInfo));
        }

        public virtual uint RFP_GetExternalLoaderList(
            IntPtr handle,
            uint numOfMaxInfo,
            NT.RFP_ExternalLoaderInfo[] outputInfo
            )
        {
            // Returns the native uint directly rather than an error code; numOfMaxInfo is passed
            // alongside the outputInfo array.
            return NM.RFP_GetExternalLoaderList(handle, numOfMaxInfo, outputInfo);
        }

        public virtual IntPtr RFPHex_Create(
            )
        {
            // The raw handle is returned unchecked; HexBuffer treats IntPtr.Zero as a failed
            // creation.
            return NM.RFPHex_Create();
        }

        public virtual void RFPHex_Delete(
            IntPtr rfpHex
            )
        {
            // The native delete returns nothing, so there is no status to convert.
            NM.RFPHex_Delete(rfpHex);
        }

        public virtual ApiErrorCode RFPHex_SetPassword(
            IntPtr rfpHex,
            string password,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_SetPassword(rfpHex, password, flags));
        }

        public virtual ApiErrorCode RFPHex_SetSecureLoaderPassword(
            IntPtr rfpHex,
            int size,
            byte[] psw1,
            byte[] psw2
            )
        {
            // size stays int here, while the other wrappers cast sizes to uint before the native
            // call.
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_SetSecureLoaderPassword(rfpHex, size, psw1, psw2));
        }

        public virtual ApiErrorCode RFPHex_LoadFileOffset(
            IntPtr rfpHex,
            string filepath,
            uint offset,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_LoadFileOffset(rfpHex, filepath, offset, flags));
        }

        public virtual ApiErrorCode RFPHex_LoadBinary(
            IntPtr rfpHex,
            uint address,
            string filepath,
            uint flags
            )
        {
            // Argument order is rfpHex, address, filepath, whereas RFPHex_SaveBinary takes
            // filepath before address; each caller must match its own order.
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_LoadBinary(rfpHex, address, filepath, flags));

        }

        public virtual ApiErrorCode RFPHex_LoadKey(
            IntPtr rfpHex,
            OptionDataType type,
            string filepath,
            uint flags
            )
        {
            // The key type is an OptionDataType cast to uint, while RFPHex_LoadUserKey takes its
            // type as a raw uint.
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_LoadKey(rfpHex, (uint)type, filepath, flags));
        }

        public virtual ApiErrorCode RFPHex_LoadUserKey(
            IntPtr rfpHex,
            uint type,
            string filepath,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_LoadUserKey(rfpHex, type, filepath, flags));
        }

        public virtual ApiErrorCode RFPHex_SaveFile(
            IntPtr rfpHex,
            string filepath,
            uint type,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_SaveFile(rfpHex, filepath, type, flags));
        }

        public virtual ApiErrorCode RFPHex_SaveBinary(
            IntPtr rfpHex,
            string filepath,
            uint address,
            int size,
            uint flags
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_SaveBinary(rfpHex, filepath, address, (uint)size, flags));
        }

        public virtual ApiErrorCode RFPHex_SetData(
            IntPtr rfpHex,
            uint address,
            int size,
            byte[] data,
            uint flags
            )
        {
            // size is cast from int to uint and describes how many bytes of data native code
            // reads; HexBuffer.Write passes data.Length.
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_SetData(rfpHex, address, (uint)size, data, flags));
        }

        public virtual ApiErrorCode RFPHex_GetData(
            IntPtr rfpHex,
            uint address,
            int size,
            byte[] data,
            uint flags
            )
        {
            // data is the destination native code writes into, so it must hold at least size
            // bytes; HexBuffer.Read allocates exactly size.
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_GetData(rfpHex, address, (uint)size, data, flags));
        }

        public virtual ApiErrorCode RFPHex_SetOption(
            IntPtr rfpHex,
            OptionDataType type,
            int size,
            byte[] data
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_SetOption(rfpHex, (uint)type, (uint)size, data));
        }

        public virtual ApiErrorCode RFPHex_GetOption(
            IntPtr rfpHex,
            OptionDataType type,
            int size,
            byte[] data
            )
        {
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_GetOption(rfpHex, (uint)type, (uint)size, data));
        }

        public virtual int RFPHex_GetOptionSize(
            IntPtr rfpHex,
            OptionDataType type
            )
        {
            // The native uint is cast to int and returned as a size, not an error code; HexBuffer
            // reads 0 as an absent option.
            return (int)NM.RFPHex_GetOptionSize(rfpHex, (uint)type);
        }

        public virtual ApiErrorCode RFPHex_CheckFileType(
            string filepath,
            out uint type
            )
        {
            // Needs only a path, with no device or hex buffer handle, which is what lets RfpFile
            // call it statically.
            var errorCode = NM.RFPHex_CheckFileType(filepath, out type);
            return RfpConvert.UIntToErrorCodes(errorCode);
        }

        public virtual ApiErrorCode RFPHex_GetFileInfo(
            string filepath,
            out uint size,
            out uint crc
            )
        {
            // Also path-only; size and crc come back through out parameters.
            return RfpConvert.UIntToErrorCodes(NM.RFPHex_GetFileInfo(filepath, out size, out crc));
        }

        public virtual ApiErrorCode RFP_SetDrvConfig(
            IntPtr handle,
            uint type,
            NT.RFP_DProc proc
            )
        {
            // If native code stores proc for later calls, the caller must keep the delegate
            // referenced for as long as it may be invoked.
            return RfpConvert.UIntToErrorCodes(NM.RFP_SetDrvConfig(handle, type, proc));
        }

    }
}
