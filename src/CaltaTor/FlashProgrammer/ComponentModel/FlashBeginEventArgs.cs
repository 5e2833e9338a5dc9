namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary>
/// Flash_Begin イベントに指定する値を格納するクラスです。
/// </summary>
public class FlashBeginEventArgs : FlashEventArgs
{
    private readonly bool param;

    /// <summary>FlashBeginEventArgs クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="process">RFPEventProcess</param>
    /// <param name="parameter">param</param>
    /// <param name="msgData">msgData</param>
    public FlashBeginEventArgs(uint process, uint parameter, nint msgData) : base(process, parameter, msgData)
    {
        // Any nonzero parameter counts as true; the base class also keeps the raw value.
        param = parameter != 0;
    }
}
