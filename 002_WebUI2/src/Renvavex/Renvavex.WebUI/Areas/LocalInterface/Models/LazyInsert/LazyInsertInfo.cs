using Renvavex.Entity;
using Renvavex.Entity.Configuration;
using Renvavex.Generic.Enum;
using Renvavex.Utility;
using Renvavex.Utility.Config;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.LazyInsert
{
    public class LazyInsertInfo
    {
        public int laneID { get; set; }
        public int status { get; set; }
    }
}
