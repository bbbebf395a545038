namespace GALRALIX.CADCAM.Setup.Models
{
    /// <summary>
    /// A language the setup offers, named after its culture.
    /// </summary>
    public class WebdownloaderLanguageModel
    {
        public WebdownloaderLanguageModel(string name, string displayName, string nativeName)
        {
            Name = name;
            DisplayName = displayName;
            NativeName = nativeName;
        }

        /// <summary>
        /// The culture name, e.g. de-DE.
        /// </summary>
        public string Name { get; }

        public string DisplayName { get; }

        public string NativeName { get; }

        /// <summary>
        /// Only the language chosen at start-up gets this set. Later changes raise no change
        /// notification.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
