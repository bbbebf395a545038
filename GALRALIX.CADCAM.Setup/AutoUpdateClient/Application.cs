using System;

namespace GALRALIX.ConnectCaseCenter.AutoUpdate.Client
{
    /// <summary>
    /// An application known to the update portal.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// Name and Version make up the application part of the portal's update query.
        /// </summary>
        public Application(string name, Version version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }

        public Version Version { get; }
    }
}
