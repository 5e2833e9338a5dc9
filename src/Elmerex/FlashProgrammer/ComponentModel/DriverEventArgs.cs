/*
 * Wraps the raw values handed over by the native flash driver into typed event arguments.
 * FlashEventArgs keeps the process ID as an EventProcessType, plus the untyped param1 and param2.
 * Each subclass reads those two values its own way: as a flag, an error or warning code, a clamped
 * percentage with an optional address behind a pointer, or a marshalled InfoAreaData structure.
 * DriverSendRecvEventArgs and QueryIDEventArgs copy bytes out of native memory when they are
 * built, and QueryIDEventArgs can also copy a replacement ID back through WriteToIntPtr.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Elmerex.FlashProgrammer.Common;
using CaltaTor.FlashProgrammer.DataType;
using Elmerex.FlashProgrammer.Native;

namespace Elmerex.FlashProgrammer.ComponentModel
{
    public class DriverSendRecvEventArgs : EventArgs
    {
        public byte[] Data { get; }

        public DriverSendRecvEventArgs(uint size, IntPtr dataPtr)
        {
            // Copies size bytes into a managed array, so Data does not refer to the native buffer
            // afterwards.
            Data = new byte[size];
            Marshal.Copy(dataPtr, Data, 0, Data.Length);
        }
    }

    public class FlashAreaChangedEventArgs : FlashEventArgs
    {
        internal StoredValueType StoredValue { get; }

        internal StoredAddressType StoredAddress { get; }

        public AreaType Area { get; }

        public OptionDataType OptionData { get; }

        public ProtectFlags ProtectFlag { get; }

        internal uint StartAddress { get; }

        internal uint EndAddress { get; }

        public bool HasAddress => StoredAddress != StoredAddressType.None;

        public bool HasArea => StoredValue == StoredValueType.AreaType;

        public bool HasOptionData => StoredValue == StoredValueType.OptionDataType;

        public bool HasProtectFlag => StoredValue == StoredValueType.ProtectFlag;

        public AddressRange Address => new AddressRange(StartAddress, EndAddress);

        public FlashAreaChangedEventArgs(uint pid, uint param1, IntPtr param2) : base(pid, param1, param2)
        {
            // param2 must point to an InfoAreaData structure. Its areaType and addrType fields
            // decide which properties get values.
            var areaData = Marshal.PtrToStructure<NativeType.InfoAreaData>(param2);
            StoredValue = (StoredValueType)areaData.areaType;
            StoredAddress = (StoredAddressType)areaData.addrType;
            switch (StoredValue)
            {
                case StoredValueType.AreaType:
                    Area = (AreaType)areaData.target;
                    // Each value kind jumps to the None case after casting its target, so address
                    // decoding runs for all of them.
                    goto case StoredValueType.None;

                case StoredValueType.OptionDataType:
                    OptionData = (OptionDataType)areaData.target;
                    goto case StoredValueType.None;

                case StoredValueType.ProtectFlag:
                    ProtectFlag = (ProtectFlags)areaData.target;
                    goto case StoredValueType.None;

                case StoredValueType.None:
                    switch (StoredAddress)
                    {
                        case StoredAddressType.Start:
                            StartAddress = areaData.startAddr;
                            // A single-address notification gets a range whose start and end are
                            // the same address.
                            EndAddress = areaData.startAddr;
                            return;

                        case StoredAddressType.Range:
                            StartAddress = areaData.startAddr;
                            EndAddress = areaData.endAddr;
                            return;

                        // With no address, both fields stay 0 and Address gives a range from 0 to
                        // 0, so check HasAddress first.
                        case StoredAddressType.None:
                            return;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                default:
                    // An unknown value kind or address kind from the driver throws instead of
                    // leaving the arguments half filled.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public enum StoredValueType
        {
            None = 0,
            AreaType,
            OptionDataType,
            ProtectFlag,
        }

        public enum StoredAddressType
        {
            None = 0,
            Start,
            Range,
        }
    }

    /// <summary>
    /// Event arguments for the process begin notification event.
    /// </summary>
    public class FlashBeginEventArgs : FlashEventArgs
    {
        public bool CanCancel { get; }

        public FlashBeginEventArgs(uint pid, uint param1, IntPtr param2) : base(pid, param1, param2)
        {
            // Any nonzero param1 means the process can be cancelled.
            CanCancel = param1 != 0;
        }
    }

    public class FlashEndEventArgs : FlashEventArgs
    {
        public ApiErrorCode ErrorCode { get; }

        public FlashEndEventArgs(uint pid, uint param1, IntPtr param2) : base(pid, param1, param2)
        {
            ErrorCode = RfpConvert.UIntToErrorCodes(param1);
        }
    }

    public class FlashEventArgs
    {
        internal uint Param1 { get; }

        internal IntPtr Param2 { get; }

        public EventProcessType Process { get; }

        public FlashEventArgs(uint pid, uint param1, IntPtr param2)
        {
            Process = (EventProcessType)pid;

            Param1 = param1;
            Param2 = param2;
        }
    }

    public class FlashProgressChangedEventArgs : FlashEventArgs
    {
        public int Progress { get; }

        public bool HasAddress { get; }

        public uint Address { get; }

        public FlashProgressChangedEventArgs(uint pid, uint param1, IntPtr param2) : base(pid, param1, param2)
        {
            // The value is cast to int before clamping to 0..100. For example, 150 gives 100, and
            // 0xFFFFFFFF becomes -1 and gives 0.
            Progress = Math.Max(Math.Min((int)param1, 100), 0);
            if (param2 != IntPtr.Zero)
            {
                HasAddress = true;
                // Reads a 32-bit value and reinterprets it as uint, so addresses at or above
                // 0x80000000 keep their bit pattern.
                Address = (uint)Marshal.ReadInt32(param2);
            }
            else
            {
                HasAddress = false;
                Address = 0;
            }
        }
    }

    public class FlashWarningEventArgs : FlashEventArgs
    {
        public ApiWarningCode WarningCode { get; }

        public FlashWarningEventArgs(uint pid, uint param1, IntPtr param2) : base(pid, param1, param2)
        {
            WarningCode = (ApiWarningCode)param1;
        }
    }

    public class QueryIDEventArgs : EventArgs
    {
        private byte[] _idData;

        public SecurityType IDType { get; }

        public int IDSize { get; }

        public byte[] ID
        {
            get => _idData;
            set
            {
                // Any assigned ID is normalized to exactly IDSize bytes: longer input is cut to
                // its first IDSize bytes, and shorter input is padded at the front with 0xFF. For
                // IDSize 16 and a 10-byte value, the result is 6 bytes of 0xFF followed by the 10
                // bytes. Assigning null throws from Take.
                var idData = value.Take(IDSize).ToArray();
                _idData = Enumerable.Repeat((byte)0xFF, IDSize - idData.Count())
                    .Concat(idData).ToArray();
            }
        }

        public QueryIDEventArgs(uint idType, uint size, IntPtr dataPtr)
        {
            IDType = (SecurityType)idType;
            IDSize = (int)size;
            _idData = new byte[size];
            // The initial ID is the current content of the driver's buffer, IDSize bytes long.
            Marshal.Copy(dataPtr, _idData, 0, IDSize);
        }

        internal void WriteToIntPtr(IntPtr dataPtr)
        {
            // Copies exactly IDSize bytes back to the driver, the length both the constructor and
            // the setter give ID.
            Marshal.Copy(ID, 0, dataPtr, IDSize);
        }
    }
}
