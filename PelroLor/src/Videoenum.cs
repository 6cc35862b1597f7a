namespace PelroLor
{
    /// <summary>
    /// Named values for the int fields of VideoProperty.
    /// </summary>
    public static class Videoenum
    {
        /// <summary>
        /// Values of VideoProperty.colorMode; VideoProperty.Depth maps them to 24, 8 and 1 bits
        /// per pixel.
        /// </summary>
        public static class ColorMode
        {
            public const int Color = 0;
            public const int Monochrome = 1;
            public const int Binary = 2;
        }
    }
}
