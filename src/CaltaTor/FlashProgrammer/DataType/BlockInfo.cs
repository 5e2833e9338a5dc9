using System;
using System.Diagnostics.CodeAnalysis;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Information about block layout in device.
    /// </summary>
    public class BlockInfo
    {
        /// <summary>
        /// Memory area of block.
        /// </summary>
        public AreaType AreaType;

        /// <summary>
        /// Block number, corresponding to block number in blank
        /// check and erase methods. Also, block number.
        /// </summary>
        public int SequentialBlockNumber;

        /// <summary>
        /// Block number "within area", counting from zero, of
        /// block within area defined by AreaType.
        /// </summary>
        public int AreaBlockNumber;

        /// <summary>
        /// Block number from above is the AreaBlockNumber within the area, but for example, if
        /// the user boot area contains two blocks, block 0 (sequential, in area spanning 0x1000 - 0x1FFF)
        /// and block 8 (sequential, in area spanning 0x9000 - 0x9FFF), then a new block number scheme was added
        /// so that the first block in the USER_BOOT area is block 0 and the second block is block 1...
        /// 
        /// So, this property is the number of the block from AreaBlockNumber if the first block in the area
        /// group were numbered as block 0. For example, the user boot area contains two blocks, AreaBlockNumber
        /// 0 and 8. (Sequential block numbers will be 0 and 8, but those two block numbers and block ranges will
        /// be combined into a "group" that will seem more like it's one block that spans the range. For example,
        /// if the area was a 512 byte area, then AreaBlockNumber for block 0 would be the range 0x1000 - 0x11FF,
        /// and for block 1, it would be the range 0x1200 - 0x13FF. So, for both DummyBlock0, and AreaBlockNumber 0,
        /// AreaGroupSequentialBlockNumber would be 0, and DummyBlock1 and AreaBlockNumber 8 would have an
        /// AreaGroupSequentialBlockNumber of 1.
        /// </summary>
        public int AreaGroupSequentialBlockNumber;

        /// <summary>
        /// Starting address of block.
        /// </summary>
        public uint StartAddress;
        /// <summary>
        /// Size of block.
        /// </summary>
        public int BlockSize;
        /// <summary>
        /// Block contains lock bit.
        /// </summary>
        public bool SupportLockbit;
        /// <summary>
        /// Block contains OTP region.
        /// </summary>
        public bool SupportOTP;
        /// <summary>
        /// Block contains access window.
        /// </summary>
        public bool SupportAW;
        /// <summary>
        /// Block can be written to.
        /// </summary>
        public bool SupportWrite;
        /// <summary>
        /// Block can be erased.
        /// </summary>
        public bool SupportErase;

        /// <summary>
        /// Name of block, based off block value.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:Uri properties should not be strings", Justification = "Not a URI, just a block name.")]
        public string Name => $"Block {AreaBlockNumber}";

        /// <summary>
        /// Ending address for current block.
        /// </summary>
        public uint EndAddress => unchecked((uint)((long)StartAddress + BlockSize - 1));

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockInfo"/> class.
        /// </summary>
        public BlockInfo()
        {
            // These defaults describe an empty Code1 block: with BlockSize 0, EndAddress comes out
            // one below StartAddress (0 - 1 wraps to 0xFFFFFFFF), so callers must set BlockSize
            // before using the range. AreaGroupSequentialBlockNumber is not reset here and stays
            // at the field default of 0.
            AreaType = AreaType.Code1;
            SequentialBlockNumber = 0;
            AreaBlockNumber = 0;
            StartAddress = 0;
            BlockSize = 0;
            // All capability flags start false, so a block built without explicit settings can't
            // be written or erased and has no lock bit, OTP or access window. Each supported
            // feature has to be enabled on purpose.
            SupportLockbit = false;
            SupportOTP = false;
            SupportAW = false;
            SupportWrite = false;
            SupportErase = false;
        }

        /// <summary>
        /// Get string representation of current object.
        /// </summary>
        /// <returns>String representation of block information.</returns>
        public override string ToString() => $"Block{AreaBlockNumber} {AreaType} {StartAddress:X8} - {EndAddress:X8}";
    }
}
