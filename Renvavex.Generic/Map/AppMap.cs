/*
 * Static lookups from app types, app event types and event directions to host addresses or display
 * labels, filled once when the class is first used.
 */
using Renvavex.Generic.Enum;
using System.Collections.Generic;

namespace Renvavex.Generic.Map
{
    public class AppMap
    {
        public AppMap() { }

        /// <summary>
        /// Only two AppType keys exist; any other value, None included, raises KeyNotFoundException
        /// through the indexer, so TryGetValue is needed for unlisted types. Aliases sharing a
        /// value find the same entry.
        /// </summary>
        public static Dictionary<AppType, string> AppTypeToProdCloudAPIHost = new Dictionary<AppType, string>()
        {
            { AppType.ElvaRa, "http://elvara.goosafe.net" },
            { AppType.PklotApp, "https://pklotapp.goosafe.net" }
        };

        /// <summary>
        /// Holds the same two keys and the same hosts as the production map.
        /// </summary>
        public static Dictionary<AppType, string> AppTypeToTestCloudAPIHost = new Dictionary<AppType, string>()
        {
            { AppType.ElvaRa, "http://elvara.goosafe.net" },
            { AppType.PklotApp, "https://pklotapp.goosafe.net" },
            
        };

        /// <summary>
        /// Same two keys as the host maps, so an app type missing there is missing here too.
        /// </summary>
        public static Dictionary<AppType, string> AppTypeToName = new Dictionary<AppType, string>()
        {
            { AppType.ElvaRa, "ElvaRa" },
            { AppType.PklotApp, "PklotApp" }
        };

        /// <summary>
        /// Covers all three AppEventType members, so any defined event type resolves to a label.
        /// </summary>
        public static Dictionary<AppEventType, string> AppEventTypeToName = new Dictionary<AppEventType, string>()
        {
            { AppEventType.Entrance, "入場" },
            { AppEventType.Exit, "離場" },
            { AppEventType.Paid, "繳費" }
        };

        /// <summary>
        /// Covers both AppEventDirection members.
        /// </summary>
        public static Dictionary<AppEventDirection, string> AppEventDirectionToName = new Dictionary<AppEventDirection, string>()
        {
            { AppEventDirection.InBound, "接收" },
            { AppEventDirection.OutBound, "發送" }
        };
    }
}
