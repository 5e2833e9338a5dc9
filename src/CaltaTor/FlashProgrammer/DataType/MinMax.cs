namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// An inclusive range of two values, such as a clock or baud rate range.
    /// </summary>
    public readonly struct MinMax
    {
        public int Min { get; }

        public int Max { get; }

        public MinMax(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
