/*
 * Names eleven icons for open, delete, rotate, step up or down, sorting and shuffle.
 */
namespace Sony.Vegas.Slideshow
{
    enum IconID
    {
        Open,
        Delete,
        RotateLeft,
        RotateRight,
        Increment,
        Decrement,
        Alphabetical,
        ReverseAlphabetical,
        Chronological,
        ReverseChronological,
        Shuffle,
    }
}
