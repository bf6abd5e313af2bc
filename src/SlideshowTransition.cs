/*
 * Models one transition as a class ID plus a preset index, with an optional preset name. Also
 * declares the element names of the transitions list file that SlideshowTransitionSet reads.
 */
using System;

namespace Sony.Vegas.Slideshow
{
    /// <summary>
    /// A Transition is defined by a transition ClassID and transition preset
    /// </summary>
    internal class SlideshowTransition
    {
        private Guid _classID;
        private int _preset;
        private String _presetName;

        /// <summary>
        /// Without a name, the preset name is the empty string.
        /// </summary>
        public SlideshowTransition(Guid classID, int preset) : this(classID, preset, string.Empty) { }

        public SlideshowTransition(Guid classID, int preset, String presetName)
        {
            _classID = classID;
            _preset = preset;
            _presetName = presetName;
        }

        public Guid ClassID
        {
            get { return _classID; }
        }

        public int Preset
        {
            get { return _preset; }
        }

        public String PresetName
        {
            get { return _presetName; }
        }

        /// <summary>
        /// Equality uses only ClassID and Preset and ignores PresetName, so two entries that differ
        /// only by name are equal.
        /// </summary>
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

            if (!(obj is SlideshowTransition))
            {
                return false;
            }

            SlideshowTransition tmpObj = obj as SlideshowTransition;
            return (this.ClassID == tmpObj.ClassID && this.Preset == tmpObj.Preset);
        }

        public override int GetHashCode()
        {
            // Combines the same two fields as Equals; for example, preset 2 gives (91 + ClassID
            // hash) * 7 + 2.
            int hash = 13;
            hash = (hash * 7) + this.ClassID.GetHashCode();
            hash = (hash * 7) + this.Preset.GetHashCode();
            return hash;
        }
    }

    /// <summary>
    /// Element names for the transitions list file; renaming one stops existing files from being
    /// read.
    /// </summary>
    class TransitionsXml
    {
        public const string ROOT = "transitions-list";
        public const string SET = "transition-set";
        public const string NAME = "name";
        public const string PAN = "pan";
        public const string ZOOM = "zoom";
        public const string TRANSITION = "transition";
        public const string TRANSITION_NAME = "transition-name";
        public const string PRESET = "preset-index";
        public const string PRESET_NAME = "preset-name";
    }
}
