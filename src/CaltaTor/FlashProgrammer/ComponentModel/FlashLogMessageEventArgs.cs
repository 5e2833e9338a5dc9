using System.Runtime.InteropServices;

namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary>
/// Flash_LogMessage イベントに指定する値を格納するクラスです。
/// </summary>
public class FlashLogMessageEventArgs : FlashEventArgs
{
    /// <summary> 出力されるログのレベルを取得します。 </summary>
    public int LogLevel { get; }

    /// <summary> 出力される実際のメッセージを取得します。 </summary>
    public string Message { get; }

    /// <summary>
    /// FlashLogMessageEventArgs クラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="process">Process</param>
    /// <param name="logLevel">LogLevel</param>
    /// <param name="logMessage">LogMessage</param>
    public FlashLogMessageEventArgs(uint process, uint logLevel, nint logMessage) : base(process, logLevel, logMessage)
    {
        // The level is cast from uint to int, so values above int.MaxValue turn negative.
        LogLevel = (int)logLevel;
        // The message must be a null-terminated ANSI string; a zero pointer gives a null Message.
        Message = Marshal.PtrToStringAnsi(logMessage);
    }
}
