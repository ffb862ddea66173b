using Microsoft.Web.Administration;
using System.Collections.Generic;

namespace Scada.Setup.Code
{
    /// <summary>
    /// Application pools of IIS.
    /// </summary>
    public static class WebAppPool
    {
        /// <summary>
        /// An application pool as the web options page lists it.
        /// </summary>
        public class PoolInfo
        {
            public string Name { get; set; }
            public bool IsDefault { get; set; }
            // The pool runs .NET v4.0 in the Integrated pipeline.
            public bool Proper { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Adds the server's application pools to the list, in the server's order.
        /// </summary>
        public static void FillPoolInfoList(List<PoolInfo> poolList, ServerManager serverMgr)
        {
            foreach (ApplicationPool pool in serverMgr.ApplicationPools)
            {
                poolList.Add(new PoolInfo()
                {
                    Name = pool.Name,
                    IsDefault = pool.Name == "DefaultAppPool",
                    Proper = pool.ManagedRuntimeVersion == "v4.0" && pool.ManagedPipelineMode == ManagedPipelineMode.Integrated
                });
            }
        }
    }
}
