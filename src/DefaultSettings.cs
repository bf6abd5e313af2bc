/*
 * Saves slideshow default settings as an XML file and loads them back. GetDefaults reads the file
 * when a path is given and the file exists; otherwise it builds built-in values from
 * SlideshowConstants. SaveAsNewDefaults writes a settings root holding start mode, start position,
 * length setting, seconds per slide, total length, a nested effects element and overlap. Reading
 * and writing share element names from XmlElementNames and value formats from XmlHelpers: booleans
 * as true or false, Timecodes as nanosecond longs and the length setting as an int.
 */
using System;
using System.IO;
using System.Xml;

namespace Sony.Vegas.Slideshow
{
    /// <summary>
    /// Reads and writes the default slideshow settings as XML.
    /// </summary>
    internal static class DefaultSettings
    {
        /// <summary>
        /// Four spaces per nesting level in the saved file.
        /// </summary>
        private const string INDENT_CHARS = "    ";

        /// <summary>
        /// The defaults are okay as they are.
        /// </summary>
        /// <returns></returns>
        internal static SlideshowSettings GetDefaults()
        {
            // A null path always takes the hardcoded branch of GetDefaults(string).
            return GetDefaults(null);
        }

        /// <summary>
        /// Update the hardcoded defaults with whatever we can find on disk.
        /// </summary>
        /// <param name="path">the path ot the file</param>
        /// <returns></returns>
        internal static SlideshowSettings GetDefaults(string path)
        {
            SlideshowSettings result;

            // Only an existing file is read, and a missing file falls back to hardcoded values.
            // Reading starts from a new SlideshowSettings, so values absent from the file keep
            // that type's own defaults rather than the ones from GetHardcodedDefaultSettings.
            if ((null != path) && File.Exists(path))
            {
                result = ReadSettingsFromXML(path);
            }
            else
            {
                // lets start from scratch.
                result = GetHardcodedDefaultSettings();
            }

            return result;
        }

        /// <summary>
        /// Save the given settings as the new defaults.
        /// </summary>
        /// <param name="path">path to settings file</param>
        /// <param name="settings">settings</param>
        internal static void SaveAsNewDefaults(string path, SlideshowSettings settings)
        {
            // XmlWriter.Create with a path replaces any existing file.
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Indent = true;
            xmlSettings.IndentChars = INDENT_CHARS;

            using (XmlWriter writer = XmlWriter.Create(path, xmlSettings))
            {
                writer.WriteStartElement(XmlElementNames.SETTINGS);
                // Each value's runtime type, from GetType, decides how WriteValue serializes it; a
                // type that WriteValue does not handle produces an empty element.
                XmlHelpers.WriteElementValue(writer, XmlElementNames.START_AT_CURSOR, settings.StartAtCursor, settings.StartAtCursor.GetType());
                XmlHelpers.WriteElementValue(writer, XmlElementNames.START_AT_POSITION, settings.SlideshowStartTimecode, settings.SlideshowStartTimecode.GetType());
                XmlHelpers.WriteElementValue(writer, XmlElementNames.LENGTH_SETTING, settings.LengthSetting, settings.LengthSetting.GetType());
                XmlHelpers.WriteElementValue(writer, XmlElementNames.SECS_PER_SLIDE, settings.SecsPerSlide, settings.SecsPerSlide.GetType());
                XmlHelpers.WriteElementValue(writer, XmlElementNames.TOTAL_SLIDESHOW_LENGTH, settings.TotalSlideshowLength, settings.TotalSlideshowLength.GetType());

                // The effect set is saved only by name and flags, not its transition list, and
                // hasTransitions is read back without being stored.
                writer.WriteStartElement(XmlElementNames.EFFECT);
                writer.WriteElementString(XmlElementNames.EFFECT_NAME, settings.Effects.Name);
                XmlHelpers.WriteElementValue(writer, XmlElementNames.EFFECT_TRANSITIONS, settings.Effects.HasTransitions, settings.Effects.HasTransitions.GetType());
                XmlHelpers.WriteElementValue(writer, XmlElementNames.EFFECT_PAN, settings.Effects.HasPan, settings.Effects.HasPan.GetType());
                XmlHelpers.WriteElementValue(writer, XmlElementNames.EFFECT_ZOOM, settings.Effects.HasZoom, settings.Effects.HasZoom.GetType());
                writer.WriteEndElement();

                XmlHelpers.WriteElementValue(writer, XmlElementNames.SECS_OF_OVERLAP, settings.SecsOfOverlap, settings.SecsOfOverlap.GetType());
                writer.WriteEndElement();
                writer.Flush();
            }
        }

        /// <summary>
        /// Hardcoded to reasonable settings.
        /// </summary>
        /// <returns></returns>
        private static SlideshowSettings GetHardcodedDefaultSettings()
        {
            SlideshowSettings result = new SlideshowSettings();
            // The default effect set is named by the localized Random string and has no pan or
            // zoom. It starts with an empty transition list, so HasTransitions is false.
            result.Effects = new SlideshowTransitionSet(SlideshowModule.LRZ("Random"), false, false);
            result.StartAtCursor = SlideshowConstants.DEFAULT_START_AT_CURSOR;
            result.SlideshowStartTimecode = Timecode.FromSeconds(SlideshowConstants.DEFAULT_START_POSITION);
            result.LengthSetting = SlideshowConstants.DEFAULT_LENGTH_SETTING;
            result.TotalSlideshowLength = Timecode.FromSeconds(SlideshowConstants.DEFAULT_TOTAL_LENGTH);
            result.SecsPerSlide = SlideshowConstants.DEFAULT_DURATION;
            result.SecsOfOverlap = SlideshowConstants.DEFAULT_OVERLAP;
            return result;
        }

        /// <summary>
        /// Read the settings file
        /// </summary>
        /// <param name="path">settings file path</param>
        /// <returns></returns>
        private static SlideshowSettings ReadSettingsFromXML(string path)
        {
            SlideshowSettings result = new SlideshowSettings();
            // Throws rather than returning defaults; GetDefaults checks that the file exists
            // before calling.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format("File not found ({0})", path));
            }

            using (FileStream xmlStream = System.IO.File.OpenRead(path))
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // ReadElementContentAsEffectSet stops at the first node whose name it does not
                // know. An indentation whitespace node has an empty name, so ignoring whitespace
                // keeps that loop from ending early in the indented file SaveAsNewDefaults writes.
                readerSettings.IgnoreComments = true;
                readerSettings.IgnoreWhitespace = true;
                using (XmlReader reader = XmlReader.Create(xmlStream, readerSettings))
                {
                    // MoveToContent lands on the settings root, so the loop's first Read moves to
                    // its first child.
                    reader.MoveToContent();
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            // Each recognized element is consumed by a helper that reads its text
                            // and stops on its end element. Unknown elements are passed over, and
                            // their text nodes fall into the ignored cases below.
                            case XmlNodeType.Element:
                                if (reader.Name == XmlElementNames.SETTINGS) { /* Ignore first tag */ }
                                else if (reader.Name == XmlElementNames.EFFECT)
                                {
                                    // ReadSubtree gives the helper a reader limited to the effects
                                    // element; reading through it also advances this reader.
                                    result.Effects = XmlHelpers.ReadElementContentAsEffectSet(reader.ReadSubtree());
                                }
                                else if (reader.Name == XmlElementNames.START_AT_CURSOR)
                                {
                                    result.StartAtCursor = XmlHelpers.ReadElementAsBool(reader);
                                }
                                else if (reader.Name == XmlElementNames.START_AT_POSITION)
                                {
                                    result.SlideshowStartTimecode = XmlHelpers.ReadElementAsTimecode(reader);
                                }
                                else if (reader.Name == XmlElementNames.LENGTH_SETTING)
                                {
                                    // The file stores the enum by its numeric value, so it is
                                    // parsed as an int here; if parsing fails, the previous
                                    // LengthSetting stays.
                                    reader.Read();
                                    int val;
                                    if (int.TryParse(reader.Value, out val))
                                    {
                                        result.LengthSetting = (SlideshowLengthSetting)val;
                                    }
                                    reader.Read();
                                }
                                else if (reader.Name == XmlElementNames.TOTAL_SLIDESHOW_LENGTH)
                                {
                                    result.TotalSlideshowLength = XmlHelpers.ReadElementAsTimecode(reader);
                                }
                                else if (reader.Name == XmlElementNames.SECS_PER_SLIDE)
                                {
                                    result.SecsPerSlide = XmlHelpers.ReadElementAsDouble(reader);
                                }
                                else if (reader.Name == XmlElementNames.SECS_OF_OVERLAP)
                                {
                                    result.SecsOfOverlap = XmlHelpers.ReadElementAsDouble(reader);
                                }
                                break;

                            case XmlNodeType.Attribute: /* Do nothing as we've already read this value. This state isn't needed. */ break;
                            case XmlNodeType.Text: /* Do nothing as we've already read this value. This state isn't needed. */ break;
                            case XmlNodeType.CDATA: /* ignore for now */ break;
                            case XmlNodeType.EntityReference: /* ignore for now */ break;
                            case XmlNodeType.Entity: /* ignore for now */ break;
                            case XmlNodeType.ProcessingInstruction: /* ignore for now */ break;
                            case XmlNodeType.Comment: /* ignore comments */ break;
                            case XmlNodeType.Document: /* ignore for now */ break;
                            case XmlNodeType.DocumentType: /* ignore for now */ break;
                            case XmlNodeType.DocumentFragment: /* ignore for now */ break;
                            case XmlNodeType.Notation: /* ignore for now */ break;
                            case XmlNodeType.Whitespace: /* ignore for now */ break;
                            case XmlNodeType.SignificantWhitespace: /* ignore for now */ break;
                            case XmlNodeType.EndElement: /* Do nothing as we've already read this value. This state isn't needed. */ break;
                            case XmlNodeType.EndEntity: /* ignore for now */ break;
                            case XmlNodeType.XmlDeclaration: /* ignore for now */ break;
                        }
                    }
                }
            }

            // Returns the settings even when no recognized element was found.
            return result;
        }
    }
}
