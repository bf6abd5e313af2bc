namespace Sony.Vegas.Slideshow
{
    /// <summary>
    /// A picture that could not be used when the slideshow was created, and why.
    /// </summary>
    internal class PictureError
    {
        public PictureError(string path, PictureErrorCode code)
        {
            this.Path = path;
            this.Code = code;
        }

        public string Path
        { get; private set; }

        public PictureErrorCode Code
        { get; private set; }
    }
}
