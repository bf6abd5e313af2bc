// Stand-in for the host editor's API: media files and their video streams, written from what
// src/ calls. Pictures are decoded with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Sony.Vegas
{
    /// <summary>
    /// Clockwise quarter turns, in degrees.
    /// </summary>
    public enum RotationType
    {
        Original = 0,
        Rotate90 = 90,
        Rotate180 = 180,
        Rotate270 = 270
    }

    public class Media
    {
        private readonly bool valid;

        /// <summary>
        /// Tries to decode the file as a picture; a file that is missing or not a picture gives
        /// a media that is not valid and has no streams.
        /// </summary>
        public Media(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            this.FilePath = Path.GetFullPath(path);
            this.Streams = new List<VideoStream>();
            try
            {
                using (FileStream stream = File.OpenRead(this.FilePath))
                using (Image image = Image.FromStream(stream, false, true))
                {
                    this.Streams.Add(new VideoStream(this, image.Width, image.Height));
                    this.valid = true;
                }
            }
            catch (Exception)
            {
                this.valid = false;
            }
        }

        public string FilePath { get; private set; }

        public List<VideoStream> Streams { get; private set; }

        public bool IsValid()
        {
            return this.valid;
        }

        /// <summary>
        /// True when the file is gone now.
        /// </summary>
        public bool IsOffline()
        {
            return !File.Exists(this.FilePath);
        }

        public bool HasVideo()
        {
            return this.Streams.Count > 0;
        }

        public VideoStream GetVideoStreamByIndex(int index)
        {
            if (index < 0 || index >= this.Streams.Count)
            {
                return null;
            }
            return this.Streams[index];
        }
    }

    public class VideoStream
    {
        internal VideoStream(Media media, int width, int height)
        {
            this.Media = media;
            this.Width = width;
            this.Height = height;
            this.Rotation = RotationType.Original;
            this.PixelAspectRatio = 1.0;
        }

        public Media Media { get; private set; }

        /// <summary>
        /// Width as stored in the file, before any rotation.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Height as stored in the file, before any rotation.
        /// </summary>
        public int Height { get; private set; }

        public RotationType Rotation { get; set; }

        public double PixelAspectRatio { get; set; }
    }
}
