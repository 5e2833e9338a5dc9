/*
 * Describes the connected programming tool and the levels of its user I/O pins. ToolInfo works out
 * its capability flags on every read from its Type and Interface, and UserPort holds six pin ports
 * that default to high impedance.
 */
using System;

namespace Elmerex.FlashProgrammer.Type
{
    public class ToolInfo
    {
        /// <summary>
        /// Until internal code sets real values, the defaults describe a COM port tool on a 2-wire
        /// UART with empty names and versions.
        /// </summary>
        public CommType Type { get; internal set; } = CommType.ComPort;

        public InterfaceType Interface { get; internal set; } = InterfaceType.Uart2;

        public string Name { get; internal set; } = "";

        public string SerialName { get; internal set; } = "";

        public string InterfaceName { get; internal set; } = "";

        public string Version { get; internal set; } = "";

        public string OldVersion { get; internal set; } = "";

        public bool HasVersion { get; internal set; }

        public bool IsUpdated { get; internal set; }

        /// <summary>
        /// E20 counts as an E1-type emulator here, but it gets no power supply in HasPowerSupply.
        /// </summary>
        public bool IsE1Type => Type == CommType.E1 || Type == CommType.E20;

        public bool IsE2Type => Type == CommType.E2 || Type == CommType.E2L;

        public bool IsElmerexEmulator => IsE1Type || IsE2Type;

        public bool HasPowerSupply => Type == CommType.E1 || Type == CommType.E2 || Type == CommType.E2L;

        /// <summary>
        /// User I/O is available on exactly the emulators IsElmerexEmulator accepts: E1, E20, E2
        /// and E2L.
        /// </summary>
        public bool HasUserIO => IsElmerexEmulator;

        /// <summary>
        /// Usb, like any interface not named here, gives false.
        /// </summary>
        public bool HasSpeed => Interface == InterfaceType.Uart1 || Interface == InterfaceType.Uart2 || 
                Interface == InterfaceType.Csi || Interface == InterfaceType.Fine;
    }

    /// <summary>
    /// ユーザー用入出力端子のPinレベルを格納します。
    /// </summary>
    public class UserPort
    {
        /// <summary>
        /// IO0
        /// </summary>
        public Port IO0 { get; set; } = new Port(PortLevel.HiZ);

        /// <summary>
        /// IO1
        /// </summary>
        public Port IO1 { get; set; } = new Port(PortLevel.HiZ);

        /// <summary>
        /// IO2
        /// </summary>
        public Port IO2 { get; set; } = new Port(PortLevel.HiZ);

        /// <summary>
        /// IO3
        /// </summary>
        public Port IO3 { get; set; } = new Port(PortLevel.HiZ);

        /// <summary>
        /// IO4
        /// </summary>
        public Port IO4 { get; set; } = new Port(PortLevel.HiZ);

        /// <summary>
        /// IO5
        /// </summary>
        public Port IO5 { get; set; } = new Port(PortLevel.HiZ);

        /// <summary>
        /// UserPort クラスを初期化します。
        /// </summary>
        /// <param name="io0">IO0の初期設定</param>
        /// <param name="io1">IO1の初期設定</param>
        /// <param name="io2">IO2の初期設定</param>
        /// <param name="io3">IO3の初期設定</param>
        /// <param name="io4">IO4の初期設定</param>
        /// <param name="io5">IO5の初期設定</param>
        public UserPort(
            PortLevel io0 = PortLevel.HiZ,
            PortLevel io1 = PortLevel.HiZ, 
            PortLevel io2 = PortLevel.HiZ, 
            PortLevel io3 = PortLevel.HiZ, 
            PortLevel io4 = PortLevel.HiZ, 
            PortLevel io5 = PortLevel.HiZ)
        {
            // Property initializers run before this body, so each pin already holds a new HiZ
            // Port. The body only changes its Pin, and any parameter left out keeps HiZ.
            IO0.Pin = io0;
            IO1.Pin = io1;
            IO2.Pin = io2;
            IO3.Pin = io3;
            IO4.Pin = io4;
            IO5.Pin = io5;
        }
    }
}
