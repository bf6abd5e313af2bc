/*
 * Separates a missing picture file from one that could not be read.
 */
namespace Sony.Vegas.Slideshow
{
    internal enum PictureErrorCode
    {
        FileNotFound,
        CouldNotRead
    }
}
