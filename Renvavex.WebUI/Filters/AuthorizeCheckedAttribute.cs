/*
 * Marks a class or method with a Check flag for permission checks; the attribute only holds the
 * flag and enforces nothing itself.
 */
using System;

namespace Renvavex.WebUI.Filters
{
    /// <summary>
    /// 操作权限检查标记; 代码中都以 false 关闭
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class AuthorizeCheckedAttribute : Attribute
    {
        public AuthorizeCheckedAttribute(bool Check = true)
        {
            this.Check = Check;
        }

        public bool Check { get; private set; }
    }
}
