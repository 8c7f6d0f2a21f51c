using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Text.RegularExpressions;
using SoldeVex.ZentaRa.Product.Core.DataComponent;

namespace SoldeVex.ZentaRa.Product.HR.SysData
{
	public partial class SystUtility
	{
		/// <summary>
		/// The primary-key columns of the table, in key order. An unknown table gives an empty list.
		/// </summary>
		public static List<TableColumnDef> GetPrimaryKeyOfTable(string table)
		{
			return GetColumnDefs(table, true);
		}

		/// <summary>
		/// All columns of the table, in table order. An unknown table gives an empty list.
		/// </summary>
		public static List<TableColumnDef> GetColumnOfTable(string table)
		{
			return GetColumnDefs(table, false);
		}

		public static List<TableColumnDef> GetColumnOfMDType(string mdType)
		{
			return GetColumnOfTable(GetTableOfMDType(mdType));
		}

		// Reads the definitions from the database's own catalog. The declared type gives data_type
		// and its sizes: varchar(20) a length of 20, nvarchar(20) a length of 40 bytes,
		// decimal(15,2) a precision of 15 and a scale of 2.
		private static List<TableColumnDef> GetColumnDefs(string table, bool keysOnly)
		{
			List<TableColumnDef> columns = new List<TableColumnDef>();
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				DbConnection conn = ((EntityConnection)ent.Connection).StoreConnection;
				conn.Open();
				using (DbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = "SELECT name, type, \"notnull\", pk FROM pragma_table_info(@table) "
						+ (keysOnly ? "WHERE pk > 0 ORDER BY pk" : "ORDER BY cid");
					DbParameter param = cmd.CreateParameter();
					param.ParameterName = "@table";
					param.Value = (object)table ?? DBNull.Value;
					cmd.Parameters.Add(param);
					using (DbDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							Match type = Regex.Match(reader.GetString(1), @"^\s*(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\))?");
							TableColumnDef col = new TableColumnDef();
							col.column_name = reader.GetString(0);
							col.data_type = type.Groups[1].Value.ToLowerInvariant();
							col.allow_null = reader.GetInt64(2) == 0 ? 1 : 0;
							int size = type.Groups[2].Success ? int.Parse(type.Groups[2].Value) : 0;
							if (col.data_type == "varchar")
								col.length = size;
							if (col.data_type == "nvarchar")
								col.length = size * 2;
							if (col.data_type == "decimal")
							{
								col.precision = size;
								col.scale = type.Groups[3].Success ? int.Parse(type.Groups[3].Value) : 0;
							}
							columns.Add(col);
						}
					}
				}
			}
			return columns;
		}
	}
}
