using GALRALIX.CADCAM.Setup.Enums;
using GALRALIX.ConnectCaseCenter.AutoUpdate.Client;

namespace GALRALIX.CADCAM.Setup.Models
{
    /// <summary>
    /// What the dialogs hand on to each other: the portal client, the requested package and the outcome.
    /// </summary>
    public class DataModel
    {
        /// <summary>
        /// Stays NoError, the enum default, until a dialog records a failure.
        /// </summary>
        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// Typed as the class, since the download control methods are not on IAutoUpdateClient.
        /// </summary>
        public AutoUpdateClient AutoUpdateClient { get; set; }

        public UpdateContext UpdateContext { get; set; }

        /// <summary>
        /// The folder the downloaded archive was unzipped into.
        /// </summary>
        public string ExtractionFolder { get; set; }
    }
}
