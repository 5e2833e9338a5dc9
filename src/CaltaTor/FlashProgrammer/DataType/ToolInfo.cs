namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// 接続ツール情報を取り扱うクラスです。
    /// </summary>
    public class ToolInfo
    {
        /// <summary>
        /// ファームウェアバージョン情報の有無を取得します。true ならばバージョン情報がある。
        /// </summary>
        public bool HasVersion { get; internal set; }

        /// <summary>
        /// ファームウェアアップデート機能の対応状況を取得します。true ならばアップデート機能に対応している。
        /// </summary>
        public bool IsUpdated { get; internal set; }

        /// <summary>
        /// E1/E20 エミュレータかどうか取得します。
        /// </summary>
        public bool IsE1Type => Type is CommType.E1 or CommType.E20;

        /// <summary>
        /// E2/E2 Lite エミュレータかどうか取得します。
        /// </summary>
        public bool IsE2Type => Type is CommType.E2 or CommType.E2L;

        /// <summary>
        /// デバッガであるかどうか取得します。
        /// </summary>
        public bool IsElmerexEmulator => IsE1Type || IsE2Type;

        /// <summary>
        /// 電源供給が可能かどうか取得する。
        /// </summary>
        public bool HasPowerSupply => Type is CommType.E1 or CommType.E2 or CommType.E2L;

        /// <summary>
        /// ユーザーポート機能の対応状況を取得します。true ならばユーザーポート機能に対応している。
        /// </summary>
        public bool HasUserIO => IsElmerexEmulator;

        /// <summary>
        /// 通信速度を設定す機能に対応しているかどうか取得します。
        /// </summary>
        public bool HasSpeed => Interface is
            InterfaceType.Uart1
            or InterfaceType.Uart2
            or InterfaceType.Csi
            or InterfaceType.Fine
            or InterfaceType.Swd;

        /// <summary>
        /// プログラマ情報の接続方式を取得します。
        /// </summary>
        public CommType Type { get; internal set; } = CommType.ComPort;

        /// <summary>
        /// プログラマ情報のインターフェイスモードを取得します。
        /// </summary>
        public InterfaceType Interface { get; internal set; } = InterfaceType.Uart2;

        /// <summary>
        /// プログラマの名前を取得します。
        /// </summary>
        public string Name { get; internal set; } = "";

        /// <summary>
        /// プログラマのシリアル番号を取得します。
        /// </summary>
        public string SerialName { get; internal set; } = "";

        /// <summary>
        /// インターフェイスモードの名前を取得します。
        /// </summary>
        public string InterfaceName { get; internal set; } = "";

        /// <summary>
        /// 最新のファームウェアのバージョンを取得する。
        /// </summary>
        public string Version { get; internal set; } = "";

        /// <summary>
        /// 現在のファームウェアのバージョンを取得する。
        /// </summary>
        public string OldVersion { get; internal set; } = "";
    }
}
