/*
 * Names three ways slideshow creation can treat bad picture files.
 */
namespace Sony.Vegas.Slideshow
{
    internal enum CreateSlideshowMode
    {
        InsertEmptyEventsForBadFiles,
        SkipBadFiles,
        PromptForBadFiles
    }
}
