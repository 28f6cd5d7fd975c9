/*
 * Exposes the inherited infrastructure command names in the download station namespace and adds
 * none.
 */
namespace MamClient2.DownloadStation.Constants
{
    public class CommandNames : Infrastructure.Interface.Constants.CommandNames
    {
    }
}
