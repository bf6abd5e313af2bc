/*
 * Selects timing by per-picture length or by total slideshow length.
 */
namespace Sony.Vegas.Slideshow
{
    public enum SlideshowLengthSetting
    {
        PictureLength,
        TotalLength
    }
}
