using System.IO;

namespace GALRALIX.ConnectCaseCenter.AutoUpdate.Client.Interface
{
    /// <summary>
    /// Client of the update portal.
    /// </summary>
    public interface IAutoUpdateClient
    {
        /// <summary>
        /// True when the portal answers its health request.
        /// </summary>
        bool IsServerAvailable();

        /// <summary>
        /// Asks the portal for the package of an application in a region.
        /// </summary>
        UpdateContext RequestUpdate(UpdateRequestInfo info, DirectoryInfo destination);
    }
}
