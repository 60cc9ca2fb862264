using Renvavex.Entity.FCar;
using System.Collections.Generic;

namespace Renvavex.Logic.FCar
{
    public partial class CareffectiveLogic : BaseLogic<Careffectivelog>
    {
        /// <summary>
        /// 续费记录 (where 为 y_careffectivelog 的条件)
        /// </summary>
        public List<Careffectivelog> GetCareffectivelogList(string where)
        {
            return Query(where, null, "CreateTime");
        }

        /// <summary>
        /// 已上传云端
        /// </summary>
        public void UpdateUpload(string id)
        {
            Execute("UPDATE `y_careffectivelog` SET Upload = 2 WHERE Id = @id", new { id });
        }
    }
}
