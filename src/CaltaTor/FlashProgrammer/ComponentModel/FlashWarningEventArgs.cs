using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary>
/// Flash_Warning イベントに指定する値を格納するクラスです。
/// </summary>
public class FlashWarningEventArgs : FlashEventArgs
{
    /// <summary>
    /// 発生した警告のコードを取得します。
    /// </summary>
    public ApiWarningCode WarningCode { get; }

    /// <summary>
    /// FlashWarningEventArgs クラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="process">Process</param>
    /// <param name="warningType">WarningType</param>
    /// <param name="msgData">msgData</param>
    public FlashWarningEventArgs(uint process, uint warningType, nint msgData) : base(process, warningType, msgData)
    {
        // This is a plain cast, so warning codes not defined in ApiWarningCode are kept as raw
        // numbers.
        WarningCode = (ApiWarningCode)warningType;
    }
}
