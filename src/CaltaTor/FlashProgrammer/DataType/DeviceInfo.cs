using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Device capabilities. Most setters are internal, so only this library fills them in.
    /// </summary>
    public class DeviceInfo
    {
        #region Accessible from Public API
        /// <summary>
        /// Device name (assigned by the controller)
        /// </summary>
        public string DeviceName { get; internal set; } = "";
        /// <summary>
        /// Device version (in machine-readable format)
        /// </summary>
        public string DeviceVersion { get; internal set; } = "";
        /// <summary>
        /// Device ID (in machine-readable format)
        /// </summary>
        public string DeviceID { get; internal set; } = "";

        public string DeviceCode { get; internal set; } = "";

        /// <summary>
        /// External flash device name, size text, manufacturer ID, type and density; empty when
        /// the device reports none.
        /// </summary>
        public string ExtFlashName { get; internal set; } = "";
        public string ExtFlashSize { get; internal set; } = "";
        public string ExtFlashManufacturerID { get; internal set; } = "";
        public string ExtFlashDeviceType { get; internal set; } = "";
        public string ExtFlashDeviceDensity { get; internal set; } = "";

        /// <summary>
        /// True when the device reports an external flash name or size.
        /// </summary>
        public bool HasExternalFlashDevice => !ExtFlashName.IsNullOrWhiteSpace() || !ExtFlashSize.IsNullOrWhiteSpace();
        /// <summary>
        /// These start as empty lists, so callers never see null before the values are set.
        /// </summary>
        public IEnumerable<SumTypes> SupportsChecksumTypes { get; internal set; } = new List<SumTypes>();
        public IEnumerable<OptionDataType> SupportedFlashOptions { get; internal set; } = new List<OptionDataType>();
        public IEnumerable<ProtectFlags> SupportedProtectFlags { get; internal set; } = new List<ProtectFlags>();

        public DeviceInfo(DeviceType type)
        {
            Type = type;
        }
        #endregion

        #region Accessible within library
        /// <summary>
        /// Device type
        /// </summary>
        public DeviceType Type { get; }

        /// <summary>
        /// Communications protocol
        /// </summary>
        public ProtocolType Protocol { get; internal set; }

        /// <summary>
        /// The length of the ID code in the authentication information.
        /// </summary>
        public int IDSize { get; internal set; }
        /// <summary>
        /// Unique code length
        /// </summary>
        public int PasswordSize { get; internal set; }
        /// <summary>
        /// The length of the Authentication code
        /// </summary>
        public int AuthenticationKeySize { get; internal set; }
        /// <summary>
        /// The length of the key in the data passed to the OptionByteKeyWrite command.
        /// </summary>
        public int OptionKeySize { get; internal set; }
        /// <summary>
        /// Size of the data passed to the OptionByteKeyWrite command.
        /// </summary>
        public int OptionByteSize { get; internal set; }
        /// <summary>
        /// Size of the data passed to the OptionByteKeyWriteEx command.
        /// </summary>
        public int OptionByteExSize { get; internal set; }

        public bool HasTrustZone { get; internal set; }

        /// <summary>
        /// TrustZone type 1 is the RA6TZ protocol (SecKey, NonSecKey, RmaKey).
        /// </summary>
        public bool HasTrustZoneType1 => HasTrustZone && Protocol == ProtocolType.RA6TZ;

        /// <summary>
        /// TrustZone type 2 is the later RA protocols (AL1/AL2 keys, OEM root keys).
        /// </summary>
        public bool HasTrustZoneType2 => HasTrustZone && Protocol is ProtocolType.RA8_A or ProtocolType.RA6E2 or ProtocolType.RA8_B or ProtocolType.RA4L1 or ProtocolType.RA2L2;

        /// <summary>
        /// RA8x2 devices speak the RA8_B protocol.
        /// </summary>
        public bool IsRA8x2 => Protocol == ProtocolType.RA8_B;

        public AuthenticationLevelType AuthenticationLevel { get; internal set; }
        /// <summary>
        /// True when at least one checksum type is listed.
        /// </summary>
        public bool HasChecksum => SupportsChecksumTypes.Any();
        public bool HasIcuS { get; internal set; }
        public bool IsBiEndian { get; internal set; }
        public bool HasAccessWindow { get; internal set; }
        public bool HasAccessWindowFlags { get; internal set; }
        public bool HasTrustedMemory { get; internal set; }
        public bool HasGenericAccessWindowProtection { get; internal set; }
        public bool HasSvr { get; internal set; }
        public bool SupportHeader { get; internal set; }
        public bool SupportExternalMemory { get; internal set; }
        /// <summary>
        /// Derived from Protocol, not stored, so it follows any change of Protocol.
        /// </summary>
        public bool HasSwasRecover => Protocol == ProtocolType.RH850_2B;
        public bool HasFlashOption { get; internal set; }
        public bool SupportsBlankCheck { get; internal set; }
        public bool SupportsVerifyCommand { get; internal set; }
        public bool SupportsReadCommand { get; internal set; }

        public int SvrSize { get; internal set; }
        public uint SvrAddress { get; internal set; }

        public bool SupportsRangeBlankCheck { get; internal set; }

        public SumTypes DefaultChecksumType { get; internal set; }

        /// <summary>
        /// Null until RegisterMemoryInfo is called. The alignment and split helpers read it.
        /// </summary>
        public MemoryInfo Memory { get; internal set; }

        /// <summary>
        /// Replaces any earlier memory info and passes this device to it.
        /// </summary>
        public void RegisterMemoryInfo(IEnumerable<MemoryAreaInfo> areas)
        {
            Memory = new MemoryInfo(areas, this);
        }

        #endregion
    }
}
