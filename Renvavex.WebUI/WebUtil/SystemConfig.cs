/*
 * Builds an XML tree of lanes, each holding the devices bound to it. Devices are loaded once and
 * matched against each lane's device ids, so a device used by several lanes appears under each of
 * them.
 */
using Renvavex.Logic.PConfig;
using System.Linq;
using System.Xml;

namespace Renvavex.WebUI.WebUtil
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public class SystemConfig
    {
        /// <summary>
        /// 车道与设备的配置: ChannelDeviceInfo/Channel (车道) 下为其相机、电脑、控制器等设备
        /// </summary>
        public XmlDocument GetChannelDeviceInfo()
        {
            // Loaded once before the loop so each lane is matched in memory rather than by a new
            // query.
            var devices = new DeviceInfoLogic().GetListAll();
            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("ChannelDeviceInfo"));
            foreach (var lane in new ChannelLogic().GetList())
            {
                var node = (XmlElement)root.AppendChild(doc.CreateElement("Channel"));
                node.SetAttribute("Id", lane.Id);
                node.SetAttribute("ChannelName", lane.ChannelName);
                node.SetAttribute("InOutType", lane.InOutType.ToString());
                node.SetAttribute("Area", lane.Area);
                // Null or non-positive slots are dropped, since a null compared with > 0 is false;
                // ids are turned to strings to match IId.
                var ids = new[] { lane.Camera, lane.BallotBoxes, lane.Computer, lane.Control, lane.Led, lane.Kiosk }.Where(i => i > 0).Select(i => i.ToString());
                // Devices come out in device-list order, not in the slot order above.
                foreach (var device in devices.Where(d => ids.Contains(d.IId)))
                {
                    var item = (XmlElement)node.AppendChild(doc.CreateElement("Device"));
                    item.SetAttribute("IId", device.IId);
                    item.SetAttribute("Name", device.Name);
                    item.SetAttribute("DeviceType", device.DeviceType.ToString());
                    item.SetAttribute("IP", device.IP);
                    // A null port becomes an empty attribute value.
                    item.SetAttribute("Port", device.Port.ToString());
                    item.SetAttribute("SerialNumber", device.SerialNumber);
                }
            }
            return doc;
        }
    }
}
