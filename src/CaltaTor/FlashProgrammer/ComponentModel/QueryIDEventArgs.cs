using System.Runtime.InteropServices;

namespace CaltaTor.FlashProgrammer.ComponentModel;

/// <summary> ID コード HEX ファイル入力要求イベント データを提供するクラスです。 </summary>
public class QueryIDEventArgs : EventArgs
{
    private byte[] _idData;

    /// <summary> ID の種類を取得します。 </summary>
    public SecurityType IDType { get; }

    /// <summary> ID サイズを取得します。 </summary>
    public int IDSize { get; }

    /// <summary> ID を取得または設定します。 </summary>
    public byte[] ID
    {
        get => _idData;
        set
        {
            // Input longer than IDSize is cut to its first IDSize bytes.
            byte[] tmp = value.Take(IDSize).ToArray();
            // Shorter input is padded with 0xFF at the front, e.g. IDSize 4 with {1,2} gives
            // {FF,FF,1,2}.
            _idData = Enumerable.Repeat((byte)0xFF, IDSize - tmp.Length).Concat(tmp).ToArray();
        }
    }

    /// <summary> QueryIDEventArgs クラスの新しいインスタンスを初期化します。 </summary>
    public QueryIDEventArgs(uint idType, uint idSize, nint idData)
    {
        IDType = (SecurityType)idType;
        IDSize = (int)idSize;
        _idData = new byte[idSize];
        // The initial ID is copied from the native buffer, which must hold at least IDSize bytes.
        Marshal.Copy(idData, _idData, 0, IDSize);
    }

    internal void WriteToIntPtr(nint destination)
    {
        // The destination must have room for IDSize bytes; the ID setter keeps the array at
        // exactly that length.
        Marshal.Copy(ID, 0, destination, IDSize);
    }
}
