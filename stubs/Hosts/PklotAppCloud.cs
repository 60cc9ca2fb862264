// Stands in for the Pklot app cloud of Goosafe (setting PklotAppCloudAPIHost, 127.0.0.1:18018): the same API as the
// ElvaRa cloud (ElvaRaCloud.cs) for app type PklotApp (16).
namespace Renvavex.Stubs.Hosts
{
    public class PklotAppCloud : ElvaRaCloud
    {
        protected override int Port => 18018;

        protected override int AppType => 16;
    }
}
