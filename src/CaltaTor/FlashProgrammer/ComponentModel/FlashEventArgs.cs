namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary>
/// Flash ライブラリ イベントに付随する情報を格納してするクラスの基底クラスです。
/// </summary>
public class FlashEventArgs
{
    /// <summary> パラメータを取得します。 </summary>
    // ReSharper disable once InconsistentNaming
    private readonly uint param;

    /// <summary> イベントに付随するデータのポインタです。 </summary>
    private readonly nint data;

    /// <summary> 実行中の処理を取得します。 </summary>
    public EventProcessType Process { get; }

    /// <summary>
    /// 指定された値を使用するFlashEventArgsクラスの新しいインスタンスを初期化する。
    /// </summary>
    /// <param name="process">process</param>
    /// <param name="parameter">param</param>
    /// <param name="eventData">data</param>
    public FlashEventArgs(uint process, uint parameter, nint eventData)
    {
        // This is a plain cast, so values not defined in EventProcessType pass through unchecked.
        Process = (EventProcessType)process;
        param = parameter;
        // Only the native pointer is stored, not the data it points to, so it should be read
        // during the event callback only.
        data = eventData;
    }
}
