/*
 * Pairs a lane ID with an integer status, and both default to 0.
 */
using Renvavex.Entity;
using Renvavex.Generic.Enum;
using Renvavex.Utility;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.LazyInsert
{
    public class LazyInsertInfo
    {
        public int laneID { get; set; }
        public int status { get; set; }
    }
}
