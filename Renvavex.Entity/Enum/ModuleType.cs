using System;

namespace Renvavex.Entity.Enum
{
    /// <summary>
    /// 功能类型
    /// </summary>
    public class ModuleType
    {
        /// <summary>
        /// 菜单
        /// </summary>
        public const int Menu = 0;

        /// <summary>
        /// 按钮
        /// </summary>
        public const int Button = 1;

        /// <summary>
        /// Ajax
        /// </summary>
        public const int Ajax = 2;
    }
}
