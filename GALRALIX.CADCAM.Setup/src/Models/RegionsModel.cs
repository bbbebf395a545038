/*
 * Reads the embedded semicolon-separated regions resource when the model is constructed and fills
 * Regions with one RegionModel per data line. Empty lines and lines beginning with '#' are
 * skipped.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GALRALIX.CADCAM.Setup.Models
{
    /// <summary>
    /// The regions of the regions file shipped in the assembly (Resources/Regions.csv).
    /// </summary>
    public class RegionsModel
    {
        private const string RegionsResource = "GALRALIX.CADCAM.Setup.Resources.Regions.csv";

        public RegionsModel()
        {
            // GetManifestResourceStream returns null for a resource name it doesn't find, and the
            // StreamReader then throws ArgumentNullException.
            using (var stream = typeof(RegionsModel).Assembly.GetManifestResourceStream(RegionsResource))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    // ISO code;de-DE;en-GB;en-US;es-ES;fr-FR;it-IT
                    var fields = line.Split(';');
                    // A line with fewer than seven fields throws IndexOutOfRangeException, and
                    // fields after the seventh are ignored.
                    Regions.Add(new RegionModel
                    {
                        IsoThreeLettersName = fields[0],
                        DeDEName = fields[1],
                        EnGBName = fields[2],
                        EnUSName = fields[3],
                        EsESName = fields[4],
                        FrFRName = fields[5],
                        ItITName = fields[6]
                    });
                }
            }
        }

        /// <summary>
        /// The initializer runs before the constructor body, so the list exists when lines are
        /// added.
        /// </summary>
        public List<RegionModel> Regions { get; } = new List<RegionModel>();
    }
}
