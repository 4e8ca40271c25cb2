using System;

namespace renrelio.vbecs.Common
{
    /// <summary>
    /// Converts database values, where DBNull stands for a missing value.
    /// </summary>
    public static class StDbNullConvert
    {
        /// <summary>
        /// The value's text, or null for DBNull (and null).
        /// </summary>
        public static string ToString(object value)
        {
            return value == null || value == DBNull.Value ? null : value.ToString();
        }
    }
}
