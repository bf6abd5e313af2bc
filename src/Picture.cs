using System;
using Sony.Vegas;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Sony.Vegas.Slideshow {
    /// <summary>
    /// Represents an image that is held by SlideshowForm
    /// </summary>
    internal class Picture: IDisposable {
        private Image _image;
        private readonly FileInfo _fileInfo;
        private readonly BitmapMetadata _metadata;
        private readonly Stream _stream;
        private RotationType _orientation = RotationType.Original;
        
        /// <summary>
        /// Loads the image through GDI+ for display and WPF imaging only for metadata; the stream
        /// stays open for the life of this object, and both are released when it is disposed or
        /// the metadata can't be read.
        /// </summary>
        public Picture(string path) {
            _image = Image.FromFile( path );
            this._fileInfo = new FileInfo(path);
            this._stream = _fileInfo.OpenRead();
            BitmapFrame frame;
            try {
                frame = BitmapFrame.Create(this._stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
            } catch (Exception) {
                this.Dispose();
                throw;
            }
            
            // Unfortunately BitmapFrame.Create will not throw an exception for unsupported image types and will just return a null object
            if (frame != null) {
                _metadata = frame.Metadata as BitmapMetadata;
            }
        }
        public Image Image { get { return _image; } }
		public string Filename { get { return _fileInfo.Name; } }
		public string Path { get { return _fileInfo.FullName; } }
		public RotationType Orientation { get { return _orientation; } }
		public Size Dimensions { get { return _image.Size; } }
        public void SaveAsBmp(string file) {
            _image.Save( file, ImageFormat.Bmp );
        }
        public DateTime PhotoDate {
            get {
                // Start from the file's last write time so a missing or unparsable date taken
                // still yields a usable date.
                DateTime photoDate = _fileInfo.LastWriteTime;
                DateTime dateTaken;
                if (_metadata != null) {
                    if (DateTime.TryParse(_metadata.DateTaken, out dateTaken)) {
                        return dateTaken;
                    }
                }
                
                return photoDate;
            }
        }

        /// <summary>
        /// Turns the orientation a quarter and the shown image with it.
        /// </summary>
        public void RotateClockwise() {
            _orientation = (RotationType)(((int)_orientation + 90) % 360);
            Turn(RotateFlipType.Rotate90FlipNone);
        }
        public void RotateCounterClockwise() {
            _orientation = (RotationType)(((int)_orientation + 270) % 360);
            Turn(RotateFlipType.Rotate270FlipNone);
        }
        /// <summary>
        /// The image is turned as a new copy: GDI+ under Mono can crash turning a decoded JPEG
        /// in place once it has been drawn.
        /// </summary>
        private void Turn(RotateFlipType rotation) {
            Image turned = new Bitmap(_image);
            turned.RotateFlip(rotation);
            _image.Dispose();
            _image = turned;
        }

        #region IDisposable Members

        /// <summary>
        /// The GDI+ image and the metadata stream are released here; callers must dispose every
        /// Picture they no longer hold.
        /// </summary>
        public void Dispose() {
            this._image.Dispose();
            this._stream.Dispose();
        }

        #endregion
    }
}
