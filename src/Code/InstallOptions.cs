namespace Scada.Setup.Code
{
    /// <summary>
    /// Options that the setup pages hand on to the install.
    /// </summary>
    public class InstallOptions
    {
        /// <summary>
        /// Web application options: virtual folder, site and application pool.
        /// </summary>
        public class WebOptions
        {
            public string VirtualDir { get; set; }
            public string SiteName { get; set; }
            public string PoolName { get; set; }
        }
    }
}
