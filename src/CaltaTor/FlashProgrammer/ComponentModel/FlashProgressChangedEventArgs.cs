/*
 * Turns a native progress callback into event data: the parameter becomes a percentage clamped to
 * 0–100, and a non-null data pointer is read as a 32-bit value, kept privately with a flag marking
 * that it is present.
 */
using System.Runtime.InteropServices;

namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary>
/// Flash_ProgressChanged イベントに指定する値を格納するクラスです。
/// </summary>
public class FlashProgressChangedEventArgs : FlashEventArgs
{
    private readonly bool byteProgress;
    private readonly uint byteProgressValue;

    /// <summary> 進行中の処理の進行状況を取得します。 </summary>
    public int Progress { get; }

    /// <summary>
    /// FlashProgressChangedEventArgs クラスの新しいインスタンスを初期化します。
    /// </summary>
    /// <param name="process">Process</param>
    /// <param name="parameter">Parameter</param>
    /// <param name="progressData">ProgressData</param>
    public FlashProgressChangedEventArgs(uint process, uint parameter, nint progressData) : base(process, parameter, progressData)
    {
        // Clamps to 0–100; for example, 150 gives 100, and a parameter above int.MaxValue casts to
        // a negative int and so gives 0.
        Progress = Math.Max(Math.Min((int)parameter, 100), 0);
        if (progressData == IntPtr.Zero)
        {
            byteProgress = false;
            byteProgressValue = 0;
        }
        else
        {
            byteProgress = true;
            byteProgressValue = (uint)Marshal.ReadInt32(progressData);
        }
    }
}
