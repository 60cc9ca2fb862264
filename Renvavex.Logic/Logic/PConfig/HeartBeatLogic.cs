/*
 * Lists heartbeat rows filtered by a caller-built condition and ordered by Name.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    public class HeartBeatLogic : BaseLogic<HeartBeat>
    {
        public List<HeartBeat> GetList(string where)
        {
            return Query(where, null, "Name");
        }
    }
}
