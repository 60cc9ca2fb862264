// Stands in for the SR810 box of a second lane (DeviceInfo IP/Port 127.0.0.1:18030): the same box as SR810Box, with
// its own loop inputs, tag buffers and received list, so that what a test plays at one lane does not reach another.
namespace Renvavex.Stubs.Hosts
{
    public class SecondSR810Box : SR810Box
    {
        protected override int Port => 18030;
    }
}
