// Stand-in for the VSEncode encoder library: the containers each encode panel offers.

namespace VSEncode.Container
{
    public static class ProcoderContainer
    {
        public const string NameTag = "Procoder";
    }
}

namespace VSEncode.UILib
{
    using VSEncode.Container;

    public enum ContainerDisplayMode
    {
        HDVOnly,
        XDCAMOnly,
        EncodeCreatorOnly
    }

    public static class ContainerList
    {
        public static IEncodeParam[] Of(ContainerDisplayMode mode)
        {
            switch (mode)
            {
                case ContainerDisplayMode.HDVOnly:
                    return new IEncodeParam[]
                    {
                        new EncodeParam("HDV", "MPEG2 HDV.m2t"),
                        new EncodeParam(ProcoderContainer.NameTag, "Canopus HQ.avi")
                    };
                case ContainerDisplayMode.XDCAMOnly:
                    return new IEncodeParam[]
                    {
                        new EncodeParam("XDCAM", "MPEG IMX.mxf"),
                        new EncodeParam(ProcoderContainer.NameTag, "Canopus HQ.avi")
                    };
                default:
                    return new IEncodeParam[] { new EncodeParam("MPEG2", "MPEG2 PS.mpg") };
            }
        }
    }
}
