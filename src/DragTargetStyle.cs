/*
 * Names the drag target styles: none, left side or right side.
 */
namespace Sony.Vegas.Slideshow
{
    enum DragTargetStyle
    {
        None,
        Left,
        Right
    }
}
