/*
 * Same shape as LazyInsertInfo: a lane ID and a status.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.LazyInsert
{
    public class LazyInsertSR810Info
    {
        public int laneID { get; set; }
        public int status { get; set; }
    }
}
