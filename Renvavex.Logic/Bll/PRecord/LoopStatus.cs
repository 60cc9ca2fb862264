namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 车道线圈状态 (1 有车, 0 无车): loop_a 车道的车辆线圈, loop_b 二线圈模式的第二个线圈
    /// </summary>
    public class LoopStatus
    {
        /// <summary>
        /// 1 when the lane's vehicle loop reports a car, otherwise 0.
        /// </summary>
        public int loop_a { get; set; }

        /// <summary>
        /// Stays 0 unless the box runs in two-loop mode.
        /// </summary>
        public int loop_b { get; set; }
    }
}
