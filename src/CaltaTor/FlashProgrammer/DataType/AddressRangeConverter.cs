/*
 * Wraps a snapshot of address ranges and exposes their count and their start and end addresses as
 * two parallel arrays. Entry i of StartList pairs with entry i of EndList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaTor.FlashProgrammer.DataType
{
    internal class AddressRangeConverter
    {
        public int Count => _values.Count;

        public uint[] StartList => _values.Select(s => s.Start).ToArray();

        public uint[] EndList => _values.Select(s => s.End).ToArray();

        private readonly List<AddressRange> _values;

        public AddressRangeConverter(IEnumerable<AddressRange> addresses)
        {
            // ToList copies the sequence once, so later changes to the source do not reach Count,
            // StartList or EndList.
            _values = addresses.ToList();
        }
    }
}
