/*
 * Wraps a StringBuilder so that empty and zero values add nothing: null or empty strings, the
 * exact string "0", int 0 and double 0 are skipped.
 */
using System;
using System.Linq;
using System.Text;

namespace CylaTra
{
    public class StringBuilderSOLMEREN
    {
        StringBuilder sb;

        public StringBuilderSOLMEREN()
        {
            sb = new StringBuilder();
        }

        public void Append(string data)
        {
            // Appending string.Empty adds nothing, so null and empty input leave the text
            // unchanged. Only the exact string "0" is suppressed, so "0.0" is still appended.
            if (string.IsNullOrEmpty(data))
            {
                sb.Append(string.Empty);
            }
            else if (data != "0")
                sb.Append(data);
        }

        public void Append(int data)
        {
            if (data != 0)
                sb.Append(data);
        }

        public void Append(double data)
        {
            // Non-zero doubles are rounded to 3 places, so 1.23456 is appended as 1.235.
            if (data != 0)
                sb.Append(Math.Round(data, 3));
        }

        public void Append(StringBuilderSOLMEREN data)
        {
            // A null builder is ignored instead of throwing.
            if(data != null)
                sb.Append(data.sb);
        }
        public override string ToString()
        {
            return this.sb.ToString();
        }
    }
}
