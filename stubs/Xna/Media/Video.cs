// Stand-in for XNA 3.1: Video, VideoPlayer and MediaState. A video plays for its length in wall-clock time.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    /// <summary>
    /// XNA's MediaState also has Paused. This stub has only Stopped and Playing, and its
    /// VideoPlayer has no Pause or Resume.
    /// </summary>
    public enum MediaState { Stopped, Playing }

    public sealed class Video
    {
        internal Video(int width, int height, TimeSpan duration)
        {
            Width = width;
            Height = height;
            Duration = duration;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public TimeSpan Duration { get; private set; }
    }

    public sealed class VideoPlayer : IDisposable
    {
        readonly Stopwatch clock = new Stopwatch();
        Video video;
        Texture2D texture;
        bool playing;

        public MediaState State
        {
            get
            {
                if (!playing)
                    return MediaState.Stopped;
                if (clock.Elapsed >= video.Duration)
                {
                    playing = false;
                    clock.Reset();
                    return MediaState.Stopped;
                }
                return MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            if (video == null)
                throw new ArgumentNullException("video");
            this.video = video;
            texture = new Texture2D(null, video.Width, video.Height);
            playing = true;
            clock.Restart();
        }

        public void Stop()
        {
            playing = false;
            clock.Reset();
        }

        public void Dispose() { Stop(); }

        // A blank frame of the video's size.
        public Texture2D GetTexture()
        {
            if (video == null)
                throw new InvalidOperationException("No video has been played.");
            return texture;
        }
    }
}
