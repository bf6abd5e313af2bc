/*
 * Holds the options for building a slideshow and derives its timing from them. LengthSetting picks
 * which figure is given. In PictureLength mode, the total is computed from picture count, seconds
 * per slide and overlap. In TotalLength mode, the per-picture length is computed from the total
 * instead. With no pictures, ActualSlideshowLength is zero in either mode, and the computed
 * per-picture length is zero. CopySettings copies every option except the picture list.
 */
namespace Sony.Vegas.Slideshow
{
    internal class SlideshowSettings
    {
        public SlideshowSettings()
        {
            // Pictures is created here so that IsEmpty and the length getters can read
            // Pictures.Count straight away.
            Pictures = new PictureList();
            SlideshowStartTimecode = new Timecode();
            TotalSlideshowLength = new Timecode();
        }

        public bool StartAtCursor { get; set; }

        public Timecode SlideshowStartTimecode { get; set; }
        public SlideshowLengthSetting LengthSetting { get; set; }

        public Timecode TotalSlideshowLength { get; set; }
        public Timecode ActualSlideshowLength
        {
            get
            {
                Timecode slideshowLength = new Timecode(0);
                if (!IsEmpty)
                {
                    switch (LengthSetting)
                    {
                        case SlideshowLengthSetting.PictureLength:
                            {
                                slideshowLength = ComputeSlideshowLength(Pictures.Count, SecsPerSlide, SecsOfOverlap);
                                break;
                            }
                        case SlideshowLengthSetting.TotalLength:
                            {
                                slideshowLength = TotalSlideshowLength;
                                break;
                            }
                    }
                }

                return slideshowLength;
            }
        }

        private Timecode ComputeSlideshowLength(int pictureCount, double secsPerSlide, double secsOfOverlap)
        {
            // Overlaps sit only between neighbouring slides, so there are count minus one of them:
            // 5 pictures of 4 s with 1 s overlap give 20 - 4 = 16 s.
            return Timecode.FromSeconds(pictureCount * secsPerSlide - (pictureCount - 1) * secsOfOverlap);
        }

        public double SecsPerSlide { get; set; }

        public Timecode ActualPictureLength
        {
            get
            {
                Timecode pictureLength = new Timecode();

                // No IsEmpty check here, so PictureLength mode returns SecsPerSlide even when
                // there are no pictures.
                switch (LengthSetting)
                {
                    case SlideshowLengthSetting.PictureLength:
                        {
                            pictureLength = Timecode.FromSeconds(SecsPerSlide);
                            break;
                        }
                    case SlideshowLengthSetting.TotalLength:
                        {
                            pictureLength = Timecode.FromSeconds(GetComputedPictureLength());
                            break;
                        }
                }

                return pictureLength;
            }
        }

        internal double GetComputedPictureLength()
        {
            double result = 0;
            int pictureCount = Pictures.Count;
            // The IsEmpty guard keeps pictureCount nonzero, so the division below never divides by
            // zero.
            if (!IsEmpty)
            {
                // Inverts ComputeSlideshowLength: the total in seconds gets its count minus one
                // overlaps added back and is split evenly, so 16 s total, 1 s overlap and 5
                // pictures give (16 + 4) / 5 = 4 s.
                result = (TotalSlideshowLength.ToMilliseconds() / SlideshowConstants.MILLISECONDS_PER_SECOND + SecsOfOverlap * (pictureCount - 1)) / pictureCount;
            }
            return result;
        }

        public double SecsOfOverlap { get; set; }

        public SlideshowTransitionSet Effects { get; set; }

        public PictureList Pictures { get; set; }

        public bool IsEmpty
        {
            get { return Pictures.Count == 0; }
        }

        #region Copy Settings function
        public void CopySettings(SlideshowSettings source)
        {
            StartAtCursor = source.StartAtCursor;
            SlideshowStartTimecode = source.SlideshowStartTimecode;
            LengthSetting = source.LengthSetting;
            SecsPerSlide = source.SecsPerSlide;
            TotalSlideshowLength = source.TotalSlideshowLength;
            Effects = source.Effects;
            SecsOfOverlap = source.SecsOfOverlap;
        }
        #endregion

        #region Debug Print function
        public void DebugPrint()
        {
            if (SlideshowConstants.PRINT_DEBUG_MESSAGES)
            {
            }
        }
        #endregion
    }
}
