// Stands in for the OCPP charging back-end at the OcppApiServerUrl setting (127.0.0.1:18008): POST /chargeStation/status
// {chargeStationID} answers the station's status. No charge box is connected to this stand-in: a station it is asked
// about has none (all counts 0); a station ID of 0 (not set) is unknown and answers status "failed".
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;

namespace Renvavex.Stubs.Hosts
{
    public class OcppBackend : HttpHost
    {
        protected override int Port => 18008;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            if (request.Url.AbsolutePath != "/chargeStation/status")
            {
                throw new System.ArgumentException("unknown path " + request.Url.AbsolutePath);
            }
            var id = (int?)JObject.Parse(body)["chargeStationID"] ?? 0;
            if (id == 0)
            {
                return JsonConvert.SerializeObject(new { status = "failed" });
            }
            return JsonConvert.SerializeObject(new
            {
                status = "success",
                chargeStationID = id.ToString(),
                chargeStationName = "充電站 " + id,
                totalChargeBox = 0,
                availableChargeBox = 0,
                occupiedChargeBox = 0,
                totalParkingSlot = 0,
                availableParkingSlot = 0,
                occupiedParkingSlot = 0,
                chargeBoxesStatus = new object[0]
            });
        }
    }
}
