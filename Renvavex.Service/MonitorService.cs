/*
 * Declares GetActiveDevice and IsPortOpen, two parameterless void methods whose bodies contain no
 * statements.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Logic.PConfig;
using System.Net.NetworkInformation;

namespace Renvavex.Service
{
    public class MonitorService
    {
        public void GetActiveDevice()
        {
        }

        public void IsPortOpen()
        {

        }
    }
}
