using System;
using System.Collections.Generic;

namespace Sony.Vegas.Slideshow
{
    /// <summary>
    /// Thrown by CreateSlideshow in prompt mode; carries the bad pictures so the caller can show
    /// them and create again in the mode the user chooses.
    /// </summary>
    internal class CreateSlideshowException : Exception
    {
        public CreateSlideshowException(IList<PictureError> errors)
        {
            this.Errors = errors;
        }

        public IList<PictureError> Errors
        { get; private set; }
    }
}
