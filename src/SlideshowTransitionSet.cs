/*
 * Represents a named group of transitions with pan and zoom flags, and loads the available groups
 * from a transitions XML file. ReadFromXml finds the transitions-list root and walks it through
 * ReadTransitionsListTree, ReadTransitionSetTree and ReadTransitionTree, each advancing the same
 * reader until its closing element. Without the file it returns four built-in sets that have no
 * transitions. Identity is the Name alone: Equals, GetHashCode and CompareTo all use it, so sets
 * with the same name but different flags or transitions count as equal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Sony.Vegas.Slideshow
{
    /// <summary>
    /// A SlideshowTransitionSet is defined as a collection of transitions, has a name and two booleans for Panzoom, if True, panning will apply and if True, zooming will apply to each transition in the set.
    /// </summary>
    internal class SlideshowTransitionSet : IComparable
    {
        private List<SlideshowTransition> _transitions;

        public String Name
        { get; set; }

        /// <summary>
        /// Derived from the list, so only adding to Transitions makes this true.
        /// </summary>
        public Boolean HasTransitions
        { get { return _transitions.Count > 0; } }

        public Boolean HasPan
        { get; set; }

        public Boolean HasZoom
        { get; set; }

        public List<SlideshowTransition> Transitions
        { get { return _transitions; } }

        public SlideshowTransitionSet() : this("Untitled") { }

        public SlideshowTransitionSet(String name) : this (name, false, false) {  }

        /// <summary>
        /// Per-instance generator used only by GetRandomTransition.
        /// </summary>
        private Random _random = new Random();

        public SlideshowTransitionSet(String name, Boolean hasPan, Boolean hasZoom)
        {
            this.HasPan = hasPan;
            this.HasZoom = hasZoom;
            this.Name = name;
            _transitions = new List<SlideshowTransition>();
        }

        /// <summary>
        /// True when either pan or zoom is on; the transitions play no part.
        /// </summary>
        public Boolean CropToFill()
        {
            return (this.HasPan || this.HasZoom);
        }

        /// <summary>
        /// This was inline, but it made it more difficult to test that it is, in fact, random, or
        /// if it is sequential.
        /// </summary>
        /// <returns></returns>
        public SlideshowTransition GetRandomTransition()
        {
            // Returns null for an empty set. Otherwise Next(Count) gives an index from 0 to Count
            // - 1, for example 0, 1 or 2 for three transitions, each equally likely.
            SlideshowTransition result = null;

            if (this.HasTransitions)
            {
                result = this.Transitions[_random.Next(Transitions.Count)];
            }

            return result;
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(obj, this))
            {
                return true;
            }

            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }

            if (!(obj is SlideshowTransitionSet))
            {
                return false;
            }

            return MembersEqual((SlideshowTransitionSet)obj);
        }

        /// <summary>
        /// Hashes the Name only, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        #region IComparable Members

        /// <summary>
        /// Orders by Name using culture-sensitive string comparison. Any other object type throws
        /// ArgumentException, and so does null, because the as-cast yields null.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            SlideshowTransitionSet y = obj as SlideshowTransitionSet;
            if (y != null)
            {
                return this.Name.CompareTo(y.Name);
            }
            else
            {
                throw new ArgumentException("object to compare to was not a SlideshowTransitionSet");
            }
        }

        #endregion

        public static List<SlideshowTransitionSet> ReadFromXml(String path)
        {
            List<SlideshowTransitionSet> result = new List<SlideshowTransitionSet>();
            // An existing file without a transitions-list root yields an empty list.
            if (File.Exists(path))
            {
                using (FileStream xmlStream = System.IO.File.OpenRead(path))
                {
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    readerSettings.IgnoreComments = true;
                    readerSettings.IgnoreWhitespace = true;
                    using (XmlReader reader = XmlReader.Create(xmlStream, readerSettings))
                    {
                        while (reader.Read())
                        {
                            if ((XmlNodeType.Element == reader.NodeType) && TransitionsXml.ROOT == reader.Name)
                            {
                                // ReadTransitionsListTree reads to the end of the document, so the
                                // outer loop ends right after it returns.
                                result = ReadTransitionsListTree(reader);
                            }
                        }
                    }
                }
            }
            else
            {
                // Built-in sets are named by resource keys resolved through LRZ and carry only pan
                // and zoom flags.
                result.Add(new SlideshowTransitionSet(SlideshowModule.LRZ("Fades"), false, false));
                result.Add(new SlideshowTransitionSet(SlideshowModule.LRZ("FadesPan"), true, false));
                result.Add(new SlideshowTransitionSet(SlideshowModule.LRZ("FadesZoom"), false, true));
                result.Add(new SlideshowTransitionSet(SlideshowModule.LRZ("FadesPanZoom"), true, true));
            }
            return result;
        }

        private Boolean MembersEqual(SlideshowTransitionSet effect)
        {
            return this.Name.Equals(effect.Name);
        }

        private static List<SlideshowTransitionSet> ReadTransitionsListTree(XmlReader reader)
        {
            List<SlideshowTransitionSet> result = new List<SlideshowTransitionSet>();

            // Every transition-set element after the root is collected; the loop does not stop at
            // the root's end tag.
            while (reader.Read())
            {
                if (XmlNodeType.Element == reader.NodeType && TransitionsXml.SET == reader.Name)
                {
                    result.Add(ReadTransitionSetTree(reader));
                }
            }

            return result;
        }

        private static SlideshowTransitionSet ReadTransitionSetTree(XmlReader reader)
        {
            // A set without a name element keeps the default name Untitled.
            SlideshowTransitionSet result = new SlideshowTransitionSet();

            while (reader.Read())
            {
                if (XmlNodeType.Element == reader.NodeType)
                {
                    if (TransitionsXml.NAME == reader.Name)
                    {
                        reader.Read();
                        // The name in the file is a resource key; LRZ returns it unchanged when no
                        // localized string exists.
                        result.Name = SlideshowModule.LRZ(reader.Value);
                        reader.Read();
                    }
                    else if (TransitionsXml.PAN == reader.Name)
                    {
                        result.HasPan = XmlHelpers.ReadElementAsBool(reader);
                    }
                    else if (TransitionsXml.ZOOM == reader.Name)
                    {
                        result.HasZoom = XmlHelpers.ReadElementAsBool(reader);
                    }
                    else if (TransitionsXml.TRANSITION == reader.Name)
                    {
                        SlideshowTransition transition = ReadTransitionTree(reader);
                        // Transitions with an unknown name come back null and are dropped.
                        if (transition != null)
                        {
                            result.Transitions.Add(transition);
                        }
                    }
                }
                else if (XmlNodeType.EndElement == reader.NodeType && TransitionsXml.SET == reader.Name)
                {
                    // The set ends at its own closing tag, leaving the reader there for
                    // ReadTransitionsListTree to continue.
                    break;
                }
            }

            return result;
        }

        private static SlideshowTransition ReadTransitionTree(XmlReader reader)
        {
            Guid tmpTransitionID = Guid.Empty;
            // Stays -1 for a transition with no preset-index element.
            int tmpTransitionPreset = -1;
            string tmpTransitionPresetName = string.Empty;

            while (reader.Read())
            {
                if (XmlNodeType.Element == reader.NodeType)
                {
                    if (TransitionsXml.TRANSITION_NAME == reader.Name)
                    {
                        reader.Read();
                        // Only names listed in SlideshowConstants.TransitionDict map to a class
                        // ID; any other name leaves it Guid.Empty.
                        if (SlideshowConstants.TransitionDict.ContainsKey(reader.Value))
                        {
                            tmpTransitionID = SlideshowConstants.TransitionDict[reader.Value];
                        }
                        reader.Read();
                    }
                    else if (TransitionsXml.PRESET == reader.Name)
                    {
                        tmpTransitionPreset = XmlHelpers.ReadElementAsInt(reader);
                    }
                    else if (TransitionsXml.PRESET_NAME == reader.Name)
                    {
                        reader.Read();
                        tmpTransitionPresetName = reader.Value;
                        reader.Read();
                    }
                }
                else if (XmlNodeType.EndElement == reader.NodeType && TransitionsXml.TRANSITION == reader.Name)
                {
                    break;
                }
            }

            // Guid.Empty means no known transition name was seen, so null is returned and the
            // caller skips the entry.
            if (tmpTransitionID != Guid.Empty)
            {
                return new SlideshowTransition(tmpTransitionID, tmpTransitionPreset, tmpTransitionPresetName);
            }
            return null;
        }
    }
}
