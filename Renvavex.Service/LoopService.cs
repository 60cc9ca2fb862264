/*
 * Declares the LoopService class, which holds only empty region markers and no members.
 */
using Renvavex.Entity;
using Renvavex.Entity.PConfig;
using Renvavex.Logic.PConfig;
using Renvavex.Utility;

namespace Renvavex.Service
{
    public class LoopService
    {
        #region GetData

        #endregion


        #region Private


        #endregion

    }
}
