/*
 * Scores licence plate similarity with FuzzySharp's Fuzz.Ratio and picks the on-site record whose
 * entry plate best matches a search plate.
 */
using FuzzySharp;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;

namespace Renvavex.Bll.Fuzzy
{
    /// <summary>
    /// 车牌模糊比对
    /// </summary>
    public static class FuzzyExecutor
    {
        /// <summary>
        /// 两个车牌的相似度 (0-100)
        /// </summary>
        public static double GetSimilarityScore(string plate1, string plate2)
        {
            // Null plates are compared as empty strings, and the result is an integer from 0 to
            // 100.
            return Fuzz.Ratio(plate1 ?? "", plate2 ?? "");
        }

        /// <summary>
        /// 在场车辆 (r_inoutrecord State = 1) 中与 plateToSearch 最相似且相似度不低于 threshold 的记录 (InOutSimilar 为相似度), 没有则 null
        /// </summary>
        public static InOutRecord GetTopMatchedInOutRecord(string plateToSearch, int threshold)
        {
            InOutRecord best = null;
            // Newest entries come first, and the strict > keeps the first record seen on a tie.
            // For example, with threshold 80 and scores 85, 90, 90, the newer of the two 90
            // records is returned.
            foreach (var record in new InOutRecordLogic().Query("State = 1", null, "InTime DESC"))
            {
                var score = GetSimilarityScore(plateToSearch, record.InPlate);
                if (score >= threshold && (best == null || score > best.InOutSimilar))
                {
                    // InOutSimilar is set only on records that become the best match at some
                    // point.
                    record.InOutSimilar = score;
                    best = record;
                }
            }
            return best;
        }
    }
}
