namespace FSRadio
{
    public static class ByteExtensions
    {
        /// <summary>
        /// Bit 0 is the lowest.
        /// </summary>
        public static bool IsBitSet(byte value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }
    }
}
