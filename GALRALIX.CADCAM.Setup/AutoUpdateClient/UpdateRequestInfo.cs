namespace GALRALIX.ConnectCaseCenter.AutoUpdate.Client
{
    /// <summary>
    /// What an update request asks the portal for.
    /// </summary>
    public class UpdateRequestInfo
    {
        public Application Application { get; set; }

        /// <summary>
        /// Escaped and sent as the region parameter of the update query.
        /// </summary>
        public string RegionIsoThreeLettersName { get; set; }
    }
}
