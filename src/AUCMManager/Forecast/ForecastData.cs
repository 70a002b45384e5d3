/*
 * Typed DataSet holding period sets, their periods, forecasts, the contracts linked to forecasts,
 * limit tiers and forecast values per period. The constructor adds every table before any
 * relation, because each relation looks up its key columns in tables already added. Each table
 * subclasses TypedTableBase, declares its columns through TariffData.AddColumn and sets a primary
 * key, so its Find methods work through Rows.Find; each row class reads and writes columns by name
 * and casts the stored value. The six relations tie period sets, periods, forecasts, contracts,
 * tiers and values together.
 */
using System;
using System.Data;
using BelneLia.AUCMManager.Regimes;

namespace BelneLia.AUCMManager.Forecast
{
	/// <summary>
	/// Typed DataSet of the forecast file: forecasts, the contracts linked to them, their limit
	/// tiers, and their values over the periods of a period set. Deleting a forecast deletes its
	/// links, limit tiers and values.
	/// </summary>
	public class ForecastData : DataSet
	{
		public ForecastData()
		{
			DataSetName = "ForecastData";
			Tables.Add(new PeriodSetDataTable());
			Tables.Add(new PeriodDataTable());
			Tables.Add(new ForecastDataTable());
			Tables.Add(new ContractDataTable());
			Tables.Add(new LimitTiersDataTable());
			Tables.Add(new ForecastValuesDataTable());
			// Relations.Add with two columns also creates a foreign-key constraint on the child,
			// so adding a child row whose parent ID is absent throws while constraints are
			// enforced; a DBNull parent ID is not checked.
			Relations.Add("PeriodSetPeriod", PeriodSet.Columns["ID"], Period.Columns["PeriodSetID"]);
			Relations.Add("PeriodSetForecast", PeriodSet.Columns["ID"], Forecast.Columns["PeriodSetID"]);
			Relations.Add("ForecastContract", Forecast.Columns["ID"], Contract.Columns["ForecastID"]);
			Relations.Add("ForecastLimitTiers", Forecast.Columns["ID"], LimitTiers.Columns["ForecastID"]);
			Relations.Add("ForecastForecastValues", Forecast.Columns["ID"], ForecastValues.Columns["ForecastID"]);
			// ForecastValues has two parents, so a value row needs both its forecast and its
			// period to exist before it is added.
			Relations.Add("PeriodForecastValues", Period.Columns["ID"], ForecastValues.Columns["PeriodID"]);
		}

		public ForecastDataTable Forecast
		{
			// The accessors find tables by name, so these strings must match the TableName each
			// table constructor sets, or the lookup returns null.
			get { return (ForecastDataTable)Tables["Forecast"]; }
		}

		public ContractDataTable Contract
		{
			get { return (ContractDataTable)Tables["Contract"]; }
		}

		public LimitTiersDataTable LimitTiers
		{
			get { return (LimitTiersDataTable)Tables["LimitTiers"]; }
		}

		public PeriodSetDataTable PeriodSet
		{
			get { return (PeriodSetDataTable)Tables["PeriodSet"]; }
		}

		public PeriodDataTable Period
		{
			get { return (PeriodDataTable)Tables["Period"]; }
		}

		public ForecastValuesDataTable ForecastValues
		{
			get { return (ForecastValuesDataTable)Tables["ForecastValues"]; }
		}

		public class ForecastDataTable : TypedTableBase<ForecastRow>
		{
			public ForecastDataTable() : base()
			{
				TableName = "Forecast";
				TariffData.AddColumn(this, "ID", typeof(string), null);
				TariffData.AddColumn(this, "Legend", typeof(string), "");
				TariffData.AddColumn(this, "Description", typeof(string), "");
				TariffData.AddColumn(this, "PeriodSetID", typeof(string), null);
				// Setting the primary key makes ID unique and non-null, so adding a second
				// forecast with an existing ID throws.
				PrimaryKey = new DataColumn[] { Columns["ID"] };
			}

			public ForecastRow FindByID(string ID)
			{
				// Returns null when no forecast has the ID.
				return (ForecastRow)Rows.Find(ID);
			}

			/// <summary>
			/// These overrides make NewRow build ForecastRow objects, which the casts on NewRow
			/// results elsewhere rely on.
			/// </summary>
			protected override DataTable CreateInstance() { return new ForecastDataTable(); }
			protected override Type GetRowType() { return typeof(ForecastRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ForecastRow(builder); }
		}

		public class ForecastRow : DataRow
		{
			internal ForecastRow(DataRowBuilder rb) : base(rb) { }

			/// <summary>
			/// Each getter casts the stored value, so reading a column that holds DBNull throws.
			/// </summary>
			public string ID { get { return (string)this["ID"]; } set { this["ID"] = value; } }
			public string Legend { get { return (string)this["Legend"]; } set { this["Legend"] = value; } }
			public string Description { get { return (string)this["Description"]; } set { this["Description"] = value; } }
			public string PeriodSetID { get { return (string)this["PeriodSetID"]; } set { this["PeriodSetID"] = value; } }

			public PeriodSetRow PeriodSetRow
			{
				// Returns null when PeriodSetID is DBNull or names no period set.
				get { return (PeriodSetRow)GetParentRow("PeriodSetForecast"); }
				// The setter copies the period set's ID into PeriodSetID through the relation.
				set { SetParentRow(value, Table.ParentRelations["PeriodSetForecast"]); }
			}
		}

		public class ContractDataTable : TypedTableBase<ContractRow>
		{
			public ContractDataTable() : base()
			{
				TableName = "Contract";
				TariffData.AddColumn(this, "UtilityRef", typeof(string), null);
				TariffData.AddColumn(this, "ForecastID", typeof(string), null);
				// Keyed by UtilityRef alone, so a contract links to at most one forecast, while a
				// forecast may have many contracts.
				PrimaryKey = new DataColumn[] { Columns["UtilityRef"] };
			}

			public ContractRow FindByUtilityRef(string UtilityRef)
			{
				return (ContractRow)Rows.Find(UtilityRef);
			}

			public ContractRow AddContractRow(string UtilityRef, ForecastRow parentForecastRowByForecastContract)
			{
				ContractRow row = (ContractRow)NewRow();
				// ItemArray follows column order (UtilityRef, ForecastID); only the parent's ID is
				// stored, so that forecast must already be in the Forecast table or the add
				// throws.
				row.ItemArray = new object[] { UtilityRef, parentForecastRowByForecastContract.ID };
				Rows.Add(row);
				return row;
			}

			protected override DataTable CreateInstance() { return new ContractDataTable(); }
			protected override Type GetRowType() { return typeof(ContractRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ContractRow(builder); }
		}

		public class ContractRow : DataRow
		{
			internal ContractRow(DataRowBuilder rb) : base(rb) { }

			public string UtilityRef { get { return (string)this["UtilityRef"]; } set { this["UtilityRef"] = value; } }
			public string ForecastID { get { return (string)this["ForecastID"]; } set { this["ForecastID"] = value; } }
		}

		/// <summary>
		/// Tiers a forecast limits: Sum for usage limit warnings, TakeOrPay for its take-or-pay
		/// tier.
		/// </summary>
		public class LimitTiersDataTable : TypedTableBase<LimitTiersRow>
		{
			public LimitTiersDataTable() : base()
			{
				TableName = "LimitTiers";
				TariffData.AddColumn(this, "TierID", typeof(string), null);
				TariffData.AddColumn(this, "ForecastID", typeof(string), null);
				TariffData.AddColumn(this, "TakeOrPay", typeof(bool), false);
				TariffData.AddColumn(this, "Sum", typeof(bool), false);
				// Keyed by TierID alone, so a tier is limited by at most one forecast.
				PrimaryKey = new DataColumn[] { Columns["TierID"] };
			}

			public LimitTiersRow FindByTierID(string TierID)
			{
				return (LimitTiersRow)Rows.Find(TierID);
			}

			public LimitTiersRow AddLimitTiersRow(string TierID, ForecastRow parentForecastRowByForecastLimitTiers, bool TakeOrPay, bool Sum)
			{
				LimitTiersRow row = (LimitTiersRow)NewRow();
				// Values go in column order: TierID, ForecastID, TakeOrPay, Sum.
				row.ItemArray = new object[] { TierID, parentForecastRowByForecastLimitTiers.ID, TakeOrPay, Sum };
				Rows.Add(row);
				return row;
			}

			protected override DataTable CreateInstance() { return new LimitTiersDataTable(); }
			protected override Type GetRowType() { return typeof(LimitTiersRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new LimitTiersRow(builder); }
		}

		public class LimitTiersRow : DataRow
		{
			internal LimitTiersRow(DataRowBuilder rb) : base(rb) { }

			public string TierID { get { return (string)this["TierID"]; } set { this["TierID"] = value; } }
			public string ForecastID { get { return (string)this["ForecastID"]; } set { this["ForecastID"] = value; } }
			public bool TakeOrPay { get { return (bool)this["TakeOrPay"]; } set { this["TakeOrPay"] = value; } }
			public bool Sum { get { return (bool)this["Sum"]; } set { this["Sum"] = value; } }
		}

		public class PeriodSetDataTable : TypedTableBase<PeriodSetRow>
		{
			public PeriodSetDataTable() : base()
			{
				TableName = "PeriodSet";
				TariffData.AddColumn(this, "ID", typeof(string), null);
				TariffData.AddColumn(this, "StartTime", typeof(DateTime), null);
				TariffData.AddColumn(this, "EndTime", typeof(DateTime), null);
				PrimaryKey = new DataColumn[] { Columns["ID"] };
			}

			public PeriodSetRow FindByID(string ID)
			{
				return (PeriodSetRow)Rows.Find(ID);
			}

			protected override DataTable CreateInstance() { return new PeriodSetDataTable(); }
			protected override Type GetRowType() { return typeof(PeriodSetRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PeriodSetRow(builder); }
		}

		public class PeriodSetRow : DataRow
		{
			internal PeriodSetRow(DataRowBuilder rb) : base(rb) { }

			public string ID { get { return (string)this["ID"]; } set { this["ID"] = value; } }
			/// <summary>
			/// Cast from the stored value, so a set without times throws here; code building a set
			/// checks IsNull before comparing.
			/// </summary>
			public DateTime StartTime { get { return (DateTime)this["StartTime"]; } set { this["StartTime"] = value; } }
			public DateTime EndTime { get { return (DateTime)this["EndTime"]; } set { this["EndTime"] = value; } }
		}

		/// <summary>
		/// A period of a period set; its ID is "setID.number".
		/// </summary>
		public class PeriodDataTable : TypedTableBase<PeriodRow>
		{
			public PeriodDataTable() : base()
			{
				TableName = "Period";
				TariffData.AddColumn(this, "ID", typeof(string), null);
				TariffData.AddColumn(this, "PeriodNumber", typeof(int), 0);
				TariffData.AddColumn(this, "StartTime", typeof(DateTime), null);
				TariffData.AddColumn(this, "EndTime", typeof(DateTime), null);
				TariffData.AddColumn(this, "PeriodSetID", typeof(string), null);
				// The key is ID alone across every set, which is why IDs carry the set's prefix:
				// period 2 of set 3 is "3.2", distinct from period 2 of set 4, "4.2".
				PrimaryKey = new DataColumn[] { Columns["ID"] };
			}

			public PeriodRow NewPeriodRow()
			{
				// Returns a detached row; the caller sets its ID and PeriodSetID before adding it
				// to Rows, since ID cannot be null once the row is added.
				return (PeriodRow)NewRow();
			}

			protected override DataTable CreateInstance() { return new PeriodDataTable(); }
			protected override Type GetRowType() { return typeof(PeriodRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PeriodRow(builder); }
		}

		public class PeriodRow : DataRow
		{
			internal PeriodRow(DataRowBuilder rb) : base(rb) { }

			public string ID { get { return (string)this["ID"]; } set { this["ID"] = value; } }
			public int PeriodNumber { get { return (int)this["PeriodNumber"]; } set { this["PeriodNumber"] = value; } }
			public DateTime StartTime { get { return (DateTime)this["StartTime"]; } set { this["StartTime"] = value; } }
			public DateTime EndTime { get { return (DateTime)this["EndTime"]; } set { this["EndTime"] = value; } }
			public string PeriodSetID { get { return (string)this["PeriodSetID"]; } set { this["PeriodSetID"] = value; } }

			public void SetPeriodSetIDNull()
			{
				// DBNull passes the foreign-key check, and PeriodSetID then returns no parent row.
				this["PeriodSetID"] = DBNull.Value;
			}
		}

		public class ForecastValuesDataTable : TypedTableBase<ForecastValuesRow>
		{
			public ForecastValuesDataTable() : base()
			{
				TableName = "ForecastValues";
				TariffData.AddColumn(this, "ForecastID", typeof(string), null);
				TariffData.AddColumn(this, "PeriodID", typeof(string), null);
				TariffData.AddColumn(this, "Value", typeof(double), 0.0);
				TariffData.AddColumn(this, "PeriodNumber", typeof(int), 0);
				// One value per forecast per period; Rows.Find takes the key as an array in this
				// order, forecast ID first.
				PrimaryKey = new DataColumn[] { Columns["ForecastID"], Columns["PeriodID"] };
			}

			public ForecastValuesRow AddForecastValuesRow(ForecastRow parentForecastRowByForecastForecastValues, PeriodRow parentPeriodRowByPeriodForecastValues, double Value, int PeriodNumber)
			{
				ForecastValuesRow row = (ForecastValuesRow)NewRow();
				// PeriodNumber is stored as passed, not read from the period row, so it need not
				// match the period's own number.
				row.ItemArray = new object[] { parentForecastRowByForecastForecastValues.ID, parentPeriodRowByPeriodForecastValues.ID, Value, PeriodNumber };
				Rows.Add(row);
				return row;
			}

			protected override DataTable CreateInstance() { return new ForecastValuesDataTable(); }
			protected override Type GetRowType() { return typeof(ForecastValuesRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ForecastValuesRow(builder); }
		}

		public class ForecastValuesRow : DataRow
		{
			internal ForecastValuesRow(DataRowBuilder rb) : base(rb) { }

			public string ForecastID { get { return (string)this["ForecastID"]; } set { this["ForecastID"] = value; } }
			public string PeriodID { get { return (string)this["PeriodID"]; } set { this["PeriodID"] = value; } }
			public double Value { get { return (double)this["Value"]; } set { this["Value"] = value; } }
			/// <summary>
			/// Reading a value row after Delete throws until changes are accepted, as with any
			/// deleted DataRow.
			/// </summary>
			public int PeriodNumber { get { return (int)this["PeriodNumber"]; } set { this["PeriodNumber"] = value; } }
		}
	}
}
