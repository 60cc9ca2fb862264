/*
 * Flattens a parent-child list of TreeSelect nodes into depth-first order with indented text and
 * returns it as JSON. ZTreeNode is a plain node shape.
 */
using Renvavex.Utility.Format;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Utility.ResponseModels
{
    /// <summary>
    /// 下拉树节点
    /// </summary>
    public class TreeSelect
    {
        public string id { get; set; }

        public string text { get; set; }

        public string parentId { get; set; }
    }

    /// <summary>
    /// zTree 节点
    /// </summary>
    public class ZTreeNode
    {
        public string id { get; set; }

        public string pId { get; set; }

        public string name { get; set; }

        public bool open { get; set; }
    }

    /// <summary>
    /// 下拉树 JSON
    /// </summary>
    public static class TreeSelectHelper
    {
        /// <summary>
        /// 按父子顺序排列, 子节点文字按层级缩进
        /// </summary>
        public static string ToTreeSelectJson(List<TreeSelect> data)
        {
            var ids = new HashSet<string>(data.Select(t => t.id));
            var result = new List<TreeSelect>();
            // Roots are nodes whose parentId is null or names no node in the list. A cycle with no
            // such root is never reached and is left out.
            AddChildren(data, data.Where(t => t.parentId == null || !ids.Contains(t.parentId)), "", result);
            return result.ToJson();
        }

        private static void AddChildren(List<TreeSelect> data, IEnumerable<TreeSelect> nodes, string blank, List<TreeSelect> result)
        {
            foreach (var node in nodes.ToList())
            {
                result.Add(new TreeSelect { id = node.id, text = blank + node.text, parentId = node.parentId });
                AddChildren(data, data.Where(t => t.parentId == node.id && t != node), blank + "　　", result);
            }
        }
    }
}
