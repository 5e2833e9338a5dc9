/*
 * Builds user-facing text for log lines and error messages. RangeLogMessage overloads put the area
 * or option name in brackets or plain text, left-padded to 20 columns so the range strings that
 * follow line up. Area lines are indented two spaces and option or protect-flag lines four, which
 * places them beneath an area line. The Cli class holds command-line parsing errors.
 */
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.DataType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaTor.FlashProgrammer
{
    public class Messages
    {
        /// <summary>
        /// Name comes from the device's memory layout by area type and is followed by the range's
        /// own display text.
        /// </summary>
        public static string RangeLogMessage(Flash target, AreaType area, AddressRange r)
        {
            var name = $"[{target.Device.Memory.GetAreaDisplayName(area)}]";
            return $"  {name,-20} {r.DisplayString}";
        }
        /// <summary>
        /// Same layout as above, but the area name is looked up from the range itself.
        /// </summary>
        public static string RangeLogMessage(Flash target, AddressRange r)
        {
            var name = $"[{target.Device.Memory.GetAreaDisplayName(r)}]";
            return $"  {name,-20} {r.DisplayString}";
        }
        public static string RangeLogMessage(Flash target, AreaType area)
        {
            var name = $"[{target.Device.Memory.GetAreaDisplayName(area)}]";
            return $"  {name,-20}";
        }
        /// <summary>
        /// The target is ignored; the label comes from the enum's DisplayName.
        /// </summary>
        public static string RangeLogMessage(Flash _, OptionDataType optionData)
        {
            var name = optionData.DisplayName() ?? "";
            return $"    {name,-20}";
        }
        public static string RangeLogMessage(Flash _, ProtectFlags protect)
        {
            var name = protect.DisplayName() ?? "";
            return $"    {name,-20}";
        }

        public static string LoadFileError(string fileName) => $"Cannot load file ({fileName})";

        public static string NotSupportFunction(string function) => $"This device does not support {function}";

        public static string ImageFileWithUnusedOption(string option) => $"Specified option cannot be used with image file ({option})";
        public static string SecureFileWithUnusedOption(string option) => $"Specified option cannot be used with secure file ({option})";

        public static class Cli
        {
            public static string RequiredOption(string option) => $"Option required: -{option}";
            /// <summary>
            /// The "for -option" suffix is added only when option is non-blank; the default ""
            /// leaves it out.
            /// </summary>
            public static string NoParameter(string parameter, string option = "") => (!option.IsNullOrWhiteSpace()) ? $"No parameter: {parameter} for -{option} option" : $"No parameter: {parameter}";
            public static string MultipleParameter(string parameter) => $"Cannot specified multiple parameter: {parameter}";
            public static string InvalidOption(string option) => $"Invalid option: -{option}";
            public static string InvalidValue(string value) => $"Invalid value: '{value}'";
            /// <summary>
            /// Each choice is quoted and comma-joined: value "x" with choices ["a","b"] gives
            /// "Invalid value: 'x' (choose from 'a','b')".
            /// </summary>
            public static string InvalidValue(string value, string[] choices) => $"Invalid value: '{value}' (choose from {string.Join(",", choices.Select(s => $"'{s}'"))})";
            public static string InvalidDataSize(string size) => $"Invalid data size: {size}";
            public static string InvalidSize(string size) => $"Invalid size: {size}";
            /// <summary>
            /// Reverse lookup that returns the first key in enumeration order whose value matches,
            /// so with aliases for one value whichever comes first wins. Returns "" when no key
            /// maps to the value.
            /// </summary>
            public static string EnumName<TEnum>(IReadOnlyDictionary<string, TEnum> names, TEnum value) where TEnum : Enum
            {
                foreach (var pair in names)
                {
                    if (pair.Value.Equals(value))
                    {
                        return pair.Key;
                    }
                }
                return "";
            }
        }
    }
}
