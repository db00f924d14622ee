using System;
using System.Globalization;

namespace Siemens.Automation.Setup.SIALib.Tools
{
    /// <summary>
    /// Formats a byte count as a file size in B, KB, MB or GB. The format "fsN" names the
    /// decimals (fs1: one); any other format is applied as usual.
    /// </summary>
    public class FileSizeFormatProvider : IFormatProvider, ICustomFormatter
    {
        private static readonly string[] s_Units = { "B", "KB", "MB", "GB" };

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (format == null || !format.StartsWith("fs") || !(arg is IConvertible) || arg is string)
            {
                IFormattable formattable = arg as IFormattable;
                return formattable != null ? formattable.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(arg);
            }

            int decimals = format.Length > 2 ? int.Parse(format.Substring(2)) : 0;
            decimal size = Convert.ToDecimal(arg);
            int unit = 0;
            while (Math.Abs(size) >= 1024 && unit < s_Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return (unit == 0 ? size.ToString("0") : size.ToString("F" + decimals)) + " " + s_Units[unit];
        }
    }
}
