/*
 * Names sort orders: alphabetical or chronological, each reversible, plus random and unknown.
 */
using System;

namespace Sony.Vegas.Slideshow
{
    enum SortOrder
    {
        Unknown,
        Alphabetical,
        ReverseAlphabetical,
        Chronological,
        ReverseChronological,
        Random
    }
}
