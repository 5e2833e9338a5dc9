using System.Runtime.InteropServices;

namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary> UART 通信のフック イベント データを提供するクラスです。 </summary>
public class DriverSendRecvEventArgs : EventArgs
{
    /// <summary> 送受信を行うバイト配列を取得します。 </summary>
    public byte[] Data { get; }

    /// <summary>
    /// 指定された値を使用するDriverSendRecvEventArgsクラスの新しいインスタンスを初期化する。
    /// </summary>
    /// <param name="dataLength">data_length</param>
    /// <param name="dataPointer">data_pointer</param>
    public DriverSendRecvEventArgs(uint dataLength, nint dataPointer)
    {
        // The native buffer is copied into a managed array, so Data stays valid after the callback
        // returns; a length of zero gives an empty array.
        Data = new byte[dataLength];
        Marshal.Copy(dataPointer, Data, 0, Data.Length);
    }
}
