using System;
using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// LED显示内容类
    /// </summary>
    [SugarTable("p_ledcontent")]
    public class Ledcontent
    {
        /// <summary>
        /// LID
        /// </summary>
        [SugarColumn(ColumnName = "Lid", IsPrimaryKey = true, IsIdentity = true)]
        public string Lid { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        [SugarColumn(ColumnName = "Type")]
        public int? Type { get; set; }

        /// <summary>
        /// OneType
        /// </summary>
        [SugarColumn(ColumnName = "OneType")]
        public int? OneType { get; set; }

        /// <summary>
        /// OneContent
        /// </summary>
        [SugarColumn(ColumnName = "OneContent")]
        public string OneContent { get; set; }

        /// <summary>
        /// TwoType
        /// </summary>
        [SugarColumn(ColumnName = "TwoType")]
        public int? TwoType { get; set; }

        /// <summary>
        /// TwoContent
        /// </summary>
        [SugarColumn(ColumnName = "TwoContent")]
        public string TwoContent { get; set; }

        /// <summary>
        /// ThreeType
        /// </summary>
        [SugarColumn(ColumnName = "ThreeType")]
        public int? ThreeType { get; set; }

        /// <summary>
        /// ThreeContent
        /// </summary>
        [SugarColumn(ColumnName = "ThreeContent")]
        public string ThreeContent { get; set; }

        /// <summary>
        /// FourType
        /// </summary>
        [SugarColumn(ColumnName = "FourType")]
        public int? FourType { get; set; }

        /// <summary>
        /// FourContent
        /// </summary>
        [SugarColumn(ColumnName = "FourContent")]
        public string FourContent { get; set; }

        /// <summary>
        /// Trajectory
        /// </summary>
        [SugarColumn(ColumnName = "Trajectory")]
        public int? Trajectory { get; set; }

        /// <summary>
        /// FontColor
        /// </summary>
        [SugarColumn(ColumnName = "FontColor")]
        public int? FontColor { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        [SugarColumn(ColumnName = "Status")]
        public int? Status { get; set; }
    }
}
