/*
 * Derives per-area capabilities for one device from its protocol, device type and device-level
 * flags, then answers address and area queries against that area list. The constructor is the only
 * place the derivation runs. It walks Areas once, sets HasLockBit and HasOtp when any area carries
 * those attributes, and writes each area's display name, blank-check and checksum support, and
 * range-checksum unit back onto that area object. Every address-based lookup goes through
 * GetAreaInfo, which takes the first area whose range contains the address, so overlapping ranges
 * resolve to whichever comes first in Areas. Assigning Areas later does not rerun the derivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaTor.FlashProgrammer;

namespace CaltaTor.FlashProgrammer.DataType
{
    public class MemoryInfo
    {
        private readonly DeviceInfo _deviceInfo;

        public IEnumerable<MemoryAreaInfo> Areas { get; set; }

        /// <summary>
        /// The constructor sets this to true when at least one area has the Lockbit attribute flag;
        /// it stays false otherwise.
        /// </summary>
        public bool HasLockBit { get; internal set; }

        /// <summary>
        /// The constructor sets this to true when at least one area has the Otp attribute flag.
        /// </summary>
        public bool HasOtp { get; internal set; }

        public MemoryInfo(IEnumerable<MemoryAreaInfo> areas, DeviceInfo deviceInfo)
        {
            Areas = areas;
            // This must be assigned before the loop, because GetAreaDisplayName,
            // SupportsBlankCheckArea, SupportsCheckSumArea and GetRangeCheckSumAlignSize all read
            // it.
            _deviceInfo = deviceInfo;
            foreach (var area in Areas)
            {
                if (area.Attribute.HasFlag(MemoryAttributeTypes.Lockbit))
                {
                    HasLockBit = true;
                }
                if (area.Attribute.HasFlag(MemoryAttributeTypes.Otp))
                {
                    HasOtp = true;
                }
                area.Name = GetAreaDisplayName(area.Area);
                area.SupportsBlankCheck = SupportsBlankCheckArea(area.Area);
                area.SupportsCheckSum = SupportsCheckSumArea(area.Area);
                // GetRangeCheckSumAlignSize checks checksum support again on its own and returns 0
                // where checksum is not supported.
                area.RangeCheckSumUnitSize = GetRangeCheckSumAlignSize(area);
                // A data flash area, ExtraData1 included, that supports neither erase nor write
                // gets blank check and checksum turned off and its unit set to 0. This runs after
                // the three assignments above, so it overrides them.
                if (area.Area.IsDataFlash() && (!area.SupportsErase && !area.SupportsWrite))
                {
                    area.SupportsBlankCheck = false;
                    area.SupportsCheckSum = false;
                    area.RangeCheckSumUnitSize = 0;
                }
            }
        }

        public AreaType GetAreaType(AddressRange addressRange)
        {
            // Only the range's start address decides the type, so a range running past the end of
            // its area still reports the area that holds its start.
            var areaInfo = GetAreaInfo(addressRange.Start);
            return areaInfo.Area;
        }

        public IEnumerable<AreaType> GetAreaTypes(IEnumerable<AddressRange> addressRanges)
        {
            // Collects distinct area types in first-seen order. For example, ranges in Code1,
            // Data1 and Code1 give [Code1, Data1].
            var list = new List<AreaType>();
            foreach (var addressRange in addressRanges)
            {
                var type = GetAreaType(addressRange);
                if (!list.Contains(type))
                {
                    list.Add(type);
                }
            }
            return list;
        }
       
        public MemoryAreaInfo GetAreaInfo(uint address)
        {
            // Enumerable.First throws InvalidOperationException when no area contains the address,
            // so every address-based getter in this class throws for an address outside all areas.
            return Areas.First(s => s.Range.Contains(address));
        }

        public AddressRange GetAddress(AreaType areaType)
        {
            // Every area of the requested type is turned into address ranges and passed through
            // SortAndMerge, and only the first resulting range is returned. First throws if the
            // device has no area of that type.
            return Areas.Where(s => s.Area == areaType).ToAddressRange().SortAndMerge().First();
        }

        public int GetEraseUnitSize(uint address)
        {
            var areaInfo = GetAreaInfo(address);
            return areaInfo.EraseUnitSize;
        }

        public int GetWriteUnitSize(uint address)
        {
            var areaInfo = GetAreaInfo(address);
            return areaInfo.WriteUnitSize;
        }

        public int GetCheckSumUnitSize(uint address)
        {
            var areaInfo = GetAreaInfo(address);
            // This is 0 where checksum is unsupported, and also for a data flash area that is
            // neither erasable nor writable, as set in the constructor.
            return areaInfo.RangeCheckSumUnitSize;
        }

        public string GetAreaDisplayName(AddressRange address)
        {
            var areaInfo = GetAreaInfo(address.Start);
            return areaInfo.Name;
        }

        public string GetAreaDisplayName(AreaType areaType)
        {
            // RH850_2A and RH850_2B number both boot areas and other areas, any other non-RL78
            // device numbers areas but not boot areas, and RL78-family devices number neither. For
            // example, Code2 gives "Code Flash 2" on RH850_2A but "Code Flash" on an RL78 device,
            // and UserBoot1 gives "User Boot Area" on anything other than RH850_2A and RH850_2B.
            bool hasBootArea = false;
            bool hasAreaNo = false;
            if (_deviceInfo.Protocol == ProtocolType.RH850_2A ||
                _deviceInfo.Protocol == ProtocolType.RH850_2B)
            {
                hasBootArea = true;
                hasAreaNo = true;
            }
            else if (!_deviceInfo.Type.IsRL78Family())
            {
                hasAreaNo = true;
            }
            switch (areaType)
            {
                case AreaType.Code1: return hasAreaNo ? "Code Flash 1" : "Code Flash";
                case AreaType.Code2: return hasAreaNo ? "Code Flash 2" : "Code Flash";
                case AreaType.Code3: return hasAreaNo ? "Code Flash 3" : "Code Flash";
                case AreaType.Code4: return hasAreaNo ? "Code Flash 4" : "Code Flash";
                case AreaType.Data1: return hasAreaNo ? "Data Flash 1" : "Data Flash";
                case AreaType.Data2: return hasAreaNo ? "Data Flash 2" : "Data Flash";
                case AreaType.Data3: return hasAreaNo ? "Data Flash 3" : "Data Flash";
                case AreaType.Data4: return hasAreaNo ? "Data Flash 4" : "Data Flash";
                case AreaType.UserBoot1: return hasBootArea ? "User Boot Area 1" : "User Boot Area";
                case AreaType.UserBoot2: return hasBootArea ? "User Boot Area 2" : "User Boot Area";
                case AreaType.ExtraData1: return "Extended Data Area";
                case AreaType.Config1:
                case AreaType.Config2:
                case AreaType.Config3:
                // The same hasBootArea switch picks the config label, so RH850_2A and RH850_2B
                // show "Config Setting" and every other device shows "Config Area".
                case AreaType.Config4: return hasBootArea ? "Config Setting" : "Config Area";
                case AreaType.ExternalFlash1: return "External Flash";
                case AreaType.Security: return "Security Setting";
                case AreaType.BlockProtection1: return "Block Protection 1";
                case AreaType.BlockProtection2: return "Block Protection 2";
                case AreaType.BlockProtection3: return "Block Protection 3";
                case AreaType.BlockProtection4: return "Block Protection 4";
                case AreaType.EraseCounter1: return "Erase Counter 1";
                case AreaType.EraseCounter2: return "Erase Counter 2";
                case AreaType.EraseCounter3: return "Erase Counter 3";
                case AreaType.EraseCounter4: return "Erase Counter 4";
                case AreaType.EraseCounter5: return "Erase Counter 5";
                case AreaType.EraseCounter6: return "Erase Counter 6";
                case AreaType.EraseCounter7: return "Erase Counter 7";
                case AreaType.EraseCounter8: return "Erase Counter 8";
                case AreaType.Product: return "Product Info";
                case AreaType.Option: return "Flash Options";
                case AreaType.UserKey: return "User Keys";
                // Area types without a case here still get a name instead of throwing.
                default: return "Unknown Area";
            }
        }

        internal bool SupportsBlankCheckArea(AreaType area)
        {
            // The device-level flag gates every area. Past it, only code flash, data flash (which
            // includes ExtraData1) and user boot areas qualify.
            if (!_deviceInfo.SupportsBlankCheck)
            {
                return false;
            }
            return area.IsCodeFlash() || area.IsDataFlash() || area.IsUserBoot();
        }

        internal bool SupportsCheckSumArea(AreaType area)
        {
            if (!_deviceInfo.HasChecksum)
            {
                return false;
            }
            // On RX devices, config areas are excluded even though the list below accepts them for
            // other devices. IsConfigArea matches only AreaType.Config.
            if (_deviceInfo.Type == DeviceType.RX && area.IsConfigArea())
            {
                return false;
            }
            return area.IsCodeFlash() || area.IsDataFlash() || area.IsUserBoot() || area.IsConfigArea() || area.IsSecurityArea() || area.IsBlockProtection();
        }

        internal int GetRangeCheckSumAlignSize(MemoryAreaInfo areaInfo)
        {
            // Unsupported areas get 0, the same value the constructor forces for read-only data
            // flash.
            if (!SupportsCheckSumArea(areaInfo.Area))
            {
                return 0;
            }
            switch (_deviceInfo.Protocol)
            {
                case ProtocolType.GENERIC:
                    return 0;
                case ProtocolType.RL78_A:
                    // RL78_A and RL78_C use the area's own write unit. For example, an area with
                    // WriteUnitSize 4 gets 4.
                    return areaInfo.WriteUnitSize;
                case ProtocolType.RL78_B:
                    return 0;
                case ProtocolType.RL78_C:
                    return areaInfo.WriteUnitSize;
                case ProtocolType.RV40F_A:
                case ProtocolType.RV40F_B:
                case ProtocolType.RV40F_C:
                    return 1024;
                case ProtocolType.RV40F_RX2:
                    return 1024;
                case ProtocolType.SYNERGY:
                    return 0;
                case ProtocolType.RH850_2A:
                case ProtocolType.RH850_2B:
                    return 1;
                case ProtocolType.RA6TZ:
                    // RA6TZ sizes depend on the kind of area: data flash gets 1024, an area
                    // IsConfigArea accepts gets 256, and anything else, such as code flash, gets
                    // 32768.
                    if (areaInfo.Area.IsDataFlash()) return 1024;
                    if (areaInfo.Area.IsConfigArea()) return 256;
                    return 32768;
                default:
                    // Any other protocol uses the unit the device reports for the area.
                    return areaInfo.SumUnitSize;
            }
        }
    }
}
