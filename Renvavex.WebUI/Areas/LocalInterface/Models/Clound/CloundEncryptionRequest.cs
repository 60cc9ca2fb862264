/*
 * Same shape as CloundCalculateRequest<T>: RequestTime, Sing and Version strings around a typed
 * Parame payload.
 */
using System;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class CloundEncryptionRequest<T>
    {
        public string RequestTime { get; set; }
        public string Sing { get; set; }

        public string Version { get; set; }

        public T Parame { get; set; }
    }
}
