// Stand-in for the VSEncode encoder library: the encode settings a download item carries.
using System;

namespace VSEncode
{
    public interface IEncodeParam
    {
        string ContainerName { get; }
        string VideoCodecName { get; }
    }

    [Serializable]
    public class EncodeParam : IEncodeParam
    {
        public EncodeParam(string containerName, string videoCodecName)
        {
            ContainerName = containerName;
            VideoCodecName = videoCodecName;
        }

        public string ContainerName { get; private set; }

        public string VideoCodecName { get; private set; }

        public override string ToString()
        {
            return ContainerName + " / " + VideoCodecName;
        }
    }
}
