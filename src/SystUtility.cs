/*
 * Static helpers over the Entity Framework context: reading configuration and parameter tables,
 * cutting name-to-value dictionaries down to the columns or primary keys of a named table,
 * checking values against column types, and generic add, update, delete, count and select over
 * entity sets chosen by name through reflection. Entity types are looked up by name in the
 * data-component assembly, and the same name is used as the context's entity set, so each
 * entityName argument names both. Object IDs come either from a generator method named in the
 * hr_cust_orm_o_catalog row, invoked by reflection, or from that row's zero-padded last_id
 * counter. SaveRelationORM ties these together: it builds paired forward and backward relationship
 * rows, picks their seq numbers with the count and select helpers, and hands both to the
 * time-constraint update. Methods that take a context work in the caller's one, while the
 * parameter lookups create and dispose their own.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using SoldeVex.Core.Utility.Implementations;
using SoldeVex.Core.Utility.Interfaces;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Configuration;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.WebComponent.WebState;
using SoldeVex.ZentaRa.Product.HR.SQLCLRComponent.SQLUtil;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Reflection.Emit;
using log4net;
using System.Data;


namespace SoldeVex.ZentaRa.Product.HR.SysData
{
	public partial class SystUtility
	{
		
		/// <summary>
		/// Shared logger for the class. The generator lookups log their failures here and carry on
		/// instead of rethrowing.
		/// </summary>
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		
		/// <summary>
		/// Describes one column of a table, as returned by GetPrimaryKeyOfTable and
		/// GetColumnOfTable. CheckColumn compares values against data_type, length, precision and
		/// scale, and treats nvarchar length as bytes. ValidateDataFieldInDB treats allow_null 0 as
		/// a column that must be supplied.
		/// </summary>
		public class TableColumnDef
		{
			public string column_name { get; set; }
			public int allow_null { get; set; }
			public string data_type { get; set; }
			public int length { get; set; }
			public int precision { get; set; }
			public int scale { get; set; }
		}

		
		/// <summary>
		/// Reads an appSettings entry and turns a missing or empty value into an empty string, so
		/// callers never get null. The EncDataImp key is special: whatever the config file says,
		/// its value comes from the ENCRYPTPAYROLL payroll parameter in force today for
		/// Config.Landscape.
		/// </summary>
		public static string GetAppSet(string key)
		{
			IDateTimeInterface dtIf = new DateTimeImplementation();
			string val = ConfigurationManager.AppSettings[key];

			if (key == "EncDataImp")
			{
				string trx_date;
				trx_date = dtIf.DateTimeToSAPDate(DateTime.Now).ToString();
				// Today is passed as both the start and the end of the period, so the lookup finds
				// the parameter row whose validity range contains today.
				val = SystUtility.GetPayrollParamStat(Config.Landscape, trx_date, trx_date, "ENCRYPTPAYROLL");
			}
			if (String.IsNullOrEmpty(val)) return "";
			return val;
		}

		
		/// <summary>
		/// Returns the value of a payroll parameter for a landscape whose validity range overlaps
		/// the given period, or an empty string when no row does. Dates are compared as strings, so
		/// start_date, end_date and both period bounds need the same fixed-width digit format for
		/// text order to match date order.
		/// </summary>
		public static string GetPayrollParamStat(string landscape, string sPeriod, string ePeriod, string payParam)
		{
			List<hr_cu0307> data_cu0307 = new List<hr_cu0307>();

			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				if (data_cu0307 == null || data_cu0307.Count == 0)
				{
					data_cu0307 = (from x in ent.hr_cu0307 where x.landscape == landscape select x).ToList();
				}
				// A row matches when either period bound lies inside its inclusive start_date to
				// end_date range; the second test, not end_date < ePeriod, means end_date >=
				// ePeriod. For example, a row from 100 to 200 and a period from 150 to 300 match
				// because 150 falls inside. A row lying wholly inside the period, such as 120 to
				// 130 against 100 to 300, does not match. When several rows match, the first
				// returned wins.
				var _stat = data_cu0307.Where(x =>
					x.landscape == landscape
					&&
					x.pay_param == payParam
					&&
					((
						x.start_date.CompareTo(sPeriod) <= 0 &&
						x.end_date.CompareTo(sPeriod) >= 0
					)
					||
					(
						x.start_date.CompareTo(ePeriod) <= 0
						&&
						!(x.end_date.CompareTo(ePeriod) < 0)
					))
				).Select(x => x.value).FirstOrDefault();

				if (String.IsNullOrEmpty(_stat))
				{
					return "";
				}
				else
				{
					return _stat;
				}
			}
		}

		/// <summary>
		/// Looks up a system parameter in the landscape named by the LandsSystem app setting.
		/// </summary>
		public static string GetSystemParam(string param)
		{
			return GetSystemParam(param, SystUtility.GetAppSet("LandsSystem"));
		}

		
		/// <summary>
		/// Parameter names match case-insensitively because both sides are lowered. A missing row
		/// or an empty value gives an empty string.
		/// </summary>
		private static string GetSystemParam(string param, string landscape)
		{
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				var _res = ent.base_sys_param
					.Where(x => x.landscape == landscape && x.param.ToLower().CompareTo(param.ToLower()) == 0)
					.Select(x => x.value).FirstOrDefault();
				if (String.IsNullOrEmpty(_res))
				{
					return "";
				}
				else
				{
					return _res;
				}
			}
		}

		/// <summary>
		/// Returns the table configured for a master-data type in hr_cust_md_conf, or an empty
		/// string if the type is not configured. The match ignores landscape, so the first
		/// configured row for the type is used.
		/// </summary>
		public static string GetTableOfMDType(string _mdType)
		{
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				string _res;
				_res = ent.hr_cust_md_conf.Where(x => x.md_type == _mdType)
					.Select(x => x.table_name).FirstOrDefault();
				return _res == null ? "" : _res;
			}
			
		}

		/// <summary>
		/// Same lookup as GetTableOfMDType, but returns md_sub_fieldname instead of the table name.
		/// </summary>
		public static string GetFieldMDSubOfMDType(string _mdType)
		{
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				string _res;
				_res = ent.hr_cust_md_conf.Where(x => x.md_type == _mdType)
					.Select(x => x.md_sub_fieldname).FirstOrDefault();
				return _res == null ? "" : _res;
			}
			
		}
		/// <summary>
		/// Resolves the master-data type to its table and returns that table's primary-key columns.
		/// An unknown type passes a null table name on to GetPrimaryKeyOfTable.
		/// </summary>
		public static List<TableColumnDef> GetPrimaryKeyOfMDType(string _mdType)
		{
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				string _res;
				_res = ent.hr_cust_md_conf.Where(x => x.md_type == _mdType)
					.Select(x => x.table_name).FirstOrDefault();
				return GetPrimaryKeyOfTable(_res);
			}
		}

		
		/// <summary>
		/// Keeps only the entries of values whose names are primary-key columns of the table and
		/// whose values are not null. For example, with keys landscape and object and values
		/// {landscape: X, object: null, name: Y}, the result is {landscape: X}. A caller therefore
		/// cannot tell a missing key from a null one.
		/// </summary>
		public static Dictionary<string, object> ExtractKeyFromData(string entityTabel, Dictionary<string, object> values)
		{
			List<TableColumnDef> _primaryKeys = GetPrimaryKeyOfTable(entityTabel);
			Dictionary<string, object> _keyPair = new Dictionary<string, object>();

			foreach (TableColumnDef _pk in _primaryKeys)
			{
				if (values.Keys.Contains(_pk.column_name))
				{
					var val = values[_pk.column_name];
					if (val != null)
					{
						_keyPair.Add(_pk.column_name, val);
					}
				}
			}
			return _keyPair;
		}

		/// <summary>
		/// Same filtering as ExtractKeyFromData, except the key columns are found through the
		/// master-data type's configured table.
		/// </summary>
		public static Dictionary<string, object> ExtractKeyFromDataMType(string mdtype, Dictionary<string, object> values)
		{
			List<TableColumnDef> _primaryKeys = GetPrimaryKeyOfMDType(mdtype);
			Dictionary<string, object> _keyPair = new Dictionary<string, object>();

			foreach (TableColumnDef _pk in _primaryKeys)
			{
				if (values.Keys.Contains(_pk.column_name))
				{
					var val = values[_pk.column_name];
					if (val != null)
					{
						_keyPair.Add(_pk.column_name, val);
					}
				}
			}
			return _keyPair;
		}

		//usually to update single entity
		
		public static Dictionary<string, object> ExtractJustValueFromData(string entityTabel, Dictionary<string, object> values)
		{
			// Keeps the table's non-key columns that are present in values with non-null values,
			// the complement of ExtractKeyFromData for the same input. Entries that name no column
			// of the table are dropped.
			List<TableColumnDef> _primaryKeys = GetPrimaryKeyOfTable(entityTabel);
			List<TableColumnDef> _columns = GetColumnOfTable(entityTabel);

			Dictionary<string, object> _valuePair = new Dictionary<string, object>();

			foreach (TableColumnDef _col in _columns)
			{
				if (_primaryKeys.Select(x => x.column_name).Contains(_col.column_name))
				{	//jika value merupakan primary key jangan gunakan
					continue;
				}

				if (values.Keys.Contains(_col.column_name))
				{
					var val = values[_col.column_name];
					if (val != null)
					{
						_valuePair.Add(_col.column_name, val);
					}
				}

			}
			return _valuePair;
		}

		
		/// <summary>
		/// Keeps every column of the table, key or not, that is present in values with a non-null
		/// value; all other entries are dropped.
		/// </summary>
		public static Dictionary<string, object> ExtractTableDataFromAllData(string entityTabel, Dictionary<string, object> values)
		{
			List<TableColumnDef> _columns = GetColumnOfTable(entityTabel);
			Dictionary<string, object> _dataPair = new Dictionary<string, object>();

			foreach (TableColumnDef _col in _columns)
			{
				if (values.Keys.Contains(_col.column_name))
				{
					var val = values[_col.column_name];
					if (val != null)
					{
						_dataPair.Add(_col.column_name, val);
					}
				}
			}
			return _dataPair;
		}

		/// <summary>
		/// Builds the same column-to-value map from an object. Each table column is looked up as a
		/// public property of that name on objData's runtime type. Null values, and columns with no
		/// matching property, are skipped.
		/// </summary>
		public static Dictionary<string, object> ExtractDataFromObjectData(string entityTabel, object objData)
		{
			List<TableColumnDef> _columns = GetColumnOfTable(entityTabel);
			Dictionary<string, object> _dataPair = new Dictionary<string, object>();

			foreach (TableColumnDef _col in _columns)
			{
				PropertyInfo pInfo = objData.GetType().GetProperty(_col.column_name);
				if (pInfo != null)
				{
					var val = pInfo.GetValue(objData,null);
					if (val != null)
					{
						_dataPair.Add(_col.column_name, val);
					}
				}
			}
			return _dataPair;
		}

		//berdasarkan primary key yang disupply dari table source, update field dest yang bukan primary key

		
		public static void CopyNotKeyFields(string entityTabel, Dictionary<string, object> source, ref Dictionary<string, object> dest)
		{
			// Copies every non-key entry of source into dest, overwriting values already there and
			// adding new ones. Unlike the Extract methods, it also copies null values and names
			// that are not columns of the table. So dest keeps its own key values and takes
			// everything else from source.
			List<TableColumnDef> _primaryKeys = GetPrimaryKeyOfTable(entityTabel);

			foreach (string key in source.Keys)
			{
				if (_primaryKeys.Select(x => x.column_name).Contains(key))
				{	//jika value merupakan primary key jangan gunakan
					continue;
				}

					dest[key] = source[key];
			}
			
		}


		/// <summary>
		/// Reports whether the data-component assembly has a type with this name in its
		/// DataComponent namespace; the database itself is not queried. The name match is
		/// case-sensitive.
		/// </summary>
		public static bool IsThereTableNameInDB(string table_name)
		{
			Assembly entityDLL = Assembly.Load(@"SoldeVex.ZentaRa.Product.Core.DataComponent");
			Type ent = entityDLL.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + table_name);
			if (ent == null)
				return false;
			return true;
		}

		/// <summary>
		/// True when hr_cust_md_conf has a row that ties the master-data type to the category in
		/// the given landscape.
		/// </summary>
		public static bool IsMDTypeInMDCat(string landscape, string mdtype, string mdcat)
		{
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				var hasil = ent.hr_cust_md_conf.Where(x => x.landscape == landscape && x.md_type == mdtype && x.app_cat == mdcat).FirstOrDefault();
				if (hasil == null)
					return false;
				return true;
			}
		}

		
		/// <summary>
		/// Returns the English text of a message ID from base_cust_message, or an empty string if
		/// there is none. Each FirstOrDefault call runs the query, so a found message is read
		/// twice.
		/// </summary>
		public static string GetSystemMessage(string messageID)
		{
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{

				var query = ent.base_cust_message
					.Where(x => x.message_id == messageID && x.lang == "EN")
					.Select(x => x.message_text
				);

				if (query.FirstOrDefault() != null)
				{
					return query.FirstOrDefault();
				}
				return "";
			}
		}

		
		/// <summary>
		/// Reads the catalog row for a landscape and class with plain ADO.NET on
		/// Config.applicationSt, apart from any Entity Framework context, and NOLOCK lets it read
		/// uncommitted rows. Null arguments are sent as empty strings. Any error is logged and an
		/// empty map is returned, so callers see a failure as if no generator were configured.
		/// </summary>
		private static Dictionary<string, object> GetDataInvokeObjectID(string landscape, string @class)
		{
			var datas = new Dictionary<string, object>();
			const string query = "SELECT * FROM hr_cust_orm_o_catalog WITH(NOLOCK) WHERE landscape = @landscape AND [class] = @class";
			try
			{
				using (var conn = new SqlConnection(Config.applicationSt))
				using (var command = new SqlCommand(query, conn) { CommandType = CommandType.Text })
				{
					command.Parameters.Add(new SqlParameter("@landscape", landscape ?? string.Empty));
					command.Parameters.Add(new SqlParameter("@class", @class ?? string.Empty));
					using (var dataAdapter = new SqlDataAdapter(command))
					using (var dt = new DataTable())
					{
						dataAdapter.Fill(dt);
						var columns = dt.Columns.Cast<DataColumn>().ToArray();
						// Only the first matching catalog row is turned into a
						// column-name-to-value map; with no row the map stays empty.
						datas = dt.Rows.Cast<DataRow>().Select(r => columns.ToDictionary(c => c.ColumnName, c => r[c])).FirstOrDefault() ?? datas;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex.Message, ex);
			}

			return datas;
		}

		/// <summary>
		/// Asks the catalog whether an external ID generator is set up for this class, and if so
		/// calls it and returns its result. Otherwise it returns an empty string, which tells the
		/// GetORMID methods to fall back to the last_id counter.
		/// </summary>
		public static string CheckObjectIDGenerator(ZentaRaEntities ent, string landscape, string @class, string date, bool isSpecial)
		{
			var lastId = string.Empty;
			
			var data = GetDataInvokeObjectID(landscape, @class);
			if (data.ContainsKey("gen_id_executed"))
			{
				// The flag's string form is compared with bool.TrueString, so a bit column loaded
				// as a true Boolean passes. Any other text, or a DBNull, does not.
				var isExecuted = data.ContainsKey("gen_id_executed") ? data["gen_id_executed"].ToString() == bool.TrueString : false;

				if (isExecuted)
				{
					// A DBNull column becomes an empty string here, so a missing DLL, class or
					// method name skips the call.
					var dllFile = data.ContainsKey("dll_name_gen_id") ? data["dll_name_gen_id"].ToString() : string.Empty;
					var className = data.ContainsKey("class_name_gen_id") ? data["class_name_gen_id"].ToString() : string.Empty;
					var methodName = data.ContainsKey("method_name_gen_id") ? data["method_name_gen_id"].ToString() : string.Empty;

					if(dllFile != string.Empty && className != string.Empty && methodName != string.Empty)
					{
						Log.InfoFormat("Get Data Object ID from method: {0}, in Class: {1}, library: {2}.dll ", methodName, className, dllFile);

						// The argument array holds the caller's context, landscape, class, date
						// and isSpecial in that order, and its length 5 is passed alongside. A
						// null result throws on ToString; the GetORMID callers log that and fall
						// back to the counter.
						object[] args = new object[]{ent, landscape, @class, date, isSpecial};
						object result = ReflectionUtil.Instance.InvokeMethod(dllFile, className, methodName, 5, ref args);
						lastId = result.ToString();
					}
				}
			}
			
			return lastId;
		}

		/// <summary>
		/// Uses the current time, formatted by Converter.DatetimeToDateStrDB8, as the date handed
		/// to any configured generator.
		/// </summary>
		public static string GetORMID2(ZentaRaEntities ent, string landscape, string @class, bool isSpecial) {
			return GetORMID2(ent, landscape, @class, Converter.DatetimeToDateStrDB8(DateTime.Now), isSpecial);
		}

		/// <summary>
		/// Returns the next object ID for a class: the configured generator's result if it is not
		/// blank, otherwise the catalog row's last_id plus one, read through the caller's context.
		/// On the counter path with isSpecial, the next number is computed but not stored, so
		/// repeated calls return the same ID. Without isSpecial, the new value is only set on the
		/// tracked row, and the caller's SaveChanges persists it.
		/// </summary>
		public static string GetORMID2(ZentaRaEntities ent, string landscape, string @class, string date, bool isSpecial)
		{
			
			string result;
			
			
			var lastId = string.Empty;

			try
			{
				lastId = CheckObjectIDGenerator(ent, landscape, @class, date, isSpecial);
				if (!string.IsNullOrWhiteSpace(lastId)) return lastId;
			}
			catch (Exception ex)
			{
				// A failing generator does not stop ID creation; the error is logged and the
				// counter path runs.
				Log.Error(ex.Message, ex);
			}
			
			// A catalog row must exist for the landscape and class, and its last_id must parse as
			// a long, or the steps below throw.
			hr_cust_orm_o_catalog _row = (from a in ent.hr_cust_orm_o_catalog
								where a.landscape == landscape &&
									a.@class == @class
								select a).FirstOrDefault();

			// A string of zeros as wide as the stored last_id, used as the padding source for the
			// new value.
			result = "";
			for (int j = 0; j < _row.last_id.Length; j++)
			{
				result += "0";
			}
			lastId = (long.Parse(_row.last_id) + 1).ToString();
			// Pads the incremented counter back to the stored width with leading zeros. For
			// example, a last_id of "000123" becomes 124, then "000124", and "999" becomes "1000".
			lastId = result.Substring(0, Math.Max(0, result.Length - lastId.Length)) + lastId;
			if (!isSpecial) {
				_row.last_id = lastId;
			}
			
			return lastId;
		}

		/// <summary>
		/// Same as the dated overload, with the current time formatted by
		/// Converter.DatetimeToDateStrDB8 as the date.
		/// </summary>
		public static string GetORMID(ZentaRaEntities ent, string landscape, string @class)
		{
			return GetORMID(ent, landscape, @class, Converter.DatetimeToDateStrDB8(DateTime.Now));
		}

		/// <summary>
		/// Like GetORMID2 without isSpecial, but the counter comes from the highest last_id read
		/// through a second, short-lived context, and the new value is saved at once through the
		/// caller's context. A non-blank generator result is returned without any save.
		/// </summary>
		public static string GetORMID(ZentaRaEntities ent,string landscape, string @class, string date)
		{
			string result = string.Empty;
			
			var lastId = string.Empty;

			try
			{
				lastId = CheckObjectIDGenerator(ent, landscape, @class, date, false);
				if (!string.IsNullOrWhiteSpace(lastId)) return lastId;
			}
			catch (Exception ex)
			{
				Log.Error(ex.Message, ex);
			}

			using (ZentaRaEntities _ent = new ZentaRaEntities())
			{
					// The store connection is opened here because BeginTransaction needs an open
					// connection.
					if (_ent.Connection.State == ConnectionState.Closed)
					{
						_ent.Connection.Open();
					}
					// The highest last_id is read as a string, so rows are compared as text and
					// equal-width values are required. The next ID is counted from this value, not
					// from the caller's context, which may hold an older copy of the row.
					using (System.Data.Common.DbTransaction trans = _ent.Connection.BeginTransaction(IsolationLevel.ReadUncommitted))
					{
						var queryMax = _ent.hr_cust_orm_o_catalog
							.Where(a => a.landscape == landscape && a.@class == @class)
							.Max(a => a.last_id);

						// The row to change is fetched from the caller's context, not _ent, so the
						// later SaveChanges on ent writes it. It is the row whose last_id equals
						// the maximum, and it must exist.
						hr_cust_orm_o_catalog _row = (from a in ent.hr_cust_orm_o_catalog
													  where a.landscape == landscape &&
															a.@class == @class &&
															a.last_id == queryMax
													  select a).FirstOrDefault();

						result = "";
						for (int j = 0; j < queryMax.Length; j++)
						{
							result += "0";
						}
						// For example, a maximum of "0042" gives 43, which padded to four
						// characters becomes "0043".
						lastId = (long.Parse(queryMax) + 1).ToString();
						lastId = result.Substring(0, Math.Max(0, result.Length - lastId.Length)) + lastId;
						_ent.Connection.Close();
						_row.last_id = lastId;
					}
			}

			// SaveChanges on the caller's context saves the new last_id along with any other
			// changes pending there. With SaveOptions.None the context neither detects changes
			// before saving nor accepts them afterwards, so the row stays marked as modified.
			ent.SaveChanges(SaveOptions.None);
			return lastId;
		}

		
		/// <summary>
		/// Writes a relationship in both directions: a forward row (rel_dir A) from object to
		/// rel_object, and a mirrored backward row (rel_dir B) with the two ends swapped, both
		/// through SystData.UpdateUsingTimeconstraint on entityName. Each direction's time
		/// constraint comes from hr_cust_orm_obj_rel_possible, defaulting to N3 forward and N2
		/// backward. N3 is the case where a new seq number may be chosen. response is only replaced
		/// when a direction fails, so on success it keeps what the caller passed in.
		/// </summary>
		public static void SaveRelationORM(ZentaRaEntities ent, string userid, string entityName, SystUtility.InfotypeMode infoTypeMode, string rel_type, string @object, string @class, string rel_object, string rel_class,
		string landscape, string ver, string stat, string start_date, string end_date, ref SolreraResult response, bool forceAction)
		{
			
			Dictionary<string, object> dataForward = new Dictionary<string, object>();
			Dictionary<string, object> dataForwardNew = new Dictionary<string, object>();
			Dictionary<string, object> dataBackward = new Dictionary<string, object>();
			Dictionary<string, object> dataBackwardNew = new Dictionary<string, object>();
			Dictionary<string, object> keyForward = new Dictionary<string, object>();
			Dictionary<string, object> keyBackward = new Dictionary<string, object>();

			SolreraResult mResultForward = new SolreraResult();
			SolreraResult mResultBackward = new SolreraResult();

	
			// Both lookups read the same possible-relationship row: timeconstraint_up_down governs
			// the forward row and timeconstraint_down_up the backward one.
			string forwardTimeCons = ent.hr_cust_orm_obj_rel_possible
				.Where(x => x.landscape == landscape && x.@class == @class && x.rel_type == rel_type && x.rel_class == rel_class)
				.Select(x => x.timeconstraint_up_down).FirstOrDefault();
			forwardTimeCons = String.IsNullOrEmpty(forwardTimeCons) ? "N3" : forwardTimeCons;

			string backwardTimeCons = ent.hr_cust_orm_obj_rel_possible
				.Where(x => x.landscape == landscape && x.@class == @class && x.rel_type == rel_type && x.rel_class == rel_class)
				.Select(x => x.timeconstraint_down_up).FirstOrDefault();
			backwardTimeCons = String.IsNullOrEmpty(backwardTimeCons) ? "N2" : backwardTimeCons;

			dataForward.Add("landscape", landscape);
			dataForward.Add("start_date", start_date);
			dataForward.Add("end_date", end_date);
			dataForward.Add("object", @object);
			dataForward.Add("class", @class);
			dataForward.Add("rel_dir", "A");
			dataForward.Add("rel_type", rel_type);
			dataForward.Add("seq", 1);
			dataForward.Add("rel_class", rel_class);
			dataForward.Add("rel_object", rel_object);
			// ver and stat must be integer strings, since Int32.Parse throws otherwise.
			dataForward.Add("version", Int32.Parse(ver));
			dataForward.Add("status", Int32.Parse(stat));

			dataBackward.Add("landscape", landscape);
			dataBackward.Add("start_date", start_date);
			dataBackward.Add("end_date", end_date);
			dataBackward.Add("object", rel_object);
			dataBackward.Add("class", rel_class);
			dataBackward.Add("rel_dir", "B");
			dataBackward.Add("rel_type", rel_type);
			dataBackward.Add("seq", 1);
			dataBackward.Add("rel_class", @class);
			dataBackward.Add("rel_object", @object);
			dataBackward.Add("version", Int32.Parse(ver));
			dataBackward.Add("status", Int32.Parse(stat));

			// The keys keep only the entries that are primary-key columns of entityName, so which
			// of these fields identify a row depends on that table.
			keyForward = ExtractKeyFromData(entityName, dataForward);
			keyBackward = ExtractKeyFromData(entityName, dataBackward);

			// Under N3, an existing forward row between the same two objects with the same
			// relation type is reused. Its seq replaces the default 1, and the direction is then
			// handled as N2, so no new seq is allocated. rel_class and rel_object join the key so
			// that it picks out that exact relation.
			if (forwardTimeCons == "N3")
			{
				hr_md_orm_relationship _rowExist;
				_rowExist = ent.hr_md_orm_relationship.Where(x => x.landscape == landscape &&
																x.@class == @class &&
																x.@object == @object &&
																x.rel_dir == "A" &&
																x.rel_type == rel_type &&
																x.rel_class == rel_class &&
																x.rel_object == rel_object
																).FirstOrDefault();

				
				if (_rowExist != null)
				{
					keyForward["seq"] = _rowExist.seq;
					dataForward["seq"] = _rowExist.seq;

					keyForward.Add("rel_class", rel_class);
					keyForward.Add("rel_object", rel_object);
					forwardTimeCons = "N2";
				}
			}

			// Mirror of the forward check, with the object and rel_object ends swapped and rel_dir
			// B.
			if (backwardTimeCons == "N3")
			{
				hr_md_orm_relationship _rowExist;
				_rowExist = ent.hr_md_orm_relationship.Where(x => x.landscape == landscape &&
																x.@class == rel_class &&
																x.@object == rel_object &&
																x.rel_dir == "B" &&
																x.rel_type == rel_type &&
																x.rel_class == @class &&
																x.rel_object == @object
																).FirstOrDefault();

				
				if (_rowExist != null)
				{
					keyBackward["seq"] = _rowExist.seq;
					dataBackward["seq"] = _rowExist.seq;

					keyBackward.Add("rel_class", @class);
					keyBackward.Add("rel_object", @object);
					backwardTimeCons = "N2";
				}
			}

			// Still N3 here means no matching relation was found. If a row already exists with the
			// full key, including the dates and seq 1, the new row gets the next seq after the
			// highest one for that key without dates and seq. For example, a highest seq of 3
			// gives 4. When no row has the full key, seq stays 1.
			if (forwardTimeCons == "N3")
			{
				var jumlah = CountDataEntity(ent, entityName, keyForward);
				var orderColumns = new string[] { "seq" };

				if (jumlah != 0)
				{
					// Reading start_date and end_date from the key relies on both being key
					// columns of entityName with values. They are removed only for the seq query
					// and put back afterwards.
					var _start_date = keyForward["start_date"].ToString();
					var _end_date = keyForward["end_date"].ToString();
					keyForward.Remove("start_date");
					keyForward.Remove("end_date");
					keyForward.Remove("seq");
					int count;
					// With SortDirection.Descending and isSingle true, the first row after
					// ordering by seq is returned, and its seq is taken as the highest in use.
					object res = SelectDataEntity(ent, entityName, keyForward, "", new Dictionary<string, object>(), orderColumns, SortDirection.Descending, true, out count);

					PropertyInfo property = res.GetType().GetProperty("seq");
					var valSeq = Int32.Parse(property.GetValue(res, null).ToString());
					var newSeqVal = valSeq + 1;

					keyForward["start_date"] = _start_date;
					keyForward["end_date"] = _end_date;
					keyForward["seq"] = newSeqVal;

					dataForward["seq"] = newSeqVal;
				}
			}

			// Same seq allocation, for the backward row.
			if (backwardTimeCons == "N3")
			{
				var jumlah = CountDataEntity(ent, entityName, keyBackward);
				var orderColumns = new string[] { "seq" };

				if (jumlah != 0)
				{
					var _start_date = keyBackward["start_date"].ToString();
					var _end_date = keyBackward["end_date"].ToString();
					keyBackward.Remove("start_date");
					keyBackward.Remove("end_date");
					keyBackward.Remove("seq");
					int count;
					object res = SelectDataEntity(ent, entityName, keyBackward, "", new Dictionary<string, object>(), orderColumns, SortDirection.Descending, true, out count);

					PropertyInfo property = res.GetType().GetProperty("seq");
					var valSeq = Int32.Parse(property.GetValue(res, null).ToString());
					var newSeqVal = valSeq + 1;
					keyBackward["start_date"] = _start_date;
					keyBackward["end_date"] = _end_date;
					keyBackward["seq"] = newSeqVal;

					dataBackward["seq"] = newSeqVal;
				}
			}

			// The forward row is written first, and each direction reports into its own result.
			// The backward call is made whatever the forward result's message says.
			SystData.UpdateUsingTimeconstraint(ent, landscape, userid, infoTypeMode, entityName, entityName, forwardTimeCons, "start_date", "end_date", keyForward, dataForward, forceAction, ref mResultForward);
			SystData.UpdateUsingTimeconstraint(ent, landscape, userid, infoTypeMode, entityName, entityName, backwardTimeCons, "start_date", "end_date", keyBackward, dataBackward, forceAction, ref mResultBackward);
			// A failure reported in either direction is handed on to the caller.
			if (mResultForward.message.type == "E") response = mResultForward;
			else if (mResultBackward.message.type == "E") response = mResultBackward;
		}

		
		/// <summary>
		/// Sets key to the value SQLUtil.SDE returns for key_1 of the current landscape's sys_dk
		/// row when ktype is key1, and for key_2 with any other ktype. With no sys_dk row, key
		/// keeps its incoming value.
		/// </summary>
		public static void KeyTwo(string ktype, ref string key)
		{
			using (ZentaRaEntities ent = new ZentaRaEntities())
			{
				var _dk = ent.sys_dk
						  .Where(x => x.landscape == Config.Landscape)
						  .FirstOrDefault();
				if (_dk == null)
					return;
				if (ktype=="key1")
					key = SQLUtil.SDE(_dk.key_1, "YOUR_DECRYPTION_KEY");
				else
					key = SQLUtil.SDE(_dk.key_2, "YOUR_DECRYPTION_KEY");
			}
		}

		/// <summary>
		/// Reports the SQL-style precision and scale a decimal needs. Decimal.GetBits gives the
		/// 96-bit integer mantissa in its first three elements and the scale in bits 16 and up of
		/// the fourth, read here with a 5-bit mask. The mantissa is rebuilt as hi * 2^64 + mid *
		/// 2^32 + lo and its digits are counted; the sign is ignored. For example, 123.45 is stored
		/// as 12345 with scale 2, giving precision 5. A parsed 1.50 keeps its trailing zero as 150
		/// with scale 2, giving precision 3.
		/// </summary>
		public static void GetInfo(decimal dec, ref uint precision, ref uint scale)
		{
			uint[] bits = Array.ConvertAll(Decimal.GetBits(dec), b => unchecked((uint)b));
			Decimal decReconstuct = (Decimal)bits[2] * (Decimal)4294967296 * (Decimal)4294967296 + (Decimal)bits[1] * (Decimal)4294967296 + bits[0];
			scale = (uint)(bits[3] >> 16) & 31;

			// Determine precision by reducing our reconstruction of the original Decimal
			precision = 0;
			// Dividing by 10 until the value drops below 1 counts the mantissa's digits: 12345
			// passes the test five times before reaching 0.12345.
			for (Decimal decTemp = decReconstuct; decTemp >= 1; decTemp /= 10)
				precision++;

			// A zero mantissa yields no digits, so zero is given one integer digit plus its scale.
			if (dec == new Decimal(0))
			{
				// e.g. 0.00 results in precision 3, scale 2
				precision = scale + 1;
			}
		}

		
		/// <summary>
		/// Checks one value against a column definition. On the first rule that fails it sets msg
		/// to an error and returns false. Types other than varchar, nvarchar, decimal, int and
		/// bigint always pass. Every check starts from value.ToString(), so value must not be null
		/// for the checked types.
		/// </summary>
		public static bool CheckColumn(TableColumnDef columnDef, object value, ref MessageResult msg)
		{
			if (columnDef.data_type == "varchar")
			{
				// varchar length counts the characters of the string form, so the number 12345
				// against varchar(4) fails.
				if (value.ToString().Length > columnDef.length)
				{
					msg.type = "E";
					msg.text = "Value for Field : " + columnDef.column_name + " exceed the length of field.";
					return false;
				}
			}

			// Because the length is in bytes, an nvarchar(10) column reports length 20 and accepts
			// 10 characters.
			if (columnDef.data_type == "nvarchar")
			{
				if (value.ToString().Length > columnDef.length / 2)//2 byte substitute for one nvarchar character
				{
					msg.type = "E";
					msg.text = "Value for Field : " + columnDef.column_name + " exceed the length of field.";
					return false;
				}
			}

			if (columnDef.data_type == "decimal")
			{
				decimal decVal;
				// Parsing uses the current culture, so the decimal separator in the string form
				// follows it.
				if (!Decimal.TryParse(value.ToString(), out decVal))
				{
					msg.type = "E";
					msg.text = "Value for Field : " + columnDef.column_name + " is not a decimal value.";
					return false;
				}
				uint pr = 0, sc = 0;
				SystUtility.GetInfo(decVal, ref pr, ref sc);
				// The check fails when the value has more digits than the column allows, more
				// integer digits than precision less scale, or more fractional digits than its
				// scale. For example, 123.45 and 123.4 against decimal(4,2) fail on precision.
				if ((UInt32)columnDef.precision < pr || columnDef.precision - columnDef.scale < (int)pr - (int)sc)
				{
					msg.type = "E";
					msg.text = "Value for Field : " + columnDef.column_name + " has invalid precision.";
					return false;
				}

				// Scale is checked only after precision. For example, 1.234 against decimal(5,2)
				// passes the precision test, since 4 <= 5 and 1 <= 3, and then fails here because
				// its scale 3 is more than 2.
				if ((UInt32)columnDef.scale < sc)
				{
					msg.type = "E";
					msg.text = "Value for Field : " + columnDef.column_name + " has invalid scale.";
					return false;
				}
			}

			// Both int and bigint are read as 64-bit integers; an int column also needs the value
			// to fit in 32 bits.
			if (columnDef.data_type == "int" || columnDef.data_type == "bigint")
			{
				long intVal;
				if (!Int64.TryParse(value.ToString(), out intVal) || (columnDef.data_type == "int" && (intVal < Int32.MinValue || intVal > Int32.MaxValue)))
				{
					msg.type = "E";
					msg.text = "Value for Field : " + columnDef.column_name + " is not a numeric value.";
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Validates a key dictionary. The columns come from the table's primary key, or from the
		/// master-data type's table when table_name is empty. Every key column must be present and
		/// pass CheckColumn; extra entries in keys are ignored. The first problem fills result and
		/// returns false, and on success result is left untouched.
		/// </summary>
		public static bool ValidateKeysInDB(string md_type, string table_name, Dictionary<string, object> keys, ref SolreraResult result)
		{
			List<TableColumnDef> cols = new List<TableColumnDef>();
			if (table_name == "")
				cols = GetPrimaryKeyOfMDType(md_type);
			else
				cols = GetPrimaryKeyOfTable(table_name);

			if (cols.Count == 0)
			{
				result.success = false;
				result.message.type = "E";
				result.message.text = "MD Type or Table Name is not valid.";
				return false;
			}
			foreach (TableColumnDef col in cols)
			{
				if (keys.Keys.Contains(col.column_name))
				{
					var val = keys[col.column_name];
					// The message goes through a local and is written back, so CheckColumn's error
					// text ends up in result.message.
					MessageResult msg = result.message;

					var check = CheckColumn(col, val, ref msg);
					result.message = msg;

					if (!check)
					{
						result.success = false;
						return false;
					}
				}
				else
				{
					result.success = false;
					result.message.type = "E";
					result.message.text = "Key Field : " + col.column_name + " does not exist.";
					return false;
				}
			}
			return true;
		}

		
		/// <summary>
		/// Validates a full data row the same way, against all columns of the table or master-data
		/// type. A column that is present must pass CheckColumn. An absent column is allowed only
		/// when allow_null is non-zero.
		/// </summary>
		public static bool ValidateDataFieldInDB(string md_type, string table_name, Dictionary<string, object> data, ref SolreraResult result)
		{
			List<TableColumnDef> cols = new List<TableColumnDef>();
			if (table_name == "")
				cols = GetColumnOfMDType(md_type);
			else
				cols = GetColumnOfTable(table_name);
			if (cols.Count == 0)
			{
				result.success = false;
				result.message.type = "E";
				result.message.text = "MD Type or Table Name is not valid.";
				return false;
			}
			foreach (TableColumnDef col in cols)
			{
				if (data.Keys.Contains(col.column_name))
				{
					var val = data[col.column_name];
					MessageResult msg = result.message;

					var check = CheckColumn(col, val, ref msg);
					result.message = msg;

					if (!check)
					{
						result.success = false;
						return false;
					}
				}
				else
				{//jika tak ada di data supplied
					//cek jika not null
					if (col.allow_null == 0)
					{
						result.success = false;
						result.message.type = "E";
						result.message.text = "Field : " + col.column_name + " is not specified.";
						return false;
					}
				}
			}
			return true;
		}

		
		/// <summary>
		/// Creates an entity of the type named entityName and copies each dictionary entry onto the
		/// property of the same name, after Converter.ChangeType. It then adds the entity to the
		/// entity set of that same name. Entries with no matching property are ignored. SaveChanges
		/// runs straight away, so anything else pending in ent is saved with it.
		/// </summary>
		public static void AddDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> dataEntity)
		{

			Assembly entityDLL = Assembly.Load(@"SoldeVex.ZentaRa.Product.Core.DataComponent");
			Type entCtx = ent.GetType();
			Type entityType = entityDLL.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + entityName);

			object entInstance = entityDLL.CreateInstance(entityType.FullName);

			foreach (var d in dataEntity)
			{
				PropertyInfo prop = entityType.GetProperty(d.Key);
				if (prop != null)
				{
					var val = Converter.ChangeType(d.Value, prop.PropertyType);
					prop.SetValue(entInstance, val, null);
				}
			}

			// AddObject takes the entity set name and the entity, so entityName must also be the
			// set's name in the context.
			MethodInfo addObject = entCtx.GetMethod("AddObject");
			addObject.Invoke(ent, new object[] { entityName, entInstance });
			ent.SaveChanges();
		}

		/// <summary>
		/// Adds an already built entity to the named set and saves the whole context at once.
		/// </summary>
		public static void AddDataEntity(ZentaRaEntities ent, string entityName,
			object objectToAdd)
		{
			
			Type entCtx = ent.GetType();
			

			MethodInfo addObject = entCtx.GetMethod("AddObject");
			addObject.Invoke(ent, new object[] { entityName, objectToAdd});
			ent.SaveChanges();
		}

		
		public static void UpdateDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> keyEntity, Dictionary<string, object> dataEntity)
		{

			Assembly entityDLL = Assembly.Load(@"SoldeVex.ZentaRa.Product.Core.DataComponent");
			Type entCtx = ent.GetType();
			Type entityType = entityDLL.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + entityName);

			PropertyInfo enset = entCtx.GetProperty(entityName);
			var hasilnya = enset.GetValue(ent, null);
			Type enset2 = enset.PropertyType;

			var predicate = "it." + keyEntity.ToArray()[0].Key + " = @" + keyEntity.ToArray()[0].Key;
			List<ObjectParameter> paramList1 = new List<ObjectParameter>();
			paramList1.Add(new ObjectParameter(keyEntity.ToArray()[0].Key, keyEntity.ToArray()[0].Value));
			for (int i = 1; i < keyEntity.ToArray().Length; i++)
			{
				predicate = predicate + " and " + "it.";
				predicate += keyEntity.ToArray()[i].Key + " = " + " @" + keyEntity.ToArray()[i].Key + " ";
				paramList1.Add(new ObjectParameter(keyEntity.ToArray()[i].Key, keyEntity.ToArray()[i].Value));
			}

			// The non-generic Where is the ObjectQuery overload that takes an Entity SQL string
			// and ObjectParameter values; the IsGenericMethod test excludes the LINQ Where
			// methods.
			MethodInfo unConditionalWhereMethod = enset2.GetMethods().Where(x => x.Name == "Where" && !x.IsGenericMethod).First();
			var hasil2 = unConditionalWhereMethod.Invoke(hasilnya, new object[] { predicate, paramList1.ToArray() });

			MethodInfo firstMethod = typeof(Enumerable).GetMethods().Where(x => x.Name == "First").First().MakeGenericMethod(entityType);
			var dataTerpilih = firstMethod.Invoke(null, new object[] { hasil2 });

			// Properties not named in dataEntity keep their loaded values, and names with no
			// property are ignored.
			foreach (var d in dataEntity)
			{
				PropertyInfo prop = dataTerpilih.GetType().GetProperty(d.Key);
				if (prop != null)
				{
					var val = Converter.ChangeType(d.Value, prop.PropertyType);

					prop.SetValue(dataTerpilih, val, null);
				}
			}

			MethodInfo saveChanges = entCtx.GetMethods().Where(x => x.Name == "SaveChanges").First();
			saveChanges.Invoke(ent, new object[] { });
		}

		/// <summary>
		/// Attaches a detached entity first and changes it afterwards, so the context sees the new
		/// values as modifications to save. Setting the values before AttachTo would leave the
		/// entity looking unchanged.
		/// </summary>
		public static void UpdateDataEntity(ZentaRaEntities ent, string entityName,
			object singleEntityToUpdate,	Dictionary<string, object> dataEntity)
		{

			ent.AttachTo(entityName, singleEntityToUpdate);
			foreach (var d in dataEntity)
			{
				PropertyInfo prop = singleEntityToUpdate.GetType().GetProperty(d.Key);
				if (prop != null)
				{
					var val = Converter.ChangeType(d.Value, prop.PropertyType);
					prop.SetValue(singleEntityToUpdate, val, null);
				}
			}

			ent.SaveChanges();
		}

		
		/// <summary>
		/// Finds the row by key exactly as UpdateDataEntity does, marks it deleted and saves. A
		/// missing row makes First throw before anything is deleted.
		/// </summary>
		public static void DeleteDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> keyEntity)
		{

			Assembly entityDLL = Assembly.Load(@"SoldeVex.ZentaRa.Product.Core.DataComponent");
			Type entCtx = ent.GetType();
			Type entityType = entityDLL.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + entityName);

			PropertyInfo enset = entCtx.GetProperty(entityName);
			var hasilnya = enset.GetValue(ent, null);
			Type enset2 = enset.PropertyType;

			var predicate = "it." + keyEntity.ToArray()[0].Key + " = @" + keyEntity.ToArray()[0].Key;
			List<ObjectParameter> paramList1 = new List<ObjectParameter>();
			paramList1.Add(new ObjectParameter(keyEntity.ToArray()[0].Key, keyEntity.ToArray()[0].Value));
			for (int i = 1; i < keyEntity.ToArray().Length; i++)
			{
				predicate = predicate + " and " + "it.";
				predicate += keyEntity.ToArray()[i].Key + " = " + " @" + keyEntity.ToArray()[i].Key + " ";
				paramList1.Add(new ObjectParameter(keyEntity.ToArray()[i].Key, keyEntity.ToArray()[i].Value));
			}

			MethodInfo unConditionalWhereMethod = enset2.GetMethods().Where(x => x.Name == "Where" && !x.IsGenericMethod).First();
			var hasil2 = unConditionalWhereMethod.Invoke(hasilnya, new object[] { predicate, paramList1.ToArray() });

			MethodInfo firstMethod = typeof(Enumerable).GetMethods().Where(x => x.Name == "First").First().MakeGenericMethod(entityType);
			var dataTerpilih = firstMethod.Invoke(null, new object[] { hasil2 });

			ent.DeleteObject(dataTerpilih);
			MethodInfo saveChanges = entCtx.GetMethods().Where(x => x.Name == "SaveChanges").First();
			saveChanges.Invoke(ent, new object[] { });
		}

		/// <summary>
		/// Deletes each entity in an enumerable of entityName's type. Each item is attached,
		/// deleted and saved on its own, so a failure partway through leaves the earlier deletions
		/// committed.
		/// </summary>
		public static void DeleteDataEntity(ZentaRaEntities ent, string entityName,
			object entitiesToDelete)
		{

			Assembly entityDLL = Assembly.Load(@"SoldeVex.ZentaRa.Product.Core.DataComponent");
			Type entityType = entityDLL.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + entityName);

			
			MethodInfo counter = typeof(Enumerable).GetMethods().Where(x => x.Name == "Count").First();
			var res = counter.MakeGenericMethod(entityType).Invoke(null, new object[] { entitiesToDelete });
			int count1 = Int32.Parse(res.ToString());

			for (int i = 0; i < count1; i++)
			{
				// ElementAt reads the sequence by position on each pass, so entitiesToDelete must
				// keep the same items in the same order while the loop runs.
				MethodInfo elem = typeof(Enumerable).GetMethods().Where(x => x.Name == "ElementAt").First();
				var res2 = elem.MakeGenericMethod(entityType).Invoke(null, new object[] { entitiesToDelete, i });
				ent.AttachTo(entityName, res2);
				ent.DeleteObject(res2);
				ent.SaveChanges();
			}
			
		}

		/// <summary>
		/// Attaches a detached entity to the named set, marks it deleted and saves at once.
		/// </summary>
		public static void DeleteSingleDataEntity(ZentaRaEntities ent, string entityName,
			object entitiesToDelete)
		{
			ent.AttachTo(entityName, entitiesToDelete);
			ent.DeleteObject(entitiesToDelete);
			ent.SaveChanges();
		}

		
		/// <summary>
		/// Counts the rows of the named entity set whose columns equal every entry of keyEntity,
		/// using the same Entity SQL predicate as UpdateDataEntity. Count is called through
		/// Enumerable, so the matching rows are loaded and counted on the client. An empty
		/// keyEntity throws.
		/// </summary>
		public static int CountDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> keyEntity)
		{

			Assembly entityDLL = Assembly.Load(@"SoldeVex.ZentaRa.Product.Core.DataComponent");
			Type entCtx = ent.GetType();
			Type entityType = entityDLL.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + entityName);

			PropertyInfo enset = entCtx.GetProperty(entityName);
			var hasilnya = enset.GetValue(ent, null);
			Type enset2 = enset.PropertyType;

			var predicate = "it." + keyEntity.ToArray()[0].Key + " = @" + keyEntity.ToArray()[0].Key;
			List<ObjectParameter> paramList1 = new List<ObjectParameter>();
			paramList1.Add(new ObjectParameter(keyEntity.ToArray()[0].Key, keyEntity.ToArray()[0].Value));
			for (int i = 1; i < keyEntity.ToArray().Length; i++)
			{
				predicate = predicate + " and " + "it.";
				predicate += keyEntity.ToArray()[i].Key + " = " + " @" + keyEntity.ToArray()[i].Key + " ";
				paramList1.Add(new ObjectParameter(keyEntity.ToArray()[i].Key, keyEntity.ToArray()[i].Value));
			}

			MethodInfo unConditionalWhereMethod = enset2.GetMethods().Where(x => x.Name == "Where" && !x.IsGenericMethod).First();
			var hasil2 = unConditionalWhereMethod.Invoke(hasilnya, new object[] { predicate, paramList1.ToArray() });

			MethodInfo counter = typeof(Enumerable).GetMethods().Where(x => x.Name == "Count").First().MakeGenericMethod(entityType);
			var res = counter.Invoke(null, new object[] { hasil2 });
			return Int32.Parse(res.ToString());
		}

		
		/// <summary>
		/// Overload with no numeric sorting and no paging.
		/// </summary>
		public static object SelectDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> keyEntity, string addPredicateWhere, Dictionary<string, object> addWhereParam,
			string[] orderColumns, SortDirection sortDirection, bool isSingle, out int countSelect)
		{
			return SelectDataEntity(ent, entityName, keyEntity, addPredicateWhere, addWhereParam, orderColumns, sortDirection, false, isSingle, out countSelect, 0, 0);
		}

		/// <summary>
		/// Paged overload without numeric sorting.
		/// </summary>
		public static object SelectDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> keyEntity, string addPredicateWhere, Dictionary<string, object> addWhereParam,
			string[] orderColumns, SortDirection sortDirection, bool isSingle, out int countSelect, int start, int limit)
		{
			return SelectDataEntity(ent, entityName, keyEntity, addPredicateWhere, addWhereParam, orderColumns, sortDirection, false, isSingle, out countSelect, start, limit);
		}

		
		/// <summary>
		/// Overload that chooses numeric sorting but does no paging.
		/// </summary>
		public static object SelectDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> keyEntity, string addPredicateWhere, Dictionary<string, object> addWhereParam,
			string[] orderColumns, SortDirection sortDirection, bool isNumericSort, bool isSingle, out int countSelect)
		{
			return SelectDataEntity(ent, entityName, keyEntity, addPredicateWhere, addWhereParam, orderColumns, sortDirection, isNumericSort, isSingle, out countSelect, 0, 0);
		}

		
		/// <summary>
		/// Queries the named entity set with an Entity SQL predicate built from keyEntity plus an
		/// optional raw predicate, and orders the result. It returns null when nothing matches, the
		/// first entity when isSingle is set, and otherwise a List of the entity type. countSelect
		/// receives the number of matches before paging, or 1 for a single result.
		/// </summary>
		public static object SelectDataEntity(ZentaRaEntities ent, string entityName,
			Dictionary<string, object> keyEntity, string addPredicateWhere, Dictionary<string, object> addWhereParam,
			string[] orderColumns, SortDirection sortDirection, bool isNumericSort, bool isSingle, out int countSelect, int start, int limit)
		{

			Assembly entityDLL = Assembly.Load(@"SoldeVex.ZentaRa.Product.Core.DataComponent");
			Type entCtx = ent.GetType();
			Type entityType = entityDLL.GetType("SoldeVex.ZentaRa.Product.Core.DataComponent." + entityName);

			PropertyInfo entPInfo = entCtx.GetProperty(entityName);
			var entDInfo = entPInfo.GetValue(ent, null);
			Type entDataSetType = entPInfo.PropertyType;

			// Key values are converted to the entity property's type when a property of that name
			// exists, so a string such as "5" can be compared with an int column.
			var predicate = "(it." + keyEntity.ToArray()[0].Key + " = @" + keyEntity.ToArray()[0].Key + ") ";
			List<ObjectParameter> paramList1 = new List<ObjectParameter>();
			object valPKAwal = keyEntity.ToArray()[0].Value;
			PropertyInfo propFirstPK = entityType.GetProperty(keyEntity.ToArray()[0].Key);

			if (propFirstPK != null)
			{
				valPKAwal = Converter.ChangeType(keyEntity.ToArray()[0].Value, propFirstPK.PropertyType);
			}

			paramList1.Add(new ObjectParameter(keyEntity.ToArray()[0].Key, valPKAwal));
			for (int i = 1; i < keyEntity.ToArray().Length; i++)
			{
				predicate = predicate + " and " + "(it.";
				predicate += keyEntity.ToArray()[i].Key + " = " + " @" + keyEntity.ToArray()[i].Key + ") ";
				var valTmp1 = keyEntity.ToArray()[i].Value;
				PropertyInfo propPK = entityType.GetProperty(keyEntity.ToArray()[i].Key);
				if(propPK!=null){
					valTmp1 = Converter.ChangeType(keyEntity.ToArray()[i].Value, propPK.PropertyType);
				}
				paramList1.Add(new ObjectParameter(keyEntity.ToArray()[i].Key, valTmp1));
			}

			// addPredicateWhere is added as Entity SQL text exactly as given. Each addWhereParam
			// entry becomes an ObjectParameter named by its key, so every @name used in that text
			// needs a matching dictionary key. Values are converted only when the key also names
			// an entity property.
			if (addPredicateWhere != "")
			{
				predicate += (" and " + addPredicateWhere);
				foreach (var d in addWhereParam)
				{
					var valTmp1 = d.Value;
					PropertyInfo prop = entityType.GetProperty(d.Key);
					if (prop != null)
					{
						valTmp1 = Converter.ChangeType(d.Value, prop.PropertyType);
					}
					paramList1.Add(new ObjectParameter(d.Key, valTmp1));
				}
			}

			MethodInfo unConditionalWhereMethod = entDataSetType.GetMethods().Where(x => x.Name == "Where" && !x.IsGenericMethod).First();
			var queryResult = unConditionalWhereMethod.Invoke(entDInfo, new object[] { predicate, paramList1.ToArray() });

			// The order columns are applied one after another through
			// IEnumerableOrderExtension.OrderNumeric, each with the same direction and numeric
			// flag.
			for (int s = 0; s < orderColumns.Length; s++)
			{
				MethodInfo orderNumericMethod = (typeof(IEnumerableOrderExtension)).GetMethod("OrderNumeric");
				var orderNumericMethodConstructed = orderNumericMethod.MakeGenericMethod(entityType);
				queryResult = orderNumericMethodConstructed.Invoke(null, new object[] { queryResult, orderColumns[s], sortDirection, isNumericSort });
			}

			// The total count is taken on the ordered query, before any paging.
			MethodInfo counter = typeof(Enumerable).GetMethods().Where(x => x.Name == "Count").First().MakeGenericMethod(entityType);
			var res = counter.Invoke(null, new object[] { queryResult });
			int count = int.Parse(res.ToString());

			countSelect = count;
			if (count == 0)
				return null;
			else if (isSingle)
			{
				countSelect = 1;
				MethodInfo firstMethod = typeof(Enumerable).GetMethods().Where(x => x.Name == "First").First().MakeGenericMethod(entityType);
				return firstMethod.Invoke(null, new object[] { queryResult });
			}
			else
			{

				// Paging applies when either value is non-zero. Start 20 with limit 10 returns
				// matches 21 to 30, while a non-zero start with limit 0 returns an empty list.
				if (start != 0 || limit != 0)
				{
					MethodInfo skipMethod = typeof(Enumerable).GetMethods().Where(x => x.Name == "Skip").First().MakeGenericMethod(entityType);
					queryResult = skipMethod.Invoke(null, new object[] { queryResult, start });
					MethodInfo takeMethod = typeof(Enumerable).GetMethods().Where(x => x.Name == "Take").First().MakeGenericMethod(entityType);
					queryResult = takeMethod.Invoke(null, new object[] { queryResult, limit });
				}

				MethodInfo tolistMethod =
					typeof(Enumerable).GetMethods().Where(x => x.Name == "ToList").First().MakeGenericMethod(entityType);
				return tolistMethod.Invoke(null, new object[] { queryResult });
			}
		}
		/// <summary>
		/// Returns the hash that Cryptography.Hash computes for the string.
		/// </summary>
		public static string GetHash(string st)
		{
			var cryptography = new Cryptography();
			return cryptography.Hash(st);
		}

		
		/// <summary>
		/// Runs a SQL statement directly on the store connection under the context's
		/// EntityConnection, outside Entity Framework. The connection's state is restored
		/// afterwards, even when the command throws: a caller that had it open keeps it open, and
		/// one that had it closed finds it closed.
		/// </summary>
		public static void ExecuteSql(ObjectContext c, string sql)
		{
			EntityConnection entityConnection = (EntityConnection)c.Connection;
			System.Data.Common.DbConnection storeConnection = entityConnection.StoreConnection;
			ConnectionState initialState = storeConnection.State;
			try
			{
				if (initialState != ConnectionState.Open)
					storeConnection.Open();  // open connection if not already open
				using (System.Data.Common.DbCommand cmd = storeConnection.CreateCommand())
				{
					cmd.CommandText = sql;
					cmd.ExecuteNonQuery();
				}
			}
			finally
			{
				if (initialState != ConnectionState.Open)
					storeConnection.Close(); // only close connection if not initially open
			}
		}

		public static void Get()
		{
		}
		/// <summary>
		/// Formats the current time with the default tokens YmdHis: year, month, day, hour, minute
		/// and second with no separators.
		/// </summary>
		public static string DateTimeFormat()
		{
			return (DateTimeFormat(DateTime.Now, "YmdHis"));
		}
		public static string DateTimeFormat(string format)
		{
			return (DateTimeFormat(DateTime.Now, format));
		}
		
		/// <summary>
		/// Formats a time with single-letter tokens. Y is the unpadded year; m, d, H, i and s are
		/// month, day, 24-hour hour, minute and second, each padded to two digits; any other
		/// character is copied as it is. For example, month 3, day 7, hour 9 and minute 5 with m/d
		/// H:i gives 03/07 09:05. An empty format gives an empty string.
		/// </summary>
		public static string DateTimeFormat(DateTime dateTime, string format)
		{
			DateTime dt;
			string parseDate = "";
			int len;
			string str = "";
			dt = dateTime;
			if ((len = format.Length) > 0)
			{
				str = "";
				for (var j = 0; j < len; j++)
				{
					str = format.Substring(j, 1);
					switch (str)
					{
						case "Y":
							parseDate += dt.Year;
							break;
						case "m":
							parseDate += (dt.Month <= 9 ? "0" + dt.Month : dt.Month.ToString());
							break;
						case "d":
							parseDate += (dt.Day <= 9 ? "0" + dt.Day : dt.Day.ToString());
							break;
						case "H":
							parseDate += (dt.Hour <= 9 ? "0" + dt.Hour : dt.Hour.ToString());
							break;
						case "i":
							parseDate += (dt.Minute <= 9 ? "0" + dt.Minute : dt.Minute.ToString());
							break;
						case "s":
							parseDate += (dt.Second <= 9 ? "0" + dt.Second : dt.Second.ToString());
							break;
						default:
							parseDate += str;
							break;
					}
				}
			}
			return (parseDate);
		}

		/// <summary>
		/// Loads the action-method rows for a landscape and execution region into a DataTable,
		/// ordered by seq. SqlDataAdapter.Fill opens and closes the connection itself, so it is
		/// never opened here.
		/// </summary>
		public static DataTable GetDataActionMethod(string landscape, string region_exec)
		{
			string query = "SELECT  * FROM base_sys_action_method WHERE landscape=@landscape AND region_exec=@region_exec ORDER BY seq ";

			SqlConnection conn = new SqlConnection(Config.applicationSt);
			SqlCommand command = new SqlCommand(query, conn);
			command.CommandType = CommandType.Text;

			if (query.Contains("@landscape"))
			{
				command.Parameters.Add(new SqlParameter("@landscape", landscape));
			}
			if (query.Contains("@region_exec"))
			{
				command.Parameters.Add(new SqlParameter("@region_exec", region_exec));
			}

			SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
			DataTable dataTable = new DataTable("base_sys_action_method");
			dataAdapter.Fill(dataTable);
			conn.Dispose();
			command.Dispose();
			return dataTable;
		}
		/// <summary>
		/// Kind of change that SaveRelationORM passes on to SystData.UpdateUsingTimeconstraint.
		/// </summary>
		public enum InfotypeMode
		{
			Insert,
			Update,
			Delete,
			Delimit
		}
	}
}
