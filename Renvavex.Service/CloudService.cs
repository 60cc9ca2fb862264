/*
 * Declares a public System.Timers timer field and an UpdataAPSStatus method with no statements.
 */
using System.Timers;

namespace Renvavex.Service
{
    public class CloudService
    {

        public Timer updateAPSStatusTimer;

        public void UpdataAPSStatus()
        {

        }
    }
}
