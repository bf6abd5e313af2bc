/*
 * Small XmlReader and XmlWriter helpers for the settings and transitions files. Each ReadElementAs
 * method expects the reader on a start element, reads the text node, then steps onto the end
 * element, so the caller's next Read moves past it. Text that cannot be parsed gives the type's
 * default. WriteElementValue wraps WriteValue, which picks a format from the Type passed in.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Sony.Vegas.Slideshow
{
    internal class XmlHelpers
    {
        internal static Double ReadElementAsDouble(XmlReader reader)
        {
            reader.Read();
            Double result;
            // Uses the invariant culture with thousands separators, so "1,234.5" reads as 1234.5
            // on any system locale; failure leaves 0.
            Double.TryParse(reader.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
            reader.Read();
            return result;
        }

        internal static int ReadElementAsInt(XmlReader reader)
        {
            reader.Read();
            int result;
            // Parses with the current culture; failure gives 0.
            int.TryParse(reader.Value, out result);
            reader.Read();
            return result;
        }

        internal static Timecode ReadElementAsTimecode(XmlReader reader)
        {
            reader.Read();
            // Stays a new Timecode when the text is not a long nanosecond count.
            Timecode result = new Timecode();
            long valueInNanos;
            if (long.TryParse(reader.Value, out valueInNanos))
            {
                result = Timecode.FromNanos(valueInNanos);
            }

            reader.Read();
            return result;
        }

        internal static bool ReadElementAsBool(XmlReader reader)
        {
            reader.Read();            
            bool result;
            // Accepts true or false in any letter case; anything else gives false.
            bool.TryParse(reader.Value, out result);
            reader.Read();
            return result;
        }

        internal static SlideshowTransitionSet ReadElementContentAsEffectSet(XmlReader reader)
        {
            reader.MoveToContent();
            SlideshowTransitionSet result = new SlideshowTransitionSet();
            
            while (reader.Read())
            {
                // Stops at the first node whose name is none of the four, normally the closing
                // effects tag.
                if (reader.Name == XmlElementNames.EFFECT_NAME)
                {
                    reader.Read();
                    result.Name = reader.Value;
                    reader.Read();
                }
                else if (reader.Name == XmlElementNames.EFFECT_TRANSITIONS)
                {
                    // Read only to move past the element, because HasTransitions comes from the
                    // transition list and has no setter.
                    ReadElementAsBool(reader);
                }
                else if (reader.Name == XmlElementNames.EFFECT_PAN)
                {
                    result.HasPan = ReadElementAsBool(reader);
                }
                else if (reader.Name == XmlElementNames.EFFECT_ZOOM)
                {
                    result.HasZoom = ReadElementAsBool(reader);
                }
                else
                {
                    break;
                }
            }
            return result;
        }

        internal static void WriteElementValue(XmlWriter writer, string name, object value, Type valueType)
        {
            writer.WriteStartElement(name);
            WriteValue(writer, value, valueType);
            writer.WriteEndElement();
        }

        internal static void WriteValue(XmlWriter writer, object value, Type valueType)
        {
            // Types other than these four write no content, leaving an empty element.
            if (valueType == typeof(bool))
            {
                writer.WriteValue((bool)value);
            }
            else if (valueType == typeof(double))
            {
                writer.WriteValue((double)value);
            }
            else if (valueType == typeof(Timecode))
            {
                // A Timecode is written as its Nanos count, the form ReadElementAsTimecode parses.
                writer.WriteValue(((Timecode)value).Nanos);
            }
            else if (valueType == typeof(SlideshowLengthSetting))
            {
                writer.WriteValue((int)value);
            }
        }
    }
}
