using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaTor.FlashProgrammer.ComponentModel;
using CaltaTor.FlashProgrammer.DataType;
using CaltaTor.FlashProgrammer.Native;
using DeviceInfo = CaltaTor.FlashProgrammer.DataType.DeviceInfo;

namespace CaltaTor.FlashProgrammer.Api
{
  /// <summary>
  /// Provides Elmerex Flash Programmer features.
  /// </summary>
  public class Flash : ApiBase, IDisposable
  {
    private IntPtr _flashHandle = IntPtr.Zero;

    #region Internal

    /// <summary>
    /// Gets the flash handle.
    /// </summary>
    /// <value>
    /// The flash handle.
    /// </value>
    internal IntPtr Handle
    {
      get
      {
        CheckDisposed();
        return _flashHandle;
      }
    }
    #endregion

    #region private field
    /// <summary>
    /// The device information of the connected device.
    /// </summary>
    protected CaltaTor.FlashProgrammer.DataType.DeviceInfo _device;

    /// <summary>
    /// Held in fields so the native library keeps live delegates. A delegate passed as a callback
    /// and not referenced elsewhere can be garbage collected while the native side still calls it.
    /// </summary>
    private NativeType.RFP_IProc _delegateInformationProc;
    private NativeType.RFP_QProc _delegateQueryProc;
    private NativeType.RFP_DProc _delegateDriverProc;
    #endregion

    #region Properties
    /// <summary>
    /// Tool connected. Clear when close.
    /// </summary>
    /// <value>
    /// The device.
    /// </value>
    public ToolInfo Tool { get; internal set; } = new ToolInfo();

    /// <summary>
    /// Device Type connected. Clear when close.
    /// </summary>
    /// <value>
    /// The device.
    /// </value>
    public DeviceType DeviceType { get; internal set; }

    /// <summary>
    /// Device Information connected. Clear when close
    /// </summary>
    /// <value>
    /// The device.
    /// </value>
    public CaltaTor.FlashProgrammer.DataType.DeviceInfo Device
    {
      get
      {
        if (_device == null)
          throw new System.InvalidOperationException("Device Info");
        return _device;
      }
    }
    private bool suppressProgressAndAreaEvent = false;

    /// <summary>
    /// Clears the connection information.
    /// </summary>
    internal void ClearConnectionInfo()
    {
      DeviceType = DeviceType.None;
      _device = null;
      Tool = new ToolInfo();
    }

    /// <summary>
    /// Indicates whether flash handle is open.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is open; otherwise, <c>false</c>.
    /// </value>
    public bool IsOpen
    {
      // Throws ObjectDisposedException after disposal instead of returning false, because it reads
      // the checked Handle property.
      get { return Handle != IntPtr.Zero; }
    }

    /// <summary>
    /// Indicates whether this instance has been disposed.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is disposed; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Checks the disposed.
    /// </summary>
    /// <exception cref="System.ObjectDisposedException"></exception>
    private void CheckDisposed()
    {
      if (IsDisposed) throw new ObjectDisposedException(this.GetType().FullName);
    }

    /// <summary>
    /// Releases the unmanaged resources.
    /// </summary>
    private void ReleaseUnmanagedResources()
    {
      // Dispose and the finalizer both come here. The flag makes the release run only once, and it
      // is set before ForceClose so the handle is released even though Handle would now throw.
      if (IsDisposed) return;

      IsDisposed = true;
      // ForceClose reads _flashHandle directly rather than Handle, because Handle throws
      // ObjectDisposedException once IsDisposed is set.
      ForceClose();
    }

    /// <summary>
    /// Releases the flash handle.
    /// </summary>
    public void Dispose()
    {
      ReleaseUnmanagedResources();
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="Flash"/> class.
    /// </summary>
    ~Flash()
    {
      ReleaseUnmanagedResources();
    }

    /// <summary>
    /// Gets or sets a value indicating whether information events are suppressed.
    /// </summary>
    public virtual bool SuppressInformationEvent { get; set; }

    /// <summary>
    /// Gets a value indicating whether progress and area events are suppressed.
    /// </summary>
    public virtual bool SuppressProgressAndAreaEvent
    {
      get { return suppressProgressAndAreaEvent; }
    }
    #endregion

    #region Events

    /// <summary>
    /// Occurs when flash process beginning.
    /// </summary>
    public event FlashBeginEventHandler OnFlashBegin;
    /// <summary>
    /// Delegate FlashBegin
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FlashBeginEventHandler(Flash sender, FlashBeginEventArgs e);

    /// <summary>
    /// Occurs when flash progress changed.
    /// </summary>
    public event FlashProgressChangedEventHandler OnFlashProgressChanged;
    /// <summary>
    /// Delegate FlashProgressChanged
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate int FlashProgressChangedEventHandler(Flash sender, FlashProgressChangedEventArgs e);

    /// <summary>
    /// Occurs when flash process completed.
    /// </summary>
    public event FlashEndEventHandler OnFlashEnd;
    /// <summary>
    /// Delegate FlashEnd
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FlashEndEventHandler(Flash sender, FlashEndEventArgs e);

    /// <summary>
    /// Occurs when flash is downloading, Use to get the downloading progress.
    /// </summary>
    public event FlashAreaChangedEventHandler OnFlashAreaChanged;
    /// <summary>
    /// Delegate FlashAreaChanged
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FlashAreaChangedEventHandler(Flash sender, FlashAreaChangedEventArgs e);

    /// <summary>
    /// Occurs when flash process has warn.
    /// </summary>
    public event FlashWarningEventHandler OnFlashWarning;
    /// <summary>
    /// Delegate FlashWarning
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FlashWarningEventHandler(Flash sender, FlashWarningEventArgs e);

    /// <summary>
    /// Occurs when log message produced.
    /// </summary>
    public event FlashLogMessageEventHandler OnFlashLogMessage;
    /// <summary>
    /// Delegate FlashLogMessage
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void FlashLogMessageEventHandler(Flash sender, FlashLogMessageEventArgs e);

    /// <summary>
    /// Occurs when requesting Identification code by the device.<br/>
    /// </summary>
    public event QueryIDEventHandler OnQueryID;
    /// <summary>
    /// Delegate QueryID
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate int QueryIDEventHandler(Flash sender, QueryIDEventArgs e);

    /// <summary>
    /// Occurs when driver send to device.
    /// </summary>
    public event DriverSendRecvEventHandler OnDriverSendToDevice;

    /// <summary>
    /// Occurs when driver receive from device.
    /// </summary>
    public event DriverSendRecvEventHandler OnDriverRecvFromDevice;


    /// <summary>
    /// Delegate DriverSendRecv
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="DriverSendRecvEventArgs" /> instance containing the event data.</param>
    public delegate void DriverSendRecvEventHandler(Flash sender, DriverSendRecvEventArgs e);

    /// <summary>
    /// Internal information event procedure.
    /// </summary>
    /// <param name="flash">The flash.</param>
    /// <param name="type">The type.</param>
    /// <param name="process">The process.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    internal uint InternalInformationProc(IntPtr flash, uint type, uint process, uint parameter, IntPtr data)
    {
      // When suppressed, every information event is dropped and 0 goes back to native code, as if
      // no handler had answered.
      if (SuppressInformationEvent) return 0;

      int? result = null;
      switch ((InformationEventType)type)
      {
        case InformationEventType.Begin:
          OnFlashBegin?.Invoke(this, new FlashBeginEventArgs(process, parameter, data));
          break;
        case InformationEventType.End:
          OnFlashEnd?.Invoke(this, new FlashEndEventArgs(process, parameter, data));
          break;
        case InformationEventType.Progress:
          // Progress and area events are skipped when the flag is set. The flag is only ever false
          // in the shown code, since no member assigns it.
          if (SuppressProgressAndAreaEvent)
            return 0;
          // Only the progress handler returns a value, and that value is passed back to native
          // code. With no handler subscribed, 0 is returned.
          result = OnFlashProgressChanged?.Invoke(this, new FlashProgressChangedEventArgs(process, parameter, data));
          break;
        case InformationEventType.Area:
          if (SuppressProgressAndAreaEvent)
            return 0;
          OnFlashAreaChanged?.Invoke(this, new FlashAreaChangedEventArgs(process, parameter, data));
          break;
        case InformationEventType.Warning:
          OnFlashWarning?.Invoke(this, new FlashWarningEventArgs(process, parameter, data));
          break;
        case InformationEventType.Message:
          OnFlashLogMessage?.Invoke(this, new FlashLogMessageEventArgs(process, parameter, data));
          break;
        default:
          // Unknown event types throw here, and the exception is raised inside a native callback.
          throw new ArgumentOutOfRangeException();
      }
      return (uint)(result ?? 0);
    }

    /// <summary>
    /// Internal query event procedure.
    /// </summary>
    /// <param name="flash">The flash.</param>
    /// <param name="type">The type.</param>
    /// <param name="idType">The id type.</param>
    /// <param name="size">The size.</param>
    /// <param name="data">The data.</param>
    /// <param name="output">The output.</param>
    /// <returns></returns>
    internal uint InternalQueryProc(IntPtr flash, uint type, uint idType, uint size, IntPtr data, out uint output)
    {
      int? result = null;
      // Only the ID request is handled. Any other type throws from inside the callback.
      if ((QueryEventType)type == QueryEventType.IDAuthentication)
      {
        var e = new QueryIDEventArgs(idType, size, data);
        result = OnQueryID?.Invoke(this, e);
        // Whatever the handler put into the event args is copied back into the native buffer. With
        // no subscriber, the args are still written back unchanged.
        e.WriteToIntPtr(data);
      }
      else
      {
        throw new ArgumentOutOfRangeException();
      }

      // The out value is always 0, and only the handler's return code goes back to native code.
      output = 0;
      return (uint)(result ?? 0);
    }

    /// <summary>
    /// Internal driver event procedure.
    /// </summary>
    /// <param name="flash">The flash.</param>
    /// <param name="type">The type.</param>
    /// <param name="size">The size.</param>
    /// <param name="data">The data.</param>
    internal void InternalDriverProc(IntPtr flash, uint type, uint size, IntPtr data)
    {
      switch ((DriverEventType)type)
      {
        case DriverEventType.SendToDevice:
          OnDriverSendToDevice?.Invoke(this, new DriverSendRecvEventArgs(size, data));
          break;
        case DriverEventType.RecvFromDevice:
          OnDriverRecvFromDevice?.Invoke(this, new DriverSendRecvEventArgs(size, data));
          break;
        // Baudrate change notifications are accepted but raise no event.
        case DriverEventType.ChangeBaudrate:
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    #endregion

    /// <summary>
    /// Gets the port list.
    /// </summary>
    /// <param name="e">The CommType.</param>
    /// <returns></returns>
    public virtual IEnumerable<CommInfo> GetCommList(CommType e)
    {
      // The native call fills at most 256 entries. Count tells how many of them are valid.
      NativeType.RFP_CommListInfo[] list = new NativeType.RFP_CommListInfo[256];

      int count = Api.RFP_GetCommList(e, 256, list);
      // This native call returns a count and not a status, so the error is taken from GetLastError
      // afterwards.
      ApiCallAlwaysSuccess(GetLastError(), nameof(GetCommList));

      List<CommInfo> r = new List<CommInfo>();
      // Only the first count entries are read. The rest of the fixed array stays default and is
      // ignored.
      for (int i = 0; i < count; i++)
      {
        NativeType.RFP_CommListInfo l = list[i];
        r.Add(new CommInfo(l));
      }

      return r;
    }

    /// <summary>
    /// Open the tool for communication.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="comm">The comm.</param>
    /// <param name="interfaceName">Name of the interface.</param>
    /// <param name="interface">The interface.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public virtual bool Open(DeviceType device, CommType comm, string interfaceName, InterfaceType @interface, OpenFlags flags)
    {
      //flush before use
      CheckDisposed();
      // Closing first releases any handle from an earlier Open, so calling Open twice does not
      // leak a native handle.
      Close();

      Tool.Type = comm;
      Tool.Interface = @interface;

      // Assigned before RFP_Open so the delegates passed to native code are the ones kept alive by
      // these fields for the life of the handle.
      _delegateInformationProc = InternalInformationProc;
      _delegateQueryProc = InternalQueryProc;

      // A zero handle means the open failed. ApiCallResult reports the native last error instead
      // of continuing with setup.
      _flashHandle = Api.RFP_Open(device, comm, interfaceName, @interface, (uint)flags, _delegateInformationProc, _delegateQueryProc);
      if (_flashHandle == IntPtr.Zero) return ApiCallResult(GetLastError(), nameof(Open));

      // If setup after opening fails or throws, the handle is force-closed so a half-opened tool
      // is never left behind with connection info set.
      try
      {
        bool r = InternalSetupAfterOpen(device, comm, @interface);
        if (!r) ForceClose();
        return r;
      }
      catch
      {
        ForceClose();
        throw;
      }
    }

    internal bool InternalSetupAfterOpen(DeviceType device, CommType comm, InterfaceType @interface)
    {
      DeviceType = device;
      // The driver callback is stored in a field for the same reason as the other callbacks:
      // native code keeps calling it after SetDrvConfig returns.
      _delegateDriverProc = InternalDriverProc;

      Api.RFP_SetDrvConfig(_flashHandle, 0, _delegateDriverProc);

      CommStatus data;
      // GetCommStatus may fail, but Tool is still filled from the default CommStatus, and the
      // failure is returned as the setup result.
      bool r = GetCommStatus(out data);

      // The meaning of data.Name depends on the transport. For a COM port it is the tool name; for
      // USB and other links it is the serial name.
      if (comm == CommType.ComPort)
      {
        Tool.Name = data.Name;
        Tool.SerialName = "";
        Tool.InterfaceName = @interface.DisplayName();
      }
      else if (comm == CommType.Usb)
      {
        Tool.Name = comm.DisplayName();
        Tool.SerialName = data.Name;
        Tool.InterfaceName = "";
      }
      else
      {
        Tool.Name = comm.DisplayName();
        Tool.SerialName = data.Name;
        Tool.InterfaceName = @interface.DisplayName();
      }

      // A version of 0 means none was reported.
      Tool.HasVersion = data.Version != 0;
      // The tool counts as updated only when an old version was reported (nonzero) and it differs
      // from the current one.
      Tool.IsUpdated = data.OldVersion != 0 && data.Version != data.OldVersion;
      Tool.Version = RfpConvert.UIntToVersionString(data.Version);
      Tool.OldVersion = RfpConvert.UIntToVersionString(data.OldVersion);

      return r;
    }

    /// <summary>
    /// Close the connection with the tool.
    /// </summary>
    /// <param name="closeType">Type of the close.</param>
    public virtual void Close(CloseType closeType = CloseType.Normal)
    {
      // IsOpen goes through Handle, so calling Close on a disposed instance throws
      // ObjectDisposedException instead of closing quietly.
      if (IsOpen)
      {
        ApiCallAlwaysSuccess(Api.RFP_Close(Handle, (uint)closeType), nameof(Close));
        _flashHandle = IntPtr.Zero;
      }

      // Connection info is cleared even when no handle was open, so Tool, DeviceType and Device
      // are always reset after Close.
      ClearConnectionInfo();
    }

    /// <summary>
    /// Forces the close.
    /// </summary>
    internal void ForceClose()
    {
      // Uses the field rather than Handle and ignores the close result, so it works after disposal
      // and from the finalizer without throwing.
      if (_flashHandle == IntPtr.Zero) return;

      // The normal close type is passed here, while Close lets the caller choose the type.
      Api.RFP_Close(_flashHandle, (uint)CloseType.Normal);
      _flashHandle = IntPtr.Zero;
      ClearConnectionInfo();
    }

    /// <summary>
    /// Gets the status of communicator module.
    /// </summary>
    /// <returns></returns>
    internal bool GetCommStatus(out CommStatus data)
    {
      // Initialized so the native side receives an empty name and zero versions if it leaves
      // fields unset.
      NativeType.RFP_CommStatus val = new NativeType.RFP_CommStatus() { name = "", version = 0, version_old = 0, vcc = 0 };
      bool r = ApiCallResult(Api.RFP_GetCommStatus(Handle, ref val), nameof(GetCommStatus));
      data = new CommStatus(val);
      return r;
    }

    /// <summary>
    /// Sets the power supply used for communication with device.
    /// </summary>
    /// <param name="voltage">The voltage.</param>
    /// <returns></returns>
    public virtual bool SetPowerSupply(double voltage)
    {
      return ApiCallResult(Api.RFP_SetPowerSupply(Handle, RfpConvert.VoltageToUInt16(voltage)), nameof(SetPowerSupply));
    }

    /// <summary>
    /// Sets the IO port.
    /// </summary>
    /// <returns></returns>
    public virtual bool SetModePin(UserPort port)
    {
      // Bit n of value and mask maps to pin IOn. For example, IO0 high and IO2 driven low give
      // value 0x01 and set bits 0 and 2 in mask.
      uint value = 0;
      uint mask = 0;
      // In value, a set bit means the pin is not low.
      value |= (uint)(port.IO0.IsLow ? 0 : IOPorts.IO0);
      value |= (uint)(port.IO1.IsLow ? 0 : IOPorts.IO1);
      value |= (uint)(port.IO2.IsLow ? 0 : IOPorts.IO2);
      value |= (uint)(port.IO3.IsLow ? 0 : IOPorts.IO3);
      value |= (uint)(port.IO4.IsLow ? 0 : IOPorts.IO4);
      value |= (uint)(port.IO5.IsLow ? 0 : IOPorts.IO5);

      // In mask, a set bit means the pin is not high impedance, that is, it is driven.
      mask |= (uint)(port.IO0.IsHiZ ? 0 : IOPorts.IO0);
      mask |= (uint)(port.IO1.IsHiZ ? 0 : IOPorts.IO1);
      mask |= (uint)(port.IO2.IsHiZ ? 0 : IOPorts.IO2);
      mask |= (uint)(port.IO3.IsHiZ ? 0 : IOPorts.IO3);
      mask |= (uint)(port.IO4.IsHiZ ? 0 : IOPorts.IO4);
      mask |= (uint)(port.IO5.IsHiZ ? 0 : IOPorts.IO5);

      return ApiCallResult(Api.RFP_SetIO(Handle, value, mask), nameof(SetModePin));
    }

    /// <summary>
    /// Sets the connection information.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="data">The data.</param>
    /// <returns></returns>
    public virtual bool SetConnectInfo(SecurityType type, byte[] data)
    {
      // A null data array throws NullReferenceException before the native call, because
      // data.Length is read first.
      return ApiCallResult(Api.RFP_SetConnectInfo(Handle, (uint) type, data.Length, data), "SetConnectInfo");
    }

    /// <summary>
    /// Gets the default initial baudrate.
    /// </summary>
    /// <value>
    /// The default initial baudrate.
    /// </value>
    public int DefaultInitialBaudrate
    {
      get
      {
        // SWD takes priority over the device type. For RL78 devices the highest supported baudrate
        // is used, and 0 means no default is available.
        if (Tool.Interface == InterfaceType.Swd) return 1500000;
        // RL78 low-pin-count and touch devices use their own baudrate table, and they are checked
        // before the general RL78 family test.
        if (this.DeviceType == DeviceType.RL78LowPin || this.DeviceType == DeviceType.TOUCHIC) return DeviceData.BaudrateRL78LP.Max();
        if (this.DeviceType.IsRL78Family()) return DeviceData.BaudrateRL78.Max();
        return 0;
      }
    }

    /// <summary>
    /// Enable the device to communicate with the flash.
    /// </summary>
    /// <param name="modeEntryType">Type of mode entry.</param>
    /// <param name="initialBaudrate">The initial baudrate.</param>
    /// <param name="flags">The flags.</param>
    /// <param name="connectInfo">The connect information.</param>
    /// <returns></returns>
    public virtual bool Connect(ModeEntryType modeEntryType, int initialBaudrate, ConnectFlags flags, HexBuffer connectInfo)
    {
      return ApiCallResult(Api.RFP_Connect(Handle, (uint)modeEntryType, (uint)initialBaudrate, (uint)flags, connectInfo.Handle), nameof(Connect));
    }

    /// <summary>
    /// Gets the clock information.
    /// </summary>
    /// <param name="data">The ClockInfo.</param>
    public virtual void GetClockInfo(out ClockInfo data)
    {
      NativeType.RFP_ClockInfo item = new NativeType.RFP_ClockInfo();
      ApiCallAlwaysSuccess(Api.RFP_GetClockInfo(Handle, ref item), nameof(GetClockInfo));

      data = new ClockInfo(item);
    }

    /// <summary>
    /// Configure clock with specified base clock, divider and multiplexer.
    /// </summary>
    /// <returns></returns>
    public virtual bool SetupClock(int baseClock, int divider = 0, int multiplexer = 0)
    {
      // The divider and multiplexer default to 0, and the native call receives them as unsigned
      // values.
      return ApiCallResult(Api.RFP_SetupClock(Handle, 0, (uint)baseClock, (uint)divider, (uint)multiplexer), nameof(SetupClock));
    }

    /// <summary>
    /// Gets the baudrate information.
    /// </summary>
    /// <param name="info">The BaudrateInfo.</param>
    /// <returns></returns>
    public virtual IEnumerable<int> GetBaudrateInfo(out BaudrateInfo info)
    {
      NativeType.RFP_BaudrateInfo i = new NativeType.RFP_BaudrateInfo();
      // The native call fills at most 64 baudrates. Their real number is in i.baudNum.
      var baudrateList = new uint[64];

      ApiCallAlwaysSuccess(Api.RFP_GetBaudrateInfo(Handle, ref i, baudrateList), nameof(GetBaudrateInfo));

      info = new BaudrateInfo(i);

      // Trims the list to the reported count. A baudNum above 64 would grow the array and pad it
      // with zero rates.
      Array.Resize(ref baudrateList, (int)i.baudNum);

      // The result is built lazily from the trimmed array, so enumerating it makes no further
      // native calls.
      return baudrateList.Select(s => (int)s);
    }

    /// <summary>
    /// Changes the current baudrate to desired baudrate.
    /// </summary>
    /// <param name="baudrate">The baudrate.</param>
    /// <returns></returns>
    public virtual bool SetupBaudrate(int baudrate)
    {
      return ApiCallResult(Api.RFP_SetupBaudrate(Handle, (uint)baudrate), nameof(SetupBaudrate));
    }

    #region GetDeviceInfo 
    /// <summary>
    /// Gets the device information.
    /// </summary>
    public virtual void GetDeviceInfo()
    {
      // A fresh DeviceInfo replaces any earlier one, so each call queries the device again in
      // full.
      _device = new CaltaTor.FlashProgrammer.DataType.DeviceInfo(this.DeviceType);

      _device.DeviceName = GetDeviceString(DeviceStringType.DeviceName);
      _device.DeviceVersion = GetDeviceString(DeviceStringType.BootVersion);
      _device.DeviceID = GetDeviceString(DeviceStringType.DeviceID);
      _device.DeviceCode = GetDeviceString(DeviceStringType.DeviceCode);

      _device.ExtFlashName = GetDeviceString(DeviceStringType.ExtFlashName);
      // A size of 0 means no external flash, and an empty string is stored so the signature
      // message leaves the size line out.
      var size = (int)GetDeviceInfo(DeviceInfoType.ExtFlashSize);
      _device.ExtFlashSize = size == 0 ? "" : size.ToByteSizeWithUnit();
      _device.ExtFlashManufacturerID = GetDeviceString(DeviceStringType.ExtFlashManufacturerID);
      _device.ExtFlashDeviceType = GetDeviceString(DeviceStringType.ExtFlashDevType);
      _device.ExtFlashDeviceDensity = GetDeviceString(DeviceStringType.ExtFlashDevDensity);

      _device.Protocol = (ProtocolType)GetDeviceInfo(DeviceInfoType.Protocol);
      _device.IDSize = (int)GetDeviceInfo(DeviceInfoType.IDSize);
      _device.PasswordSize = (int)GetDeviceInfo(DeviceInfoType.PasswordSize);
      _device.AuthenticationKeySize = (int)GetDeviceInfo(DeviceInfoType.AuthKeySize);
      _device.OptionKeySize = (int)GetDeviceInfo(DeviceInfoType.OptionKeySize);
      _device.OptionByteSize = (int)GetDeviceInfo(DeviceInfoType.OpbtSize);
      _device.OptionByteExSize = (int)GetDeviceInfo(DeviceInfoType.OpbtExSize);
      
      _device.HasTrustZone = GetDeviceInfo(DeviceInfoType.SupportTrustZone) != 0;
      _device.AuthenticationLevel = (AuthenticationLevelType)GetDeviceInfo(DeviceInfoType.AuthenticationLevel);

      SumTypes checksumType = (SumTypes)GetDeviceInfo(DeviceInfoType.SupportChecksum);
      _device.HasIcuS = GetDeviceInfo(DeviceInfoType.SupportIcuS) != 0;
      _device.IsBiEndian = GetDeviceInfo(DeviceInfoType.SupportBiEndian) != 0;
      _device.HasAccessWindow = GetDeviceInfo(DeviceInfoType.SupportAccessWindow) != 0;
      _device.HasGenericAccessWindowProtection = GetDeviceInfo(DeviceInfoType.SupportGenericAWPR) != 0;
      // Access window flags are available on RL78_C and RL78_C2 protocols and on any device with
      // generic access window protection.
      _device.HasAccessWindowFlags = _device.Protocol == ProtocolType.RL78_C || _device.Protocol == ProtocolType.RL78_C2 || _device.HasGenericAccessWindowProtection;
      _device.HasTrustedMemory = GetDeviceInfo(DeviceInfoType.SupportTrustedMemory) != 0;
      _device.HasSvr = GetDeviceInfo(DeviceInfoType.SupportSvr) != 0;
      _device.HasFlashOption = GetDeviceInfo(DeviceInfoType.SupportOption) != 0;
      _device.SupportHeader = GetDeviceInfo(DeviceInfoType.SupportHeader) != 0;
      _device.SupportExternalMemory = GetDeviceInfo(DeviceInfoType.SupportExternalMemory) != 0;
      
      _device.SupportsBlankCheck = GetDeviceInfo(DeviceInfoType.SupportBlankCheck) != 0;
      _device.SupportsVerifyCommand = GetDeviceInfo(DeviceInfoType.SupportVerifyCommand) != 0;
      _device.SupportsReadCommand = GetDeviceInfo(DeviceInfoType.SupportRead) != 0;
      // RX devices never offer blank check over a range, even when they support blank check on
      // whole areas.
      _device.SupportsRangeBlankCheck = _device.SupportsBlankCheck && this.DeviceType != DeviceType.RX;
      // SupportChecksum is a bit mask. Each nonzero SumTypes flag that is set becomes a supported
      // type, and the first in enum order is the default. When the mask is 0, both properties keep
      // their defaults.
      if (checksumType != 0)
      {
        _device.SupportsChecksumTypes = Enum.GetValues<SumTypes>().Where(s => s != 0 && checksumType.HasFlag(s)).ToArray();
        _device.DefaultChecksumType = _device.SupportsChecksumTypes.First();
      }

      // Memory must be registered before options are worked out, because
      // GetDeviceSupportedFlashOptions reads Memory.HasLockBit and Memory.HasOtp.
      _device.RegisterMemoryInfo(GetMemoryInfo());
      GetDeviceSupportedFlashOptions();
    }

    internal void GetDeviceSupportedFlashOptions()
    {
      // Without flash option support, SupportedProtectFlags and SupportedFlashOptions are never
      // assigned and keep their defaults.
      if (!_device.HasFlashOption) return;

      List<ProtectFlags> spFlags = new List<ProtectFlags>();
      if (this.DeviceType == FlashProgrammer.DeviceType.RH850 || this.DeviceType == FlashProgrammer.DeviceType.RL78C)
        spFlags.Add(ProtectFlags.IDAuthentication);
      if (this.DeviceType == FlashProgrammer.DeviceType.RH850 || this.DeviceType == FlashProgrammer.DeviceType.RL78 || this.DeviceType == FlashProgrammer.DeviceType.RL78C)
      {
        spFlags.Add(ProtectFlags.Erase);
        spFlags.Add(ProtectFlags.Write);
      }
      if (this.DeviceType == FlashProgrammer.DeviceType.RH850)
        spFlags.Add(ProtectFlags.Read);
      if (this.DeviceType == FlashProgrammer.DeviceType.RL78 || this.DeviceType == FlashProgrammer.DeviceType.RL78C)
        spFlags.Add(ProtectFlags.BootArea);

      // TrustZone type 1 and type 2 are handled as alternatives, and type 1 wins if both are
      // reported.
      if (_device.HasTrustZoneType1)
        spFlags.Add(ProtectFlags.ChipErase);
      else if (_device.HasTrustZoneType2)
      {
        spFlags.Add(ProtectFlags.ChipErase);
        spFlags.Add(ProtectFlags.AuthLevel2);
        spFlags.Add(ProtectFlags.AuthLevel1);
        spFlags.Add(ProtectFlags.LockBootTransition);
      }

      if (this.DeviceType == FlashProgrammer.DeviceType.RH850 || this.DeviceType == FlashProgrammer.DeviceType.RL78C)
        spFlags.Add(ProtectFlags.Connect);
      if (_device.Protocol == ProtocolType.RL78_D)
        spFlags.Add(ProtectFlags.TestMode);
      if (_device.HasIcuS)
        spFlags.Add(ProtectFlags.IcuS);
      
      _device.SupportedProtectFlags = spFlags;

      List<OptionDataType> spOptions = new List<OptionDataType>();
      // Protect appears as an option only when at least one protect flag applies to this device.
      if (_device.SupportedProtectFlags.Any())
        spOptions.Add(OptionDataType.Protect);
      if (_device.HasAccessWindow)
      {
        spOptions.Add(OptionDataType.AccessWindow);
        if (_device.HasAccessWindowFlags)
          spOptions.Add(OptionDataType.AccessWindowFlags);
      }

      // Option byte, ID and password options are offered only for RH850, and only for sizes the
      // device reports as nonzero.
      if (_device.Type == FlashProgrammer.DeviceType.RH850)
      {
        if (_device.OptionByteSize > 0)
          spOptions.Add(OptionDataType.OptionByte);
        if (_device.OptionByteExSize > 0)
          spOptions.Add(OptionDataType.OptionByteEx);
        if (_device.IDSize > 0)
          spOptions.Add(OptionDataType.ID);
        if (_device.PasswordSize > 0)
        {
          spOptions.Add(OptionDataType.Cfpw);
          spOptions.Add(OptionDataType.Dfpw);
        }
      }

      if (_device.Memory.HasLockBit)
        spOptions.Add(OptionDataType.LockBit);
      if (_device.Memory.HasOtp)
        spOptions.Add(OptionDataType.Otp);

      if (_device.HasTrustZoneType1)
      {
        spOptions.Add(OptionDataType.Dlm);

        spOptions.Add(OptionDataType.Boundary);

        spOptions.Add(OptionDataType.SecKey);
        spOptions.Add(OptionDataType.NonSecKey);
        spOptions.Add(OptionDataType.RmaKey);
      }
      else if (_device.HasTrustZoneType2)
      {
        spOptions.Add(OptionDataType.Dlm);

        spOptions.Add(OptionDataType.Boundary);
        spOptions.Add(OptionDataType.AL2Key);
        spOptions.Add(OptionDataType.AL1Key);
        spOptions.Add(OptionDataType.RmaKey);
        // RA8x2 devices have four OEM root keys and CPU flags. Other type 2 devices have one root
        // key with flags, plus an option lock bit.
        if (_device.IsRA8x2)
        {
          spOptions.Add(OptionDataType.OemRootKey0);
          spOptions.Add(OptionDataType.OemRootKey1);
          spOptions.Add(OptionDataType.OemRootKey2);
          spOptions.Add(OptionDataType.OemRootKey3);
        }
        else
        {
          spOptions.Add(OptionDataType.OemRootKey0);
          spOptions.Add(OptionDataType.OemRootKeyFlags);
        }
        if (!_device.IsRA8x2)
          spOptions.Add(OptionDataType.OptionLockBit);
        spOptions.Add(OptionDataType.ArcConfig);
        spOptions.Add(OptionDataType.CodeCertificate);
        spOptions.Add(OptionDataType.KeyCertificate);
        if (_device.IsRA8x2)
        {
          spOptions.Add(OptionDataType.CpuFlags);
        }
      }

      // RL78_C2 gets the RL78_C options and then its own BTBLS options below.
      if (_device.Protocol is ProtocolType.RL78_C or ProtocolType.RL78_C2)
      {
        spOptions.Add(OptionDataType.ReadProtection);
        spOptions.Add(OptionDataType.ReadProtectionFlags);
        spOptions.Add(OptionDataType.ExtraOption);
        spOptions.Add(OptionDataType.ExtraOptionFlags);
      }
      if (_device.Protocol == ProtocolType.RL78_C2)
      {
        spOptions.Add(OptionDataType.BTBLS);
        spOptions.Add(OptionDataType.BTBLSFlags);
      }

      _device.SupportedFlashOptions = spOptions;
    }

    /// <summary>
    /// Gets the string about the device.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    internal string GetDeviceString(DeviceStringType type)
    {
      // The native call writes into a 128-character buffer.
      StringBuilder buffer = new StringBuilder(128);
      ApiCallAlwaysSuccess(Api.RFP_GetDeviceString(Handle, (uint)type, buffer), nameof(GetDeviceString));

      return buffer.ToString();
    }

    /// <summary>
    /// Gets the value of the specific device property.
    /// </summary>
    /// <param name="type">The device type.</param>
    /// <returns></returns>
    internal uint GetDeviceInfo(DeviceInfoType type)
    {
      ApiCallAlwaysSuccess(Api.RFP_GetDeviceInfo(Handle, (uint)type, out uint r), nameof(GetDeviceInfo));
      return r;
    }

    /// <summary>
    /// Gets the memory information.
    /// </summary>
    /// <returns></returns>
    internal IEnumerable<MemoryAreaInfo> GetMemoryInfo()
    {
      NativeType.RFP_MemoryAreaInfo[] m = new NativeType.RFP_MemoryAreaInfo[64];
      // Returns a count, with the status read from GetLastError. At most 64 areas fit in the
      // array.
      var count = Api.RFP_GetMemoryInfo(Handle, m);
      ApiCallAlwaysSuccess(GetLastError(), nameof(GetMemoryInfo));

      var r = new List<MemoryAreaInfo>();
      for (int i = 0; i < count; i++)
      {
        NativeType.RFP_MemoryAreaInfo v = m[i];
        r.Add(new MemoryAreaInfo(v));
      }

      return r;
    }
    #endregion

    /// <summary>
    /// Gets the signature message.
    /// </summary>
    public virtual string[] GetSignatureMessage(bool withKeyInformation = false)
    {
      List<string> result = new List<string>();
      string indent = "    ";
      result.Add("Signature:");
      
      // Device throws InvalidOperationException when GetDeviceInfo has not run since the last
      // open.
      if (!Device.DeviceName.IsNullOrWhiteSpace())
        result.Add(indent + "Device: " + Device.DeviceName);
      if (!Device.DeviceVersion.IsNullOrWhiteSpace())
        result.Add(indent + "Boot Firmware Version: " + Device.DeviceVersion);
      if (!Device.DeviceID.IsNullOrWhiteSpace())
        result.Add(indent + "Device Unique ID: " + Device.DeviceID);
      if (!Device.DeviceCode.IsNullOrWhiteSpace())
        result.Add(indent + "Device Code: " + Device.DeviceCode);

      if (Device.HasExternalFlashDevice)
      {
        result.Add(indent + "External Flash Info: ");
        if (!Device.ExtFlashName.IsNullOrWhiteSpace())
          result.Add(indent + indent + "Device name: " + Device.ExtFlashName);
        if (!Device.ExtFlashSize.IsNullOrWhiteSpace())
          result.Add(indent + indent + "Size: " + Device.ExtFlashSize);
        if (!Device.ExtFlashManufacturerID.IsNullOrWhiteSpace())
          result.Add(indent + indent + "Manufacturer ID: " + Device.ExtFlashManufacturerID);
        if (!Device.ExtFlashDeviceType.IsNullOrWhiteSpace())
          result.Add(indent + indent + "Device type: " + Device.ExtFlashDeviceType);
        if (!Device.ExtFlashDeviceDensity.IsNullOrWhiteSpace())
          result.Add(indent + indent + "Device density: " + Device.ExtFlashDeviceDensity);
      }

      // The caller's own setting is given back after the reads, also when one of them throws.
      bool suppressInformationEvent = SuppressInformationEvent;
      try
      {
        if (Device.HasTrustZoneType1)
        {
          // Information events are muted during these reads so that showing the signature fires no
          // begin, end or progress events.
          SuppressInformationEvent = true;
          result.Add(indent + "Current state: " + ReadState().DisplayName());
          result.Add(indent + "SECDBG Key Injection: " + HasStateKeyInDevice(OptionDataType.SecKey).ToYesNoString());
          result.Add(indent + "NONSECDBG Key Injection: " + HasStateKeyInDevice(OptionDataType.NonSecKey).ToYesNoString());
          result.Add(indent + "RMA Key Injection: " + HasStateKeyInDevice(OptionDataType.RmaKey).ToYesNoString());
          SuppressInformationEvent = suppressInformationEvent;
        }
        if (Device.HasTrustZoneType2)
        {
          SuppressInformationEvent = true;
          result.Add(indent + "Current state: " + ReadState().DisplayName());
          result.Add($"{indent}Current Authentication Level: {Device.AuthenticationLevel}");
          result.Add(indent + "AL2 Key Injection: " + HasStateKeyInDevice(OptionDataType.AL2Key).ToYesNoString());
          result.Add(indent + "AL1 Key Injection: " + HasStateKeyInDevice(OptionDataType.AL1Key).ToYesNoString());
          result.Add(indent + "RMA Key Injection: " + HasStateKeyInDevice(OptionDataType.RmaKey).ToYesNoString());
          SuppressInformationEvent = suppressInformationEvent;
        }
        // Unlike the blocks around it, these reads run without suppressing information events.
        if (withKeyInformation && Device.HasTrustZone)
        {
          result.Add(indent + "BLANK Key Injection: " + HasStateKeyInDevice(OptionDataType.BlankKey).ToYesNoString());
          result.Add(indent + "RMA ACK Key Injection: " + HasStateKeyInDevice(OptionDataType.RmaAckKey).ToYesNoString());
        }

        if (Device.IsRA8x2)
        {
          SuppressInformationEvent = true;
          result.Add(indent + "OEM Root Public Key 0 Injection: " + HasStateKeyInDevice(OptionDataType.OemRootKey0).ToYesNoString());
          result.Add(indent + "OEM Root Public Key 1 Injection: " + HasStateKeyInDevice(OptionDataType.OemRootKey1).ToYesNoString());
          result.Add(indent + "OEM Root Public Key 2 Injection: " + HasStateKeyInDevice(OptionDataType.OemRootKey2).ToYesNoString());
          result.Add(indent + "OEM Root Public Key 3 Injection: " + HasStateKeyInDevice(OptionDataType.OemRootKey3).ToYesNoString());
          SuppressInformationEvent = suppressInformationEvent;
        }
      }
      finally
      {
        SuppressInformationEvent = suppressInformationEvent;
      }

      return result.ToArray();
    }

    /// <summary>
    /// Gets the size of the memory.
    /// </summary>
    public virtual string[] GetMemorySizeMessage()
    {
      List<string> result = new List<string>();
      string indent = "    ";
      result.Add("Memory Info:");
      foreach (var memory in Device.Memory.Areas)
      {
        // Addresses are formatted as 8-digit hex. For example, 0 to 3FFFF prints as "00000000 -
        // 0003FFFF".
        result.Add($"{indent}{memory.StartAddress:X8} - {memory.EndAddress:X8}: {memory.DisplayName} (Block Size: {memory.BlockSize.ToByteSizeWithUnit()})");
      }

      return result.ToArray();
    }

    /// <summary>
    /// Sets the HexBuffer address ranges.
    /// </summary>
    /// <param name="hexBuffer">The HexBuffer.</param>
    /// <returns></returns>
    public virtual bool CheckAreaOver(HexBuffer hexBuffer)
    {
      return ApiCallResult(Api.RFP_CheckAreaOver(Handle, hexBuffer.Handle), nameof(CheckAreaOver));
    }

    /// <summary>
    /// Confirm the erased state of the specific area of the flash.
    /// </summary>
    /// <param name="area">The area.</param>
    /// <param name="blank">if set to <c>true</c> [blank].</param>
    /// <param name="readProtected">if set to <c>true</c> [read protected].</param>
    /// <returns></returns>
    public virtual bool BlankCheck(AreaType area, out bool blank, out bool readProtected)
    {
      uint r;
      // Native result: 0 means not blank, nonzero means blank, and 2 means blank reported together
      // with read protection.
      bool ret = ApiCallResult(Api.RFP_BlankCheck(Handle, area, 0, out r), nameof(BlankCheck));
      blank = r != 0;
      readProtected = r == 2;
      return ret;
    }

    /// <summary>
    /// Confirm the erased state of the specific area of the flash.
    /// </summary>
    /// <param name="range">The AddressRange.</param>
    /// <param name="blank">if set to <c>true</c> [blank].</param>
    /// <returns></returns>
    public virtual bool BlankCheck(AddressRange range, out bool blank)
    {
      uint r;
      bool ret = ApiCallResult(Api.RFP_RangeBlankCheck(Handle, range.Start, range.End, 0, out r), nameof(BlankCheck));
      blank = r != 0;
      return ret;
    }

    /// <summary>
    /// Automatics the procedure by using one function.
    /// </summary>
    /// <param name="subAction">The sub action.</param>
    /// <param name="buffer">The HexBuffer.</param>
    /// <param name="range">The AddressRange.</param>
    /// <param name="checksumType">Type of the sum.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public virtual bool AutoProcedure(AutoProcedureActions subAction, HexBuffer buffer, IEnumerable<AddressRange> range, SumTypes checksumType, AutoProcedureFlags flags = AutoProcedureFlags.None)
    {
      // The converter turns the ranges into a count and parallel start and end lists for the
      // native call.
      AddressRangeConverter rangeResult = new AddressRangeConverter(range);
      return ApiCallResult(Api.RFP_AutoProcedure(Handle, subAction, buffer.Handle, rangeResult.Count, rangeResult.StartList, rangeResult.EndList, checksumType, (uint)flags), nameof(AutoProcedure));
    }

    /// <summary>
    /// Erases the device flash memory.
    /// </summary>
    /// <param name="area">The area.</param>
    /// <returns></returns>
    public virtual bool Erase(AreaType area)
    {
      return ApiCallResult(Api.RFP_Erase(Handle, area, 0), nameof(Erase));
    }

    /// <summary>
    /// Write HexBuffer to the flash memory.
    /// </summary>
    /// <param name="buffer">The HexBuffer.</param>
    /// <param name="range">The AddressRange.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public virtual bool Write(HexBuffer buffer, IEnumerable<AddressRange> range, FlashFlags flags = FlashFlags.None)
    {
      AddressRangeConverter rangeResult = new AddressRangeConverter(range);
      return ApiCallResult(Api.RFP_RangeWriteArray(Handle, buffer.Handle, rangeResult.Count, rangeResult.StartList, rangeResult.EndList, (uint)flags), nameof(Write));
    }

    /// <summary>
    /// Reads the flash memory to HexBuffer.
    /// </summary>
    /// <param name="hexBuffer">The HexBuffer.</param>
    /// <param name="area">The area.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public virtual bool Read(HexBuffer hexBuffer, AreaType area, ReadFlags flags = ReadFlags.None)
    {
      return ApiCallResult(Api.RFP_Read(Handle, hexBuffer.Handle, area, (uint)flags), nameof(Read));
    }

    /// <summary>
    /// Reads from the flash memory to the HexBuffer.
    /// </summary>
    /// <param name="buffer">The HexBuffer.</param>
    /// <param name="range">The AddressRange.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public bool Read(HexBuffer buffer, AddressRange range, ReadFlags flags = ReadFlags.None)
    {
      return Read(buffer, new[] { range }, flags);
    }

    /// <summary>
    /// Reads from the flash memory to the HexBuffer.
    /// </summary>
    /// <param name="range">The AddressRange.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public virtual bool Read(HexBuffer hexBuffer, IEnumerable<AddressRange> range, ReadFlags flags = ReadFlags.None)
    {
      AddressRangeConverter rangeResult = new AddressRangeConverter(range);
      return ApiCallResult(Api.RFP_RangeReadArray(Handle, hexBuffer.Handle, rangeResult.Count, rangeResult.StartList, rangeResult.EndList, (uint)flags), nameof(Read));
    }

    /// <summary>
    /// Writes HexBuffer to the device option.
    /// </summary>
    /// <param name="hexBuffer">The HexBuffer.</param>
    /// <param name="type">The type.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public virtual bool WriteDeviceOption(HexBuffer hexBuffer, OptionDataType type, WriteDeviceOptionFlags flags = WriteDeviceOptionFlags.None)
    {
      return ApiCallResult(Api.RFP_WriteDeviceOption(Handle, hexBuffer.Handle, type, (uint)flags), nameof(WriteDeviceOption));
    }

    /// <summary>
    /// Reads device option to HexBuffer.
    /// </summary>
    /// <param name="hexBuffer">The HexBuffer.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    public virtual bool ReadDeviceOption(HexBuffer hexBuffer, OptionDataType type)
    {
      return ApiCallResult(Api.RFP_ReadDeviceOption(Handle, hexBuffer.Handle, type, 0), nameof(ReadDeviceOption));
    }

    /// <summary>
    /// Verifies the device option.
    /// </summary>
    /// <param name="hexBuffer">The HexBuffer.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    public virtual bool VerifyDeviceOption(HexBuffer hexBuffer, OptionDataType type)
    {
      return ApiCallResult(Api.RFP_VerifyDeviceOption(Handle, hexBuffer.Handle, type, 0), nameof(VerifyDeviceOption));
    }

    /// <summary>
    /// Write the device lifecycle state
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="doNotRestrictTransition"></param>
    /// <returns></returns>
    public virtual void WriteState(DlmStateType state, bool doNotRestrictTransition = false)
    {
      using var hData = new HexBuffer();
      hData.SetOption(OptionDataType.Dlm, (uint)state);
      // Flag 1 asks the native layer not to restrict the lifecycle transition. 0 keeps the default
      // checks.
      WriteDeviceOption(hData, OptionDataType.Dlm, (WriteDeviceOptionFlags)(doNotRestrictTransition ? 1 : 0));
    }

    /// <summary>
    /// Reads the lifecycle state from device.
    /// </summary>
    /// <returns></returns>
    public virtual DlmStateType ReadState()
    {
      using var hData = new HexBuffer();
      ReadDeviceOption(hData, OptionDataType.Dlm);
      // The returned state is taken from the buffer even if the read above reported failure
      // without throwing.
      hData.GetOption(OptionDataType.Dlm, out uint r);
      return (DlmStateType)r;
    }

    /// <summary>
    /// Checks the key had inject in device
    /// </summary>
    public virtual bool HasStateKeyInDevice(OptionDataType option)
    {
      try
      {
        using var hData = new HexBuffer();
        // Verifying against an empty buffer serves as a presence check for the key. A verify
        // mismatch error is treated as "not injected".
        return VerifyDeviceOption(hData, option);
      }
      catch (RfpException ex)
      {
        if (ex.ErrorCode == ApiErrorCode.DevVerify)
          return false;
        // Any other native error still propagates, so a communication failure is not reported as a
        // missing key.
        throw;
      }
    }

    /// <summary>
    /// SWAS Recover
    /// </summary>
    public virtual bool SwasRecover()
    {
      return BootCommand(BootCommandType.SwasRecover);
    }

    /// <summary>
    /// Boots the command.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    internal bool BootCommand(BootCommandType type)
    {
      return ApiCallResult(Api.RFP_BootCommand(Handle, type, 0), nameof(BootCommand));
    }

    /// <summary>
    /// Copies the range of HexBuffer1 to another HexBuffer2.
    /// </summary>
    /// <param name="hexBuffer1">The HexBuffer1.</param>
    /// <param name="hexBuffer">The HexBuffer2.</param>
    /// <param name="range">The AddressRange.</param>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public virtual bool WriteToHexBuffer(HexBuffer hexBuffer1, HexBuffer hexBuffer, IEnumerable<AddressRange> range, FlashFlags flags = FlashFlags.None)
    {
      AddressRangeConverter rangeResult = new AddressRangeConverter(range);
      return ApiCallResult(Api.RFP_RangeCopyHex(Handle, hexBuffer1.Handle, hexBuffer.Handle, rangeResult.Count, rangeResult.StartList, rangeResult.EndList, (uint)flags), nameof(WriteToHexBuffer));
    }

    /// <summary>
    /// Veirfy device has default initial baudrate.
    /// </summary>
    /// <returns></returns>
    public virtual bool HasDefaultInitialBaudrate()
    {
      return this.DeviceType.IsRL78Family() || Tool.Interface == InterfaceType.Swd;
      
    }

    /// <summary>
    /// Setups the external loader.
    /// </summary>
    /// <param name="loaderFileName">Name of the loader file.</param>
    /// <param name="parameter">The parameter.</param>
    /// <returns></returns>
    public virtual bool SetupExternalLoader(string loaderFileName, string parameter)
    {
      return ApiCallResult(Api.RFP_SetupExternalLoader(Handle, loaderFileName, parameter), nameof(SetupExternalLoader));
    }

    /// <summary>
    /// Gets the external loader information.
    /// </summary>
    /// <param name="loaderFileName">Name of the loader file.</param>
    /// <returns></returns>
    public virtual string[] GetExternalLoaderInfo(string loaderFileName)
    {
      NativeType.RFP_ExternalLoaderInfo info = new NativeType.RFP_ExternalLoaderInfo();
      ApiCallAlwaysSuccess(Api.RFP_GetExternalLoaderInfo(Handle, loaderFileName, ref info), nameof(GetExternalLoaderInfo));
      var result = new ExternalLoaderInfo(info);

      List<string> re = new List<string>();
      string indent = "    ";
      re.Add("External loader information:");
      re.Add(indent + "Name: " + result.Name);
      re.Add(indent + "Loader file name: " + result.LoaderFileName);
      re.Add(indent + "Device name: " + result.DeviceName);
      re.Add(indent + "Start address: 0x" + result.StartAddress.ToHexString(8));
      re.Add(indent + "External memory name: " + result.ExternalMemoryName);
      re.Add(indent + "External memory size: 0x" + result.ExternalMemorySize.ToHexString(8));
      re.Add(indent + "Write unit: 0x" + result.WriteUnit.ToHexString(8));
      re.Add(indent + "Sector: [Size : Count]");
      // Each sector entry is printed as hex size and decimal count. For example, Item1 0x1000 with
      // Item2 16 prints "Sector0: [0x00001000:16]".
      for (int i = 0; i < result.Sector.Count; i++)
      {
        re.Add($"{indent}{indent}Sector{i}: [0x{result.Sector[i].Item1.ToHexString(8)}:{result.Sector[i].Item2}]");
      }

      return re.ToArray();
    }

    /// <summary>
    /// Gets the external loader name list.
    /// </summary>
    /// <returns></returns>
    public virtual string[] GetExternalLoaderNameList()
    {
      List<string> re = new List<string>();
      NativeType.RFP_ExternalLoaderInfo[] info = new NativeType.RFP_ExternalLoaderInfo[256];
      // Up to 256 loaders can be listed, and the status is read from GetLastError because the call
      // returns a count.
      uint count = Api.RFP_GetExternalLoaderList(Handle, 256, info);
      ApiCallAlwaysSuccess(GetLastError(), nameof(GetExternalLoaderNameList));
      re.Add("[External loader name]");
      for (int i = 0; i < count; i++)
      {
        var name = info[i].name;
        // A null name becomes an empty line so the list keeps one entry per loader.
        re.Add(name ?? "");
      }

      return re.ToArray();
    }
  }
}
