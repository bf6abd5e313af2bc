// Stand-in for the host editor's API: Timecode, a time held in nanoseconds, written from what
// src/ calls.
using System;
using System.Globalization;

namespace Sony.Vegas
{
    public class Timecode
    {
        private const long NanosPerMillisecond = 1000000L;
        private const long NanosPerSecond = 1000000000L;

        private readonly long nanos;

        public Timecode()
            : this(0L)
        {
        }

        public Timecode(long nanos)
        {
            this.nanos = nanos;
        }

        public long Nanos
        {
            get { return this.nanos; }
        }

        public static Timecode FromNanos(long nanos)
        {
            return new Timecode(nanos);
        }

        public static Timecode FromSeconds(double seconds)
        {
            double nanos = Math.Round(seconds * NanosPerSecond);
            if (double.IsNaN(nanos) || nanos < long.MinValue || nanos > long.MaxValue)
            {
                throw new OverflowException("Too long for a timecode: " + seconds + " s");
            }
            return new Timecode((long)nanos);
        }

        public double ToMilliseconds()
        {
            return (double)this.nanos / NanosPerMillisecond;
        }

        public static Timecode operator +(Timecode a, Timecode b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException(a == null ? "a" : "b");
            }
            return new Timecode(a.nanos + b.nanos);
        }

        public static Timecode operator -(Timecode a, Timecode b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException(a == null ? "a" : "b");
            }
            return new Timecode(a.nanos - b.nanos);
        }

        /// <summary>
        /// hh:mm:ss.fff, rounded to the millisecond; a negative time gets a leading '-'.
        /// </summary>
        public override string ToString()
        {
            long millis = (long)Math.Round(Math.Abs((decimal)this.nanos) / NanosPerMillisecond, MidpointRounding.AwayFromZero);
            long hours = millis / 3600000L;
            long minutes = (millis / 60000L) % 60L;
            long seconds = (millis / 1000L) % 60L;
            long fraction = millis % 1000L;
            string sign = (this.nanos < 0 && millis != 0) ? "-" : string.Empty;
            return string.Format(CultureInfo.InvariantCulture, "{0}{1:00}:{2:00}:{3:00}.{4:000}", sign, hours, minutes, seconds, fraction);
        }

        /// <summary>
        /// Reads what ToString writes (hh:mm:ss.fff, or fewer fields such as mm:ss.fff) or a bare
        /// number of seconds in the current culture or the invariant one.
        /// </summary>
        public static Timecode FromString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            try
            {
                return Timecode.Parse(text);
            }
            catch (OverflowException)
            {
                throw new FormatException("Too long for a timecode: '" + text + "'");
            }
        }

        private static Timecode Parse(string text)
        {

            string trimmed = text.Trim();
            double seconds;
            if (trimmed.IndexOf(':') < 0)
            {
                if (double.TryParse(trimmed, NumberStyles.Float, CultureInfo.CurrentCulture, out seconds)
                    || double.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    return Timecode.FromSeconds(seconds);
                }
                throw new FormatException("Not a timecode: '" + text + "'");
            }

            bool negative = trimmed.StartsWith("-", StringComparison.Ordinal);
            if (negative)
            {
                trimmed = trimmed.Substring(1);
            }

            string[] fields = trimmed.Split(':');
            if (fields.Length > 3)
            {
                throw new FormatException("Not a timecode: '" + text + "'");
            }

            if (!Timecode.IsUnsignedNumber(fields[fields.Length - 1], true))
            {
                throw new FormatException("Not a timecode: '" + text + "'");
            }

            decimal totalNanos = decimal.Parse(fields[fields.Length - 1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture) * NanosPerSecond;
            long multiplier = 60L;
            for (int i = fields.Length - 2; i >= 0; i--)
            {
                if (!Timecode.IsUnsignedNumber(fields[i], false))
                {
                    throw new FormatException("Not a timecode: '" + text + "'");
                }
                totalNanos += decimal.Parse(fields[i], CultureInfo.InvariantCulture) * multiplier * NanosPerSecond;
                multiplier *= 60L;
            }

            long result = (long)Math.Round(totalNanos);
            return new Timecode(negative ? -result : result);
        }

        private static bool IsUnsignedNumber(string field, bool allowPoint)
        {
            if (field.Length == 0)
            {
                return false;
            }
            bool seenDigit = false;
            bool seenPoint = false;
            foreach (char c in field)
            {
                if (c >= '0' && c <= '9')
                {
                    seenDigit = true;
                }
                else if (c == '.' && allowPoint && !seenPoint)
                {
                    seenPoint = true;
                }
                else
                {
                    return false;
                }
            }
            return seenDigit;
        }
    }
}
