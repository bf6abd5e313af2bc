// Stand-in for the host editor's API: an event's video motion (pan/crop keyframes), written
// from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sony.Vegas
{
    public struct VideoMotionVertex
    {
        public VideoMotionVertex(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }

    /// <summary>
    /// The four corners of the part of the picture that fills the frame.
    /// </summary>
    public class VideoMotionBounds
    {
        public VideoMotionBounds(VideoMotionVertex topLeft, VideoMotionVertex topRight, VideoMotionVertex bottomRight, VideoMotionVertex bottomLeft)
        {
            this.TopLeft = topLeft;
            this.TopRight = topRight;
            this.BottomRight = bottomRight;
            this.BottomLeft = bottomLeft;
        }

        public VideoMotionVertex TopLeft { get; set; }

        public VideoMotionVertex TopRight { get; set; }

        public VideoMotionVertex BottomRight { get; set; }

        public VideoMotionVertex BottomLeft { get; set; }

        internal VideoMotionBounds Copy()
        {
            return new VideoMotionBounds(this.TopLeft, this.TopRight, this.BottomRight, this.BottomLeft);
        }
    }

    public class VideoMotionKeyframe
    {
        private VideoMotionBounds bounds;

        public VideoMotionKeyframe(Timecode position)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }
            this.Position = position;
            VideoMotionVertex zero = new VideoMotionVertex(0f, 0f);
            this.bounds = new VideoMotionBounds(zero, zero, zero, zero);
        }

        public Timecode Position { get; private set; }

        /// <summary>
        /// Reading gives a copy; a change takes effect when it is set back.
        /// </summary>
        public VideoMotionBounds Bounds
        {
            get
            {
                return this.bounds.Copy();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.bounds = value.Copy();
            }
        }

        public VideoMotionVertex TopLeft
        {
            get { return this.bounds.TopLeft; }
        }

        public VideoMotionVertex BottomLeft
        {
            get { return this.bounds.BottomLeft; }
        }

        public VideoMotionVertex BottomRight
        {
            get { return this.bounds.BottomRight; }
        }

        /// <summary>
        /// Scales every corner about the centre of the box.
        /// </summary>
        public void ScaleBy(VideoMotionVertex scale)
        {
            VideoMotionBounds b = this.bounds;
            float centreX = (b.TopLeft.X + b.TopRight.X + b.BottomRight.X + b.BottomLeft.X) / 4f;
            float centreY = (b.TopLeft.Y + b.TopRight.Y + b.BottomRight.Y + b.BottomLeft.Y) / 4f;
            b.TopLeft = VideoMotionKeyframe.Scale(b.TopLeft, centreX, centreY, scale);
            b.TopRight = VideoMotionKeyframe.Scale(b.TopRight, centreX, centreY, scale);
            b.BottomRight = VideoMotionKeyframe.Scale(b.BottomRight, centreX, centreY, scale);
            b.BottomLeft = VideoMotionKeyframe.Scale(b.BottomLeft, centreX, centreY, scale);
        }

        public void MoveBy(VideoMotionVertex offset)
        {
            VideoMotionBounds b = this.bounds;
            b.TopLeft = new VideoMotionVertex(b.TopLeft.X + offset.X, b.TopLeft.Y + offset.Y);
            b.TopRight = new VideoMotionVertex(b.TopRight.X + offset.X, b.TopRight.Y + offset.Y);
            b.BottomRight = new VideoMotionVertex(b.BottomRight.X + offset.X, b.BottomRight.Y + offset.Y);
            b.BottomLeft = new VideoMotionVertex(b.BottomLeft.X + offset.X, b.BottomLeft.Y + offset.Y);
        }

        private static VideoMotionVertex Scale(VideoMotionVertex v, float centreX, float centreY, VideoMotionVertex scale)
        {
            return new VideoMotionVertex(centreX + (v.X - centreX) * scale.X, centreY + (v.Y - centreY) * scale.Y);
        }
    }

    /// <summary>
    /// Keyframes kept in order of position.
    /// </summary>
    public class VideoMotionKeyframes : IEnumerable<VideoMotionKeyframe>
    {
        private readonly List<VideoMotionKeyframe> keyframes = new List<VideoMotionKeyframe>();

        internal VideoMotionKeyframes()
        {
        }

        public int Count
        {
            get { return this.keyframes.Count; }
        }

        public VideoMotionKeyframe this[int index]
        {
            get { return this.keyframes[index]; }
        }

        /// <summary>
        /// The new keyframe takes a copy of the bounds in effect at its position: those of the
        /// last keyframe at or before it, else of the first.
        /// </summary>
        public void Add(VideoMotionKeyframe keyframe)
        {
            if (keyframe == null)
            {
                throw new ArgumentNullException("keyframe");
            }
            if (this.keyframes.Contains(keyframe))
            {
                throw new ArgumentException("The keyframe is already in the list.");
            }

            int insertAt = 0;
            while (insertAt < this.keyframes.Count && this.keyframes[insertAt].Position.Nanos <= keyframe.Position.Nanos)
            {
                insertAt++;
            }
            if (this.keyframes.Count > 0)
            {
                VideoMotionKeyframe inEffect = this.keyframes[insertAt > 0 ? insertAt - 1 : 0];
                keyframe.Bounds = inEffect.Bounds;
            }
            this.keyframes.Insert(insertAt, keyframe);
        }

        public IEnumerator<VideoMotionKeyframe> GetEnumerator()
        {
            return this.keyframes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal void Reset(VideoMotionKeyframe first)
        {
            this.keyframes.Clear();
            this.keyframes.Add(first);
        }
    }

    public class VideoMotion
    {
        internal VideoMotion()
        {
            this.Keyframes = new VideoMotionKeyframes();
        }

        public VideoMotionKeyframes Keyframes { get; private set; }
    }
}
