using System;
using System.Collections;
using System.Data;
using Mono.Data.Sqlite;

namespace BelneLia.AUCMManager.Forecast
{
	/// <summary>
	/// The optimiser's interface database, read once: its contracts with their use to date, its
	/// periods and its results. Also holds the contracts and forecasts ticked for update from
	/// the optimiser, and the range of periods (1-based positions by start time) to take.
	/// </summary>
	public class InterfaceDB
	{
		private DataTable m_oContracts;
		private DataTable m_oPeriods;
		private DataTable m_oResults;
		private ArrayList m_OptimiserContractIDs = new ArrayList();
		private ArrayList m_ContractIDs = new ArrayList();
		private ArrayList m_ForecastIDs = new ArrayList();
		private int m_iStartPeriod;
		private int m_iEndPeriod;

		public InterfaceDB(string sConnectionString)
		{
			try
			{
				using (SqliteConnection oConnection = new SqliteConnection(sConnectionString))
				{
					m_oContracts = Load(oConnection, "OptimiserContracts", new string[] { "UtilityRef", "UsedToDate" }, new Type[] { typeof(string), typeof(double) }, 1);
					m_oPeriods = Load(oConnection, "OptimiserPeriods", new string[] { "PeriodNo", "StartTime", "EndTime" }, new Type[] { typeof(int), typeof(DateTime), typeof(DateTime) }, 1);
					m_oResults = Load(oConnection, "OptimiserResults", new string[] { "UtilityRef", "PeriodNo", "Value" }, new Type[] { typeof(string), typeof(int), typeof(double) }, 2);
				}
			}
			catch (SqliteException e)
			{
				throw new ATCMException("Unable to read the interface database: " + e.Message, ATCMException.ATEseverity.ERROR);
			}
			foreach (DataRow oRow in m_oContracts.Rows)
				m_OptimiserContractIDs.Add(oRow["UtilityRef"]);
		}

		/// <summary>
		/// Reads the named columns of a table; the first iKeyColumns of them are its key.
		/// </summary>
		private static DataTable Load(SqliteConnection oConnection, string sTable, string[] names, Type[] types, int iKeyColumns)
		{
			DataTable oTable = new DataTable(sTable);
			DataColumn[] keys = new DataColumn[iKeyColumns];
			for (int i = 0; i < names.Length; i++)
			{
				DataColumn oColumn = oTable.Columns.Add(names[i], types[i]);
				if (i < iKeyColumns)
					keys[i] = oColumn;
			}
			oTable.PrimaryKey = keys;
			new SqliteDataAdapter("SELECT " + string.Join(", ", names) + " FROM " + sTable, oConnection).Fill(oTable);
			return oTable;
		}

		/// <summary>
		/// The UtilityRefs of the contracts the optimiser works on.
		/// </summary>
		public ArrayList OptimiserContractIDs()
		{
			return m_OptimiserContractIDs;
		}

		public ArrayList ContractIDs
		{
			get { return m_ContractIDs; }
			set { m_ContractIDs = value; }
		}

		public ArrayList ForecastIDs
		{
			get { return m_ForecastIDs; }
			set { m_ForecastIDs = value; }
		}

		public int StartPeriod
		{
			get { return m_iStartPeriod; }
			set { m_iStartPeriod = value; }
		}

		public int EndPeriod
		{
			get { return m_iEndPeriod; }
			set { m_iEndPeriod = value; }
		}

		/// <summary>
		/// Takes a contract out of the contracts ticked for update: one the tariff data lacks
		/// cannot be forecast.
		/// </summary>
		public void RemoveContractRecord(string sUtilityRef)
		{
			m_ContractIDs.Remove(sUtilityRef);
		}

		/// <summary>
		/// The contracts with their use to date.
		/// </summary>
		internal DataTable Contracts
		{
			get { return m_oContracts; }
		}

		/// <summary>
		/// The periods (PeriodNo, StartTime, EndTime) by start time.
		/// </summary>
		internal DataRow[] Periods()
		{
			return m_oPeriods.Select("", "StartTime");
		}

		/// <summary>
		/// The periods from StartPeriod to EndPeriod; every period while no range is set.
		/// </summary>
		internal DataRow[] SelectedPeriods()
		{
			DataRow[] periods = Periods();
			int iStart = Math.Max(m_iStartPeriod, 1);
			int iEnd = m_iEndPeriod > 0 ? Math.Min(m_iEndPeriod, periods.Length) : periods.Length;
			DataRow[] selected = new DataRow[Math.Max(iEnd - iStart + 1, 0)];
			Array.Copy(periods, iStart - 1, selected, 0, selected.Length);
			return selected;
		}

		/// <summary>
		/// The optimiser's result for a contract in a period, 0 where it has none.
		/// </summary>
		internal double Result(string sUtilityRef, int iPeriodNo)
		{
			DataRow oRow = m_oResults.Rows.Find(new object[] { sUtilityRef, iPeriodNo });
			return oRow == null ? 0 : (double)oRow["Value"];
		}

		/// <summary>
		/// A contract's use to date, 0 for a contract the optimiser does not know.
		/// </summary>
		internal double UsedToDate(string sUtilityRef)
		{
			DataRow oRow = m_oContracts.Rows.Find(sUtilityRef);
			return oRow == null ? 0 : (double)oRow["UsedToDate"];
		}
	}
}
