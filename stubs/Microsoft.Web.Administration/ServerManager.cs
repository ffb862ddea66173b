// Stand-in for IIS's configuration API (Microsoft.Web.Administration), which no package registry
// serves and which needs IIS. It reads the sites and application pools of IIS's configuration file,
// applicationHost.config: the file named by APPLICATION_HOST_CONFIG, else IIS's own. Only the
// members that the setup pages call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ManagedPipelineMode
    {
        Integrated,
        Classic
    }

    public class Site
    {
        public string Name { get; set; }
    }

    public class ApplicationPool
    {
        public string Name { get; set; }
        public string ManagedRuntimeVersion { get; set; }
        public ManagedPipelineMode ManagedPipelineMode { get; set; }
    }

    public class ServerManager
    {
        private XElement appHost;

        /// <summary>
        /// The sites; throws where the configuration file is missing or unreadable.
        /// </summary>
        public List<Site> Sites
        {
            get
            {
                return AppHost.Elements("sites").Elements("site")
                    .Select(site => new Site() { Name = (string)site.Attribute("name") }).ToList();
            }
        }

        /// <summary>
        /// The application pools; a pool's missing runtime or mode comes from applicationPoolDefaults,
        /// else from IIS's defaults v4.0 and Integrated.
        /// </summary>
        public List<ApplicationPool> ApplicationPools
        {
            get
            {
                IEnumerable<XElement> pools = AppHost.Elements("applicationPools");
                XElement defaults = pools.Elements("applicationPoolDefaults").FirstOrDefault();
                Func<XElement, string, string, string> attr = (pool, name, defaultValue) =>
                    (string)pool.Attribute(name) ?? (string)defaults?.Attribute(name) ?? defaultValue;

                return pools.Elements("add").Select(pool => new ApplicationPool()
                {
                    Name = (string)pool.Attribute("name"),
                    ManagedRuntimeVersion = attr(pool, "managedRuntimeVersion", "v4.0"),
                    ManagedPipelineMode = (ManagedPipelineMode)Enum.Parse(typeof(ManagedPipelineMode),
                        attr(pool, "managedPipelineMode", "Integrated"), true)
                }).ToList();
            }
        }

        private XElement AppHost
        {
            get
            {
                if (appHost == null)
                {
                    string fileName = Environment.GetEnvironmentVariable("APPLICATION_HOST_CONFIG") ??
                        Environment.ExpandEnvironmentVariables(@"%windir%\System32\inetsrv\config\applicationHost.config");
                    appHost = XDocument.Load(fileName).Root.Element("system.applicationHost");
                }

                return appHost;
            }
        }
    }
}
