// Stand-in for the WPF imaging metadata classes that src/Picture.cs uses (BitmapFrame,
// BitmapMetadata), written from what src/ calls. The EXIF data is read with MetadataExtractor.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MetadataExtractor;
using Directory = MetadataExtractor.Directory;
using MetadataExtractor.Formats.Exif;

namespace System.Windows.Media.Imaging
{
    [Flags]
    public enum BitmapCreateOptions
    {
        None = 0,
        DelayCreation = 2
    }

    public enum BitmapCacheOption
    {
        Default = 0
    }

    public class BitmapFrame
    {
        private BitmapFrame(BitmapMetadata metadata)
        {
            this.Metadata = metadata;
        }

        public BitmapMetadata Metadata { get; private set; }

        /// <summary>
        /// Reads the picture's metadata from the stream; null when the format can't be read.
        /// The stream is left open, back at its starting position where it can seek.
        /// </summary>
        public static BitmapFrame Create(Stream bitmapStream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            if (bitmapStream == null)
            {
                throw new ArgumentNullException("bitmapStream");
            }

            long start = bitmapStream.CanSeek ? bitmapStream.Position : 0L;
            IReadOnlyList<Directory> directories;
            try
            {
                directories = ImageMetadataReader.ReadMetadata(bitmapStream);
            }
            catch (ImageProcessingException)
            {
                return null;
            }
            finally
            {
                if (bitmapStream.CanSeek)
                {
                    bitmapStream.Position = start;
                }
            }
            return new BitmapFrame(new BitmapMetadata(BitmapFrame.FindDateTaken(directories)));
        }

        /// <summary>
        /// DateTimeOriginal, else the IFD0 DateTime, in the sortable ("s") invariant format; null
        /// when the picture has neither.
        /// </summary>
        private static string FindDateTaken(IReadOnlyList<Directory> directories)
        {
            DateTime taken;
            foreach (ExifSubIfdDirectory subIfd in directories.OfType<ExifSubIfdDirectory>())
            {
                if (subIfd.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out taken))
                {
                    return taken.ToString("s", CultureInfo.InvariantCulture);
                }
            }
            foreach (ExifIfd0Directory ifd0 in directories.OfType<ExifIfd0Directory>())
            {
                if (ifd0.TryGetDateTime(ExifDirectoryBase.TagDateTime, out taken))
                {
                    return taken.ToString("s", CultureInfo.InvariantCulture);
                }
            }
            return null;
        }
    }

    public class BitmapMetadata
    {
        internal BitmapMetadata(string dateTaken)
        {
            this.DateTaken = dateTaken;
        }

        /// <summary>
        /// When the picture was taken, as text DateTime.TryParse reads, or null.
        /// </summary>
        public string DateTaken { get; private set; }
    }
}
