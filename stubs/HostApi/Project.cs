// Stand-in for the host editor's API: the project, its tracks, events and takes, written from
// what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace Sony.Vegas
{
    public class Project
    {
        public Project(int width, int height, double pixelAspectRatio)
        {
            this.Video = new ProjectVideo(width, height, pixelAspectRatio);
            this.Tracks = new List<Track>();
            this.MediaPool = new MediaPool(this);
        }

        public ProjectVideo Video { get; private set; }

        public List<Track> Tracks { get; private set; }

        public MediaPool MediaPool { get; private set; }

        /// <summary>
        /// Appends a new video track; an open UndoBlock can take it back.
        /// </summary>
        public VideoTrack AddVideoTrack()
        {
            VideoTrack track = new VideoTrack();
            this.Tracks.Add(track);
            UndoBlock.Record(() => this.Tracks.Remove(track));
            return track;
        }
    }

    public class ProjectVideo
    {
        internal ProjectVideo(int width, int height, double pixelAspectRatio)
        {
            this.Width = width;
            this.Height = height;
            this.PixelAspectRatio = pixelAspectRatio;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public double PixelAspectRatio { get; set; }
    }

    /// <summary>
    /// The media used by the project's takes.
    /// </summary>
    public class MediaPool
    {
        private readonly Project project;

        internal MediaPool(Project project)
        {
            this.project = project;
        }

        /// <summary>
        /// The media already used by a take in this project whose path is the given full path,
        /// else null.
        /// </summary>
        public Media Find(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            string fullPath = Path.GetFullPath(path);
            foreach (Track track in this.project.Tracks)
            {
                foreach (TrackEvent trackEvent in track.Events)
                {
                    VideoEvent videoEvent = trackEvent as VideoEvent;
                    if (videoEvent != null && videoEvent.ActiveTake != null
                        && string.Equals(videoEvent.ActiveTake.Media.FilePath, fullPath, StringComparison.Ordinal))
                    {
                        return videoEvent.ActiveTake.Media;
                    }
                }
            }
            return null;
        }
    }

    public class Track
    {
        internal Track()
        {
            this.Events = new List<TrackEvent>();
        }

        public bool Selected { get; set; }

        /// <summary>
        /// The track's events in the order they were added.
        /// </summary>
        public List<TrackEvent> Events { get; private set; }

        public virtual bool IsVideo()
        {
            return false;
        }
    }

    public class VideoTrack : Track
    {
        internal VideoTrack()
        {
        }

        public override bool IsVideo()
        {
            return true;
        }

        /// <summary>
        /// Adds an empty video event; an open UndoBlock can take it back.
        /// </summary>
        public VideoEvent AddVideoEvent(Timecode start, Timecode length)
        {
            if (start == null)
            {
                throw new ArgumentNullException("start");
            }
            if (length == null)
            {
                throw new ArgumentNullException("length");
            }

            VideoEvent videoEvent = new VideoEvent(start, length);
            this.Events.Add(videoEvent);
            UndoBlock.Record(() => this.Events.Remove(videoEvent));
            return videoEvent;
        }
    }

    public class TrackEvent
    {
        internal TrackEvent(Timecode start, Timecode length)
        {
            this.Start = start;
            this.Length = length;
        }

        public Timecode Start { get; private set; }

        public Timecode Length { get; private set; }
    }

    public class VideoEvent : TrackEvent
    {
        internal VideoEvent(Timecode start, Timecode length)
            : base(start, length)
        {
            this.FadeIn = new Fade();
            this.VideoMotion = new VideoMotion();
        }

        /// <summary>
        /// Null until a take is added.
        /// </summary>
        public Take ActiveTake { get; private set; }

        public Fade FadeIn { get; private set; }

        public bool ReduceInterlace { get; set; }

        public VideoMotion VideoMotion { get; private set; }

        /// <summary>
        /// Makes a take of the stream the active one and resets the motion to one keyframe at
        /// zero that shows the whole picture as the stream shows it (width and height swapped
        /// for a quarter turn).
        /// </summary>
        public Take AddTake(VideoStream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            Take take = new Take(stream);
            this.ActiveTake = take;

            float width = stream.Width;
            float height = stream.Height;
            if (stream.Rotation == RotationType.Rotate90 || stream.Rotation == RotationType.Rotate270)
            {
                width = stream.Height;
                height = stream.Width;
            }
            VideoMotionKeyframe first = new VideoMotionKeyframe(new Timecode(0));
            first.Bounds = new VideoMotionBounds(
                new VideoMotionVertex(0f, 0f),
                new VideoMotionVertex(width, 0f),
                new VideoMotionVertex(width, height),
                new VideoMotionVertex(0f, height));
            this.VideoMotion.Keyframes.Reset(first);
            return take;
        }
    }

    public class Take
    {
        internal Take(VideoStream stream)
        {
            this.Stream = stream;
            this.Media = stream.Media;
        }

        public Media Media { get; private set; }

        public VideoStream Stream { get; private set; }
    }

    public class Fade
    {
        internal Fade()
        {
        }

        /// <summary>
        /// The transition played over the fade, or null for none.
        /// </summary>
        public Effect Transition { get; set; }
    }
}
