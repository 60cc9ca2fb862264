// Stand-in for the SqlSugar ORM, which no registry serves: only what Renvavex uses.
// The entities carry these attributes; Renvavex.Logic maps them to SQL itself (Dapper + MySqlConnector).
using System;

namespace SqlSugar
{
    /// <summary>
    /// Base class of the entities (no member of it is used)
    /// </summary>
    public class ModelContext
    {
    }

    /// <summary>
    /// Table an entity maps to
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SugarTable : Attribute
    {
        public SugarTable(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; set; }
    }

    /// <summary>
    /// Column a property maps to
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumn : Attribute
    {
        public string ColumnName { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsIdentity { get; set; }
        public bool IsIgnore { get; set; }
    }

    public interface IConditionalModel
    {
    }

    /// <summary>
    /// One search condition: FieldName ConditionalType FieldValue
    /// </summary>
    public class ConditionalModel : IConditionalModel
    {
        public string FieldName { get; set; }
        public ConditionalType ConditionalType { get; set; }
        public string FieldValue { get; set; }
    }

    public enum ConditionalType
    {
        Equal = 0,
        Like = 1,
        NotIn = 2
    }

    public enum OrderByType
    {
        Asc = 0,
        Desc = 1
    }
}
