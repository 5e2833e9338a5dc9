using CaltaTor.FlashProgrammer.DataType;
using CaltaTor.FlashProgrammer.Native;
using static CaltaTor.FlashProgrammer.Native.NativeType;
using System.Runtime.InteropServices;

namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary>
/// フラッシュ通信 Flash_AreaChanged イベントに指定する値を格納するクラスです。
/// </summary>
public class FlashAreaChangedEventArgs : FlashEventArgs
{
    internal StoredValueType StoredValue { get; }

    internal StoredAddressType StoredAddress { get; }

    /// <summary> Flash_AreaChanged イベントで書き込み可能になった領域を取得します。 </summary>
    public AreaType Area { get; }

    /// <summary> Flash_AreaChanged イベントで書き込み可能になったオプション設定対象を取得します。 </summary>
    public OptionDataType OptionData { get; }

    /// <summary> Flash_AreaChanged イベントで書き込み可能になった保護フラグを取得します。 </summary>
    public ProtectFlags ProtectFlag { get; }

    internal uint StartAddress { get; }

    internal uint EndAddress { get; }

    /// <summary> 領域情報の開始/終了アドレスのどちらか、もしくは両方が設定されているかどうかを取得します。 </summary>
    public bool HasAddress => StoredAddress != StoredAddressType.None;

    /// <summary> 領域情報に Area が設定されているかどうかを取得します。 </summary>
    public bool HasArea => StoredValue == StoredValueType.AreaType;

    /// <summary> 領域情報に OptionData が設定されているかどうかを取得します。 </summary>
    public bool HasOptionData => StoredValue == StoredValueType.OptionDataType;

    /// <summary> 領域情報に ProtectFlag が設定されているかどうかを取得します。 </summary>
    public bool HasProtectFlag => StoredValue == StoredValueType.ProtectFlag;

    /// <summary> Flash_AreaChanged イベントで書き込み可能になった領域アドレスを取得します。 </summary>
    public AddressRange Address => new(StartAddress, EndAddress);

    /// <summary> FlashAreaChangedEventArgs クラスの新しいインスタンスを初期化します。 </summary>
    /// <param name="process">process</param>
    /// <param name="param">param</param>
    /// <param name="infoAreaData">infoAreaData</param>
    public FlashAreaChangedEventArgs(uint process, uint param, nint infoAreaData) : base(process, param, infoAreaData)
    {
        // The pointer must reference a native InfoAreaData; its areaType field chooses which of
        // Area, OptionData or ProtectFlag is filled.
        InfoAreaData value = Marshal.PtrToStructure<InfoAreaData>(infoAreaData);
        StoredValue = (StoredValueType)value.areaType;
        StoredAddress = (StoredAddressType)value.addrType;
        // Only one of Area, OptionData and ProtectFlag is set; the other two keep their default
        // values, so callers should check the matching Has property first.
        switch (StoredValue)
        {
            case StoredValueType.AreaType:
                Area = (AreaType)value.target;
                break;
            case StoredValueType.OptionDataType:
                OptionData = (OptionDataType)value.target;
                break;
            case StoredValueType.ProtectFlag:
                ProtectFlag = (ProtectFlags)value.target;
                break;
            case StoredValueType.None:
                break;
            default:
                // An areaType value outside the enum fails construction instead of producing event
                // data with no meaning.
                throw new ArgumentOutOfRangeException();
        }

        switch (StoredAddress)
        {
            // With only a start address, EndAddress is set equal to it, so Address becomes a
            // one-point range, e.g. 0x1000 to 0x1000.
            case StoredAddressType.Start:
                StartAddress = value.startAddr;
                EndAddress = value.startAddr;
                break;
            case StoredAddressType.Range:
                StartAddress = value.startAddr;
                EndAddress = value.endAddr;
                break;
            // With None, both addresses stay zero and Address returns a range from 0 to 0;
            // HasAddress separates this case from a real address of zero.
            case StoredAddressType.None:
                break;
            default:
                // An addrType value outside the enum fails construction in the same way as the
                // area switch.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary> 格納している領域アドレスの状態を列挙した値です。 </summary>
    public enum StoredAddressType
    {
        /// <summary> 値は設定されていない。 </summary>
        None,

        /// <summary> StartAddress が設定されている。 </summary>
        Start,

        /// <summary> StartAddress と EndAddress が設定されている。 </summary>
        Range
    }

    /// <summary> 格納している値の状態を列挙した値です。 </summary>
    public enum StoredValueType
    {
        /// <summary> 値は設定されていない。 </summary>
        None,

        /// <summary> Area が設定されている。 </summary>
        AreaType,

        /// <summary> OptionData が設定されている。 </summary>
        OptionDataType,

        /// <summary> ProtectFlag が設定されている。 </summary>
        ProtectFlag
    }
}
