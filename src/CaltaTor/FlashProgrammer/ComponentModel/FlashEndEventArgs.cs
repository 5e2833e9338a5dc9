using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary>
/// Flash_End イベントで設定する値を格納してするクラスです。
/// </summary>
public class FlashEndEventArgs : FlashEventArgs
{
    private readonly ApiErrorCode param;

    /// <summary> FlashEndEventArgs クラスの新しいインスタンスを初期化します。 </summary>
    /// <param name="process">Process</param>
    /// <param name="parameter">param (RFPErrorCode)</param>
    /// <param name="msgData">msgData</param>
    public FlashEndEventArgs(uint process, uint parameter, nint msgData) : base(process, parameter, msgData)
    {
        // The raw value is converted through RfpConvert rather than a direct cast, and the base
        // class keeps the raw value as well.
        param = RfpConvert.UIntToErrorCodes(parameter);
    }
}
