// Stand-in for the media-asset server's shared library: the enums and small helpers client and server share.
using System;

namespace Mam
{
    public enum UserRights
    {
        DownloadStation,
        Keep
    }

    public enum WorkState
    {
        Success,
        Fail
    }

    public enum MaterialType
    {
        Video,
        Audio,
        Picture,
        Document,
        HDV,
        XDCAM
    }

    public enum MaterialState
    {
        New,
        Catalogued
    }

    public enum DownloadItemState
    {
        Preparing,
        Waiting,
        Encoding,
        EncodeError
    }

    [Flags]
    public enum MamServerRunningParams
    {
        None = 0
    }

    public static class GlobalInfos
    {
        public static int CurrentUserId { get; set; }
    }

    public static class TimeEstimator
    {
        // 3725 gives "1小时02分05秒", 125 gives "2分05秒", 5 gives "5秒".
        public static string ToReadableTimeString(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            int h = seconds / 3600;
            int m = seconds / 60 % 60;
            int s = seconds % 60;
            if (h > 0)
            {
                return string.Format("{0}小时{1:00}分{2:00}秒", h, m, s);
            }
            if (m > 0)
            {
                return string.Format("{0}分{1:00}秒", m, s);
            }
            return string.Format("{0}秒", s);
        }
    }
}
