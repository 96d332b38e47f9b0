using System.Text;

namespace VELRALIX.Utilities
{
    public static class CStringExtensions
    {
        #region Public Methods
        /// <summary>
        /// The first characters of the text.
        /// </summary>
        public static string Left(this string sText, int iLength)
        {
            return sText.Substring(0, iLength);
        }

        /// <summary>
        /// The last characters of the text.
        /// </summary>
        public static string Right(this string sText, int iLength)
        {
            return sText.Substring(sText.Length - iLength);
        }

        /// <summary>
        /// Appends the value with the given number of digits after the point.
        /// </summary>
        public static StringBuilder Concat(this StringBuilder sbText, float fValue, uint uDecimalPlaces)
        {
            return sbText.Append(fValue.ToString("F" + uDecimalPlaces, System.Globalization.CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
