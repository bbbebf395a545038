namespace GALRALIX.CADCAM.Setup.Models
{
    /// <summary>
    /// A region the package is requested for, with its name in each setup language.
    /// </summary>
    public class RegionModel
    {
        /// <summary>
        /// The region's ISO 3166 three-letter code; none for the "World" entry.
        /// </summary>
        public string IsoThreeLettersName { get; set; }

        /// <summary>
        /// The name shown, in the UI language.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// One name per setup language, each named after its culture code, such as de-DE.
        /// </summary>
        public string DeDEName { get; set; }

        public string EnGBName { get; set; }

        public string EnUSName { get; set; }

        public string EsESName { get; set; }

        public string FrFRName { get; set; }

        public string ItITName { get; set; }
    }
}
