using Renvavex.Entity.PConfig;
using System.Linq;

namespace Renvavex.Logic.PConfig
{
    public partial class DeviceInfoLogic : BaseLogic<DeviceInfo>
    {
        public DeviceInfo GetDeviceInfoBySerialNumber(string serialNumber)
        {
            return Query("SerialNumber = @serialNumber", new { serialNumber }).FirstOrDefault();
        }
    }
}
