namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// value is an int, so only numeric settings fit this shape.
    /// </summary>
    public  class ConfigInfo
    {
        /// <summary>
        /// 属性名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 属性值
        /// </summary>
        public int value { get; set; }

        /// <summary>
        /// 属性描述
        /// </summary>
        public string desc { get; set; }
    }
}
