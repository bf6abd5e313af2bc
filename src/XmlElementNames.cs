/*
 * Element names of the default settings file, shared by the writer and the reader in
 * DefaultSettings.
 */
namespace Sony.Vegas.Slideshow
{
    internal static class XmlElementNames
    {
        /// <summary>
        /// Changing any value alters the file format, so files saved earlier would no longer be
        /// matched.
        /// </summary>
        internal static string SETTINGS = "settings";
        internal static string EFFECT = "effects";
        internal static string EFFECT_NAME = "effectName";
        internal static string EFFECT_TRANSITIONS = "hasTransitions";
        internal static string EFFECT_PAN = "hasPan";
        internal static string EFFECT_ZOOM = "hasZoom";
        internal static string START_AT_CURSOR = "startAtCursor";
        internal static string START_AT_POSITION = "startAtPosition";
        internal static string LENGTH_SETTING = "lengthSetting";
        internal static string TOTAL_SLIDESHOW_LENGTH = "totalSlideshowLength";
        internal static string SECS_PER_SLIDE = "secsPerSlide";
        internal static string SECS_OF_OVERLAP = "secsOfOverlap";
    }
}
