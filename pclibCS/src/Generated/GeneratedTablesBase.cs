using System;
using System.Text;

namespace pclibCS.Generated
{
    public class GeneratedTablesBase
    {
        /// <summary>
        /// Returns a zero-filled buffer of length * 2 bytes, holding the UTF-8 bytes of value, truncated
        /// to fit, when value is not null.
        /// </summary>
        protected static byte[] SetDefaultString(string value, int length)
        {
            var ret = new byte[length*2];

            if (value != null)
            {
                // First create byte array: 
                var srcBytes = Encoding.UTF8.GetBytes(value);

                // Create Destination array: 
                var destBytes = new byte[(((int)length)*2)];

                // Copy src array to dest array: 
                Array.Copy(srcBytes, destBytes, Math.Min(srcBytes.Length, destBytes.Length));
                ret = destBytes;
            }
            return ret; 
        }
    }
}
