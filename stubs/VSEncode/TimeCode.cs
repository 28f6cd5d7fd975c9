// Stand-in for the VSEncode encoder library: a timecode "hh:mm:ss:ff" at a whole frame rate.
namespace VSEncode
{
    public class TimeCode
    {
        private readonly int _fps;
        private readonly double _seconds;

        public TimeCode(int fps, double seconds)
        {
            _fps = fps;
            _seconds = seconds;
        }

        public override string ToString()
        {
            // Partial frames are dropped: 12.5 s at 25 fps is 312 frames, "00:00:12:12".
            long frames = (long)System.Math.Floor(_seconds * _fps + 1e-6);
            if (frames < 0)
            {
                frames = 0;
            }
            long secs = frames / _fps;
            return string.Format("{0:00}:{1:00}:{2:00}:{3:00}",
                secs / 3600, secs / 60 % 60, secs % 60, frames % _fps);
        }
    }
}
