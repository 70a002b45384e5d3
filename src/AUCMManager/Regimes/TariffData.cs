/*
 * Holds the tariff database in memory as a typed DataSet of five tables joined by four relations.
 * Each relation, by the DataSet defaults, also puts a unique constraint on the parent column and a
 * foreign key constraint on the child column, so a non-null child key must match an existing
 * parent key. Each typed table declares its columns through AddColumn, sets a primary key, finds
 * rows by that key and builds its own row class, which is what lets the results of NewRow be cast
 * to that class. Three of the tables also have Add methods that fill a new row's ItemArray in
 * column order.
 */
using System;
using System.Data;

namespace BelneLia.AUCMManager.Regimes
{
	/// <summary>
	/// Typed DataSet of the tariff database: contracts, their tiers, the tiers' prices and the
	/// regimes (defined dates) those prices apply in. Deleting a parent row deletes its children.
	/// </summary>
	public class TariffData : DataSet
	{
		public TariffData()
		{
			DataSetName = "TariffData";
			Tables.Add(new tblContractsDataTable());
			Tables.Add(new TiersDataTable());
			Tables.Add(new tblTierPricesDataTable());
			Tables.Add(new tblRegimesDataTable());
			Tables.Add(new tblTierPriceRegimeDataTable());
			// The relations come after all five Tables.Add calls because each table property looks
			// its table up by name, and before the add that lookup would return null.
			Relations.Add("tblContractsTiers", tblContracts.Columns["UtilityRef"], Tiers.Columns["UtilityRef"]);
			Relations.Add("TierstblTierPrices", Tiers.Columns["TierID"], tblTierPrices.Columns["TierID"]);
			// A link row points at its tier price through ID, not through TierID; TierID is used
			// only with RegimeID in the link table's primary key.
			Relations.Add("tblTierPricestblTierPriceRegime", tblTierPrices.Columns["ID"], tblTierPriceRegime.Columns["ID"]);
			Relations.Add("tblRegimestblTierPriceRegime", tblRegimes.Columns["RegimeID"], tblTierPriceRegime.Columns["RegimeID"]);
		}

		public tblContractsDataTable tblContracts
		{
			// Each table property does a lookup by name on every call rather than reading a stored
			// field, so it returns whatever table is in Tables under that name at the time.
			get { return (tblContractsDataTable)Tables["tblContracts"]; }
		}

		public TiersDataTable Tiers
		{
			get { return (TiersDataTable)Tables["Tiers"]; }
		}

		public tblTierPricesDataTable tblTierPrices
		{
			get { return (tblTierPricesDataTable)Tables["tblTierPrices"]; }
		}

		public tblTierPriceRegimeDataTable tblTierPriceRegime
		{
			get { return (tblTierPriceRegimeDataTable)Tables["tblTierPriceRegime"]; }
		}

		public tblRegimesDataTable tblRegimes
		{
			get { return (tblRegimesDataTable)Tables["tblRegimes"]; }
		}

		/// <summary>
		/// Adds a column whose value defaults to oDefault (null: no default).
		/// </summary>
		internal static void AddColumn(DataTable oTable, string sName, Type oType, object oDefault)
		{
			// Columns.Add appends the column, so columns take their positions in call order, and
			// the ItemArray-based Add methods below depend on that order.
			DataColumn column = oTable.Columns.Add(sName, oType);
			// With no default, the column's DefaultValue stays DBNull, so new rows hold DBNull
			// there until it is set, and the typed row getters, which cast directly, throw
			// InvalidCastException on it.
			if (oDefault != null)
				column.DefaultValue = oDefault;
		}

		public class tblContractsDataTable : TypedTableBase<tblContractsRow>
		{
			public tblContractsDataTable() : base()
			{
				TableName = "tblContracts";
				AddColumn(this, "UtilityRef", typeof(string), null);
				AddColumn(this, "DisplayUnit", typeof(string), "");
				AddColumn(this, "UsedToDate", typeof(double), 0.0);
				AddColumn(this, "Forecast", typeof(double), 0.0);
				// Making UtilityRef the primary key also makes it unique and disallows DBNull, so
				// Rows.Add fails for a contract with no UtilityRef or with one already present.
				PrimaryKey = new DataColumn[] { Columns["UtilityRef"] };
			}

			public tblContractsRow FindByUtilityRef(string UtilityRef)
			{
				// Rows.Find searches on the primary key and returns null when no row matches; the
				// cast keeps that null, so callers must check for it.
				return (tblContractsRow)Rows.Find(UtilityRef);
			}

			/// <summary>
			/// These three overrides make the table typed: CreateInstance lets Clone and Copy
			/// produce this class, GetRowType gives the row type for the table's row arrays, and
			/// NewRowFromBuilder makes NewRow return a tblContractsRow; the other tables follow the
			/// same pattern.
			/// </summary>
			protected override DataTable CreateInstance() { return new tblContractsDataTable(); }
			protected override Type GetRowType() { return typeof(tblContractsRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new tblContractsRow(builder); }
		}

		public class tblContractsRow : DataRow
		{
			/// <summary>
			/// The constructor is internal, so rows of this class come only from the table's
			/// NewRowFromBuilder, reached through NewRow.
			/// </summary>
			internal tblContractsRow(DataRowBuilder rb) : base(rb) { }

			public string UtilityRef { get { return (string)this["UtilityRef"]; } set { this["UtilityRef"] = value; } }
			public string DisplayUnit { get { return (string)this["DisplayUnit"]; } set { this["DisplayUnit"] = value; } }
			public double UsedToDate { get { return (double)this["UsedToDate"]; } set { this["UsedToDate"] = value; } }
			public double Forecast { get { return (double)this["Forecast"]; } set { this["Forecast"] = value; } }
		}

		public class TiersDataTable : TypedTableBase<TiersRow>
		{
			public TiersDataTable() : base()
			{
				TableName = "Tiers";
				AddColumn(this, "TierID", typeof(string), null);
				// UtilityRef ties the tier to a contract through the tblContractsTiers relation;
				// it has no default and is not a key, so it can stay DBNull, which the foreign key
				// accepts but the UtilityRef getter cannot read.
				AddColumn(this, "UtilityRef", typeof(string), null);
				// No rule here links MinUsage to MaxUsage; both start at 0.0.
				AddColumn(this, "MinUsage", typeof(double), 0.0);
				AddColumn(this, "MaxUsage", typeof(double), 0.0);
				AddColumn(this, "ContractType", typeof(string), "");
				PrimaryKey = new DataColumn[] { Columns["TierID"] };
			}

			public TiersRow FindByTierID(string TierID)
			{
				return (TiersRow)Rows.Find(TierID);
			}

			protected override DataTable CreateInstance() { return new TiersDataTable(); }
			protected override Type GetRowType() { return typeof(TiersRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TiersRow(builder); }
		}

		public class TiersRow : DataRow
		{
			internal TiersRow(DataRowBuilder rb) : base(rb) { }

			public string TierID { get { return (string)this["TierID"]; } set { this["TierID"] = value; } }
			public string UtilityRef { get { return (string)this["UtilityRef"]; } set { this["UtilityRef"] = value; } }
			public double MinUsage { get { return (double)this["MinUsage"]; } set { this["MinUsage"] = value; } }
			public double MaxUsage { get { return (double)this["MaxUsage"]; } set { this["MaxUsage"] = value; } }
			public string ContractType { get { return (string)this["ContractType"]; } set { this["ContractType"] = value; } }
		}

		/// <summary>
		/// A tier's price in one regime; its ID is "tier.regime".
		/// </summary>
		public class tblTierPricesDataTable : TypedTableBase<tblTierPricesRow>
		{
			public tblTierPricesDataTable() : base()
			{
				TableName = "tblTierPrices";
				AddColumn(this, "ID", typeof(string), null);
				AddColumn(this, "TierID", typeof(string), null);
				AddColumn(this, "Price", typeof(double), 0.0);
				AddColumn(this, "Precedence", typeof(int), 0);
				AddColumn(this, "Legend", typeof(string), "");
				PrimaryKey = new DataColumn[] { Columns["ID"] };
			}

			public tblTierPricesRow FindByID(string ID)
			{
				return (tblTierPricesRow)Rows.Find(ID);
			}

			public tblTierPricesRow AddtblTierPricesRow(string ID, TiersRow parentTiersRowByTierstblTierPrices, double Price, int Precedence, string Legend)
			{
				// NewRow returns a detached row that already holds the column defaults, and it is
				// a tblTierPricesRow because NewRowFromBuilder builds that class.
				tblTierPricesRow row = (tblTierPricesRow)NewRow();
				// The values go in column order, ID, TierID, Price, Precedence, Legend; only the
				// TierID is taken from the tier row, and a null tier row throws
				// NullReferenceException here.
				row.ItemArray = new object[] { ID, parentTiersRowByTierstblTierPrices.TierID, Price, Precedence, Legend };
				// Rows.Add checks the constraints: a null or duplicate ID, or a TierID not present
				// in Tiers, makes it throw, and the row is not added.
				Rows.Add(row);
				return row;
			}

			protected override DataTable CreateInstance() { return new tblTierPricesDataTable(); }
			protected override Type GetRowType() { return typeof(tblTierPricesRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new tblTierPricesRow(builder); }
		}

		public class tblTierPricesRow : DataRow
		{
			internal tblTierPricesRow(DataRowBuilder rb) : base(rb) { }

			public string ID { get { return (string)this["ID"]; } set { this["ID"] = value; } }
			public string TierID { get { return (string)this["TierID"]; } set { this["TierID"] = value; } }
			public double Price { get { return (double)this["Price"]; } set { this["Price"] = value; } }
			public int Precedence { get { return (int)this["Precedence"]; } set { this["Precedence"] = value; } }
			public string Legend { get { return (string)this["Legend"]; } set { this["Legend"] = value; } }
		}

		/// <summary>
		/// Links a tier price to its regime; keyed by tier and regime.
		/// </summary>
		public class tblTierPriceRegimeDataTable : TypedTableBase<tblTierPriceRegimeRow>
		{
			public tblTierPriceRegimeDataTable() : base()
			{
				TableName = "tblTierPriceRegime";
				// ID must be null or match an existing tblTierPrices ID, because of the
				// tblTierPricestblTierPriceRegime relation.
				AddColumn(this, "ID", typeof(string), null);
				AddColumn(this, "TierID", typeof(string), null);
				AddColumn(this, "RegimeID", typeof(string), null);
				// The key is the pair TierID and RegimeID, so a tier can be linked to a given
				// regime only once; FindByTierIDRegimeID passes the two values in this same order.
				PrimaryKey = new DataColumn[] { Columns["TierID"], Columns["RegimeID"] };
			}

			public tblTierPriceRegimeRow FindByTierIDRegimeID(string TierID, string RegimeID)
			{
				return (tblTierPriceRegimeRow)Rows.Find(new object[] { TierID, RegimeID });
			}

			public tblTierPriceRegimeRow AddtblTierPriceRegimeRow(string ID, string TierID, tblRegimesRow parenttblRegimesRowBytblRegimestblTierPriceRegime, tblTierPricesRow parenttblTierPricesRowBytblTierPricestblTierPriceRegime)
			{
				tblTierPriceRegimeRow row = (tblTierPriceRegimeRow)NewRow();
				// ItemArray is filled in column order, ID, TierID, RegimeID; the regime comes from
				// the regime row, and ID is stored as passed, so it must already name a tier price
				// for Rows.Add to pass the foreign key.
				row.ItemArray = new object[] { ID, TierID, parenttblRegimesRowBytblRegimestblTierPriceRegime.RegimeID };
				Rows.Add(row);
				return row;
			}

			protected override DataTable CreateInstance() { return new tblTierPriceRegimeDataTable(); }
			protected override Type GetRowType() { return typeof(tblTierPriceRegimeRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new tblTierPriceRegimeRow(builder); }
		}

		public class tblTierPriceRegimeRow : DataRow
		{
			internal tblTierPriceRegimeRow(DataRowBuilder rb) : base(rb) { }

			public string ID { get { return (string)this["ID"]; } set { this["ID"] = value; } }
			public string TierID { get { return (string)this["TierID"]; } set { this["TierID"] = value; } }
			public string RegimeID { get { return (string)this["RegimeID"]; } set { this["RegimeID"] = value; } }
		}

		/// <summary>
		/// The regimes: the dates and times a tier price applies in.
		/// </summary>
		public class tblRegimesDataTable : TypedTableBase<tblRegimesRow>
		{
			public tblRegimesDataTable() : base()
			{
				TableName = "tblRegimes";
				AddColumn(this, "RegimeID", typeof(string), null);
				AddColumn(this, "WorkingDaysText", typeof(string), "(any)");
				AddColumn(this, "FromSeason", typeof(int), 0);
				AddColumn(this, "ToSeason", typeof(int), 0);
				AddColumn(this, "FromNatHols", typeof(string), "(any)");
				AddColumn(this, "ToNatHols", typeof(string), "(any)");
				AddColumn(this, "TimePeriodOfDay", typeof(string), "(any)");
				AddColumn(this, "FromHourOfDay", typeof(int), 0);
				AddColumn(this, "ToHourOfDay", typeof(int), 0);
				AddColumn(this, "DayType", typeof(string), "(any)");
				AddColumn(this, "DayOfWeek", typeof(string), "(any)");
				AddColumn(this, "Description", typeof(string), "");
				// The start and end columns default to 1 Jan 00:00:00 through 31 Dec 23:59:59,
				// which is the span a regime has when only its first twelve columns are set.
				AddColumn(this, "StartMonth", typeof(string), "Jan");
				AddColumn(this, "StartDay", typeof(int), 1);
				AddColumn(this, "StartTime", typeof(string), "00:00:00");
				AddColumn(this, "StartWeekNo", typeof(int), 0);
				AddColumn(this, "StartDayOfWeek", typeof(string), "(any)");
				AddColumn(this, "EndMonth", typeof(string), "Dec");
				AddColumn(this, "EndDay", typeof(int), 31);
				AddColumn(this, "EndTime", typeof(string), "23:59:59");
				AddColumn(this, "EndWeekNo", typeof(int), 0);
				AddColumn(this, "EndDayOfWeek", typeof(string), "(any)");
				PrimaryKey = new DataColumn[] { Columns["RegimeID"] };
			}

			public tblRegimesRow FindByRegimeID(string RegimeID)
			{
				return (tblRegimesRow)Rows.Find(RegimeID);
			}

			/// <summary>
			/// Adds a regime; the start and end columns take their defaults, the whole year.
			/// </summary>
			public tblRegimesRow AddtblRegimesRow(string RegimeID, string WorkingDaysText, int FromSeason, int ToSeason, string FromNatHols, string ToNatHols, string TimePeriodOfDay, int FromHourOfDay, int ToHourOfDay, string DayType, string DayOfWeek, string Description)
			{
				tblRegimesRow row = (tblRegimesRow)NewRow();
				// ItemArray returns a copy of the new row's values, and that copy already holds
				// every column default, so only the first twelve entries are overwritten and the
				// rest keep their defaults.
				object[] values = row.ItemArray;
				// The twelve values must stay in the order of the first twelve columns declared in
				// the constructor, RegimeID through Description; adding or moving a column among
				// those would shift every value after it.
				Array.Copy(new object[] { RegimeID, WorkingDaysText, FromSeason, ToSeason, FromNatHols, ToNatHols, TimePeriodOfDay, FromHourOfDay, ToHourOfDay, DayType, DayOfWeek, Description }, values, 12);
				// Writing the array back is what stores the values; changing the copy alone leaves
				// the row untouched.
				row.ItemArray = values;
				// Rows.Add throws on a null or duplicate RegimeID.
				Rows.Add(row);
				return row;
			}

			/// <summary>
			/// A regime's tier prices go with it, and their links with them.
			/// </summary>
			protected override void OnRowDeleting(DataRowChangeEventArgs e)
			{
				// GetChildRows returns an array, so deletions made inside the loop do not change
				// the set of rows it walks.
				foreach (DataRow link in e.Row.GetChildRows("tblRegimestblTierPriceRegime"))
				{
					// GetParentRow returns null when no price row carries the link's ID, as with a
					// null ID, and that link is then skipped.
					DataRow price = link.GetParentRow("tblTierPricestblTierPriceRegime");
					if (price != null)
						price.Delete();
				}
				// The base call raises the RowDeleting event after the linked prices have already
				// been marked deleted.
				base.OnRowDeleting(e);
			}

			protected override DataTable CreateInstance() { return new tblRegimesDataTable(); }
			protected override Type GetRowType() { return typeof(tblRegimesRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new tblRegimesRow(builder); }
		}

		public class tblRegimesRow : DataRow
		{
			internal tblRegimesRow(DataRowBuilder rb) : base(rb) { }

			public string RegimeID { get { return (string)this["RegimeID"]; } set { this["RegimeID"] = value; } }
			public string Description { get { return (string)this["Description"]; } set { this["Description"] = value; } }
			public string StartMonth { get { return (string)this["StartMonth"]; } set { this["StartMonth"] = value; } }
			public int StartDay { get { return (int)this["StartDay"]; } set { this["StartDay"] = value; } }
			public string StartTime { get { return (string)this["StartTime"]; } set { this["StartTime"] = value; } }
			public int StartWeekNo { get { return (int)this["StartWeekNo"]; } set { this["StartWeekNo"] = value; } }
			public string StartDayOfWeek { get { return (string)this["StartDayOfWeek"]; } set { this["StartDayOfWeek"] = value; } }
			public string EndMonth { get { return (string)this["EndMonth"]; } set { this["EndMonth"] = value; } }
			public int EndDay { get { return (int)this["EndDay"]; } set { this["EndDay"] = value; } }
			public string EndTime { get { return (string)this["EndTime"]; } set { this["EndTime"] = value; } }
			public int EndWeekNo { get { return (int)this["EndWeekNo"]; } set { this["EndWeekNo"] = value; } }
			public string EndDayOfWeek { get { return (string)this["EndDayOfWeek"]; } set { this["EndDayOfWeek"] = value; } }
		}
	}
}
