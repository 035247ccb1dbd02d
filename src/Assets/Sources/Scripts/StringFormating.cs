using System.Globalization;

namespace Assets.Sources.Scripts
{
    public static class StringFormating
    {
        private static readonly NumberFormatInfo Format = new NumberFormatInfo { NumberGroupSeparator = " " };

        /// <summary>
        /// Digits in groups of three split by a space: 12345 gives "12 345".
        /// </summary>
        public static string FormatingValue(int value)
        {
            return value.ToString("#,0", Format);
        }
    }
}
