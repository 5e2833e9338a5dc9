namespace CaltaTor.FlashProgrammer.DataType;

/// <summary>
/// ユーザーポートのクラスです。
/// </summary>
public class UserPort
{
    /// <summary>IO0 を取得します。</summary>
    public Port IO0 { get; set; } = new(PortLevel.HiZ);

    /// <summary>IO1 を取得します。</summary>
    public Port IO1 { get; set; } = new(PortLevel.HiZ);

    /// <summary>IO2 を取得します。</summary>
    public Port IO2 { get; set; } = new(PortLevel.HiZ);

    /// <summary>IO3 を取得します。</summary>
    public Port IO3 { get; set; } = new(PortLevel.HiZ);

    /// <summary>IO4 を取得します。</summary>
    public Port IO4 { get; set; } = new(PortLevel.HiZ);

    /// <summary>IO5 を取得します。</summary>
    public Port IO5 { get; set; } = new(PortLevel.HiZ);

    /// <summary>
    /// 指定されたレベルでユーザーポートのインスタンスを初期化します。
    /// </summary>
    /// <param name="io0">IO0 のレベル</param>
    /// <param name="io1">IO1 のレベル</param>
    /// <param name="io2">IO2 のレベル</param>
    /// <param name="io3">IO3 のレベル</param>
    /// <param name="io4">IO4 のレベル</param>
    /// <param name="io5">IO5 のレベル</param>
    public UserPort(
        PortLevel io0 = PortLevel.HiZ,
        PortLevel io1 = PortLevel.HiZ,
        PortLevel io2 = PortLevel.HiZ,
        PortLevel io3 = PortLevel.HiZ,
        PortLevel io4 = PortLevel.HiZ,
        PortLevel io5 = PortLevel.HiZ)
    {
        // Each property already holds its own Port from the initializer, so only the pin level is
        // set here; the six levels default to HiZ when no argument is given.
        IO0.Pin = io0;
        IO1.Pin = io1;
        IO2.Pin = io2;
        IO3.Pin = io3;
        IO4.Pin = io4;
        IO5.Pin = io5;
    }
}
