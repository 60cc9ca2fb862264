/*
 * Provides a MySQL connection source and a generic table-access base. For each entity type, the
 * base reflects SqlSugar attributes once to learn the table name, the mapped columns and the first
 * primary key, then builds SQL text from them and runs it through Dapper. The static constructor
 * also registers a Dapper type map, so result columns bind to properties by mapped name,
 * case-insensitively. Every operation opens and disposes its own connection, so calls share no
 * transaction. Caller where strings go into the SQL as raw text, while values travel as
 * parameters.
 */
using Dapper;
using MySqlConnector;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Renvavex.Logic
{
    /// <summary>
    /// 数据库连接: 环境变量 RENVAVEX_DB, 否则 Web.config connectionStrings "Renvavex"
    /// </summary>
    public static class DbContext
    {
        private static string connectionString;

        public static string ConnectionString
        {
            get
            {
                // The connection string is resolved lazily on first read and cached, and the
                // environment variable wins over the config entry. If neither source exists, null
                // is not cached, so each read tries again.
                if (connectionString == null)
                {
                    connectionString = Environment.GetEnvironmentVariable("RENVAVEX_DB")
                        ?? ConfigurationManager.ConnectionStrings["Renvavex"]?.ConnectionString;
                }
                return connectionString;
            }
            // Setting a value bypasses both sources; setting null makes the next read resolve them
            // again.
            set { connectionString = value; }
        }

        public static IDbConnection Open()
        {
            // Each call returns an already opened connection that the caller must dispose.
            var conn = new MySqlConnection(ConnectionString);
            conn.Open();
            return conn;
        }
    }

    /// <summary>
    /// 实体对应的表 ([SugarTable]/[SugarColumn]) 的增删改查
    /// </summary>
    public class BaseLogic<T> where T : class, new()
    {
        protected static readonly string Table;
        /// <summary>
        /// Columns holds the property, column name and attribute for each mapped property, in
        /// reflection order. Key is the first one marked as primary key, or null if there is none.
        /// </summary>
        protected static readonly List<Tuple<PropertyInfo, string, SugarColumn>> Columns = new List<Tuple<PropertyInfo, string, SugarColumn>>();
        protected static readonly Tuple<PropertyInfo, string, SugarColumn> Key;

        static BaseLogic()
        {
            var table = typeof(T).GetCustomAttribute<SugarTable>();
            Table = table != null ? table.TableName : typeof(T).Name;
            foreach (var prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var col = prop.GetCustomAttribute<SugarColumn>();
                // Properties marked ignore are left out of every query and insert.
                if (col != null && col.IsIgnore)
                {
                    continue;
                }
                // Without an attribute, the property name becomes the column name, and an
                // unconfigured SugarColumn is used so later checks read its default flags.
                var column = Tuple.Create(prop, col?.ColumnName ?? prop.Name, col ?? new SugarColumn());
                Columns.Add(column);
                if (column.Item3.IsPrimaryKey && Key == null)
                {
                    Key = column;
                }
            }
            // Duplicate column names would make ToDictionary throw here, which fails every use of
            // this type. Names absent from the map, such as joined aliases like CName, fall back
            // to a case-insensitive property name match.
            var map = Columns.ToDictionary(c => c.Item2, c => c.Item1, StringComparer.OrdinalIgnoreCase);
            SqlMapper.SetTypeMap(typeof(T), new CustomPropertyTypeMap(typeof(T),
                (type, name) => map.TryGetValue(name, out var p) ? p : type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)));
        }

        /// <summary>
        /// 查询列 (string 属性的整数主键以其数值读出并排序, Dapper 转为字符)
        /// </summary>
        protected static string SelectColumns
        {
            // With no names given, every column is selected plainly in backquotes.
            get { return SelectColumnsNotNull(); }
        }

        /// <summary>
        /// 查询列, names 所列文字栏的 NULL 读作 '' (报表逐栏 ToString 的栏)
        /// </summary>
        protected static string SelectColumnsNotNull(params string[] names)
        {
            // Only columns listed in names are wrapped in IFNULL with an empty string. The match
            // against the mapped name is exact and case-sensitive.
            return string.Join(", ", Columns.Select(c => names.Contains(c.Item2) ? $"IFNULL(`{c.Item2}`, '') AS `{c.Item2}`" : $"`{c.Item2}`"));
        }

        protected static string Where(string where)
        {
            // A null, empty or whitespace where adds nothing, so the query covers the whole table.
            return string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where;
        }

        /// <summary>
        /// 按条件查询 (where 为 SQL 条件, 可为空)
        /// </summary>
        public List<T> Query(string where = null, object param = null, string orderBy = null)
        {
            // orderBy is appended raw, so callers can put a LIMIT after the sort, as
            // GetCareffectivelog does.
            return Rows<T>($"SELECT {SelectColumns} FROM `{Table}`{Where(where)}" + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), param);
        }

        /// <summary>
        /// 任一查询的行 (联表或其他表)
        /// </summary>
        protected static List<TRow> Rows<TRow>(string sql, object param = null)
        {
            // The list is materialized before the connection is disposed.
            using (var conn = DbContext.Open())
            {
                return conn.Query<TRow>(sql, param).ToList();
            }
        }

        /// <summary>
        /// 分页查询, total 为符合条件的总数
        /// </summary>
        public List<T> QueryPage(string where, object param, string orderBy, int pageIndex, int pageSize, out int total)
        {
            // Paging and the total count are left to JoinQuery.Page, with the plain table as the
            // source.
            return JoinQuery.Page<T>(SelectColumns, $"`{Table}`", where, param, orderBy, pageIndex, pageSize, out total);
        }

        /// <summary>
        /// SqlSugar 条件 (ConditionalModel) 转为 SQL 条件
        /// </summary>
        public static string ConditionsToWhere(List<IConditionalModel> conditions, DynamicParameters param)
        {
            var parts = new List<string>();
            if (conditions == null)
            {
                // Null conditions give an empty string, which Where treats as no filter.
                return "";
            }
            // Only ConditionalModel entries are used, and their parameters are named p0, p1 and so
            // on by position. FieldName goes into the SQL raw inside backquotes.
            foreach (var c in conditions.OfType<ConditionalModel>())
            {
                var name = "p" + parts.Count;
                switch (c.ConditionalType)
                {
                    case ConditionalType.Like:
                        parts.Add($"`{c.FieldName}` LIKE @{name}");
                        param.Add(name, "%" + c.FieldValue + "%");
                        break;
                    // Dapper expands the array into a list, so "A,B" becomes NOT IN ('A','B'); a
                    // null value becomes a single empty string.
                    case ConditionalType.NotIn:
                        parts.Add($"`{c.FieldName}` NOT IN @{name}");
                        param.Add(name, (c.FieldValue ?? "").Split(','));
                        break;
                    // Every other conditional type falls back to equality.
                    default:
                        parts.Add($"`{c.FieldName}` = @{name}");
                        param.Add(name, c.FieldValue);
                        break;
                }
            }
            return string.Join(" AND ", parts);
        }

        public T Get(object id)
        {
            // Needs a primary key: if Key is null, this throws.
            return Query($"`{Key.Item2}` = @id", new { id }).FirstOrDefault();
        }

        public List<T> GetListAll()
        {
            return Query();
        }

        /// <summary>
        /// 新增, 返回影响行数; 为 null 的列取表的默认值; 自增主键回写到实体 (标为自增的非主键列照写: 表只有主键自增)
        /// </summary>
        public int Insert(T entity)
        {
            // Null-valued properties are omitted, so the database default applies. The key is
            // dropped only when it is an identity.
            var cols = Columns.Where(c => (c != Key || !c.Item3.IsIdentity) && c.Item1.GetValue(entity) != null).ToList();
            var param = new DynamicParameters();
            foreach (var c in cols)
            {
                param.Add(c.Item2, c.Item1.GetValue(entity));
            }
            var sql = $"INSERT INTO `{Table}` ({string.Join(", ", cols.Select(c => $"`{c.Item2}`"))}) VALUES ({string.Join(", ", cols.Select(c => "@" + c.Item2))})";
            using (var conn = DbContext.Open())
            {
                var rows = conn.Execute(sql, param);
                // LAST_INSERT_ID is read on the same connection as the insert, so it returns this
                // insert's generated key. The key is then converted to the property's underlying
                // type; for example, long 42 becomes int 42 for an int? key.
                if (Key != null && Key.Item3.IsIdentity)
                {
                    var id = conn.ExecuteScalar<long>("SELECT LAST_INSERT_ID()");
                    var type = Nullable.GetUnderlyingType(Key.Item1.PropertyType) ?? Key.Item1.PropertyType;
                    Key.Item1.SetValue(entity, Convert.ChangeType(id, type));
                }
                return rows;
            }
        }

        /// <summary>
        /// 按主键修改全部列, 返回影响行数
        /// </summary>
        public int Update(T entity)
        {
            // Every non-key column is written, including nulls, so the entity must be fully
            // loaded. Parameters are added for all columns, including the key that the WHERE uses.
            var cols = Columns.Where(c => c != Key).ToList();
            var param = new DynamicParameters();
            foreach (var c in Columns)
            {
                param.Add(c.Item2, c.Item1.GetValue(entity));
            }
            var sql = $"UPDATE `{Table}` SET {string.Join(", ", cols.Select(c => $"`{c.Item2}` = @{c.Item2}"))} WHERE `{Key.Item2}` = @{Key.Item2}";
            using (var conn = DbContext.Open())
            {
                return conn.Execute(sql, param);
            }
        }

        public int Delete(object id)
        {
            // Also needs a primary key. It returns the number of rows deleted, which is 0 when the
            // id is absent.
            return Execute($"DELETE FROM `{Table}` WHERE `{Key.Item2}` = @id", new { id });
        }

        /// <summary>
        /// Lets subclasses run their own SQL on a fresh connection and returns the number of
        /// affected rows.
        /// </summary>
        protected int Execute(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            {
                return conn.Execute(sql, param);
            }
        }

        /// <summary>
        /// Returns the first column of the first row, converted by Dapper to TValue.
        /// </summary>
        protected TValue Scalar<TValue>(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            {
                return conn.ExecuteScalar<TValue>(sql, param);
            }
        }
    }
}
