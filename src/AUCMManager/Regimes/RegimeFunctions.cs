using System;
using System.Data;
using Mono.Data.Sqlite;
using BelneLia.AUUnitConverter;

namespace BelneLia.AUCMManager.Regimes
{
	/// <summary>
	/// Reads the tariff database into a TariffData and writes it back.
	/// </summary>
	public class RegimeFunctions
	{
		private SqliteConnection m_oConnection;
		private string m_sVersion;
		private TariffData m_oTariffData;
		private UnitConverter m_oUnitConverter = new UnitConverter();

		public RegimeFunctions(SqliteConnection oConnection, string sVersion)
		{
			m_oConnection = oConnection;
			m_sVersion = sVersion;
		}

		public TariffData Regimes
		{
			get { return m_oTariffData; }
			set { m_oTariffData = value; }
		}

		/// <summary>
		/// Fills a new TariffData from the tariff database, parent tables first so that every
		/// row finds its parent.
		/// </summary>
		public TariffData Connect()
		{
			m_oTariffData = new TariffData();
			try
			{
				foreach (DataTable oTable in m_oTariffData.Tables)
				{
					SqliteDataAdapter oAdapter = new SqliteDataAdapter("SELECT * FROM " + oTable.TableName, m_oConnection);
					oAdapter.Fill(oTable);
				}
			}
			catch (SqliteException e)
			{
				throw new ATCMException("Unable to read the tariff database (version " + m_sVersion + "): " + e.Message, ATCMException.ATEseverity.CRITICAL);
			}
			return m_oTariffData;
		}

		/// <summary>
		/// Re-expresses each contract's values, and its tiers' usage limits, in the base unit of
		/// its display unit's type.
		/// </summary>
		public void ConvertToBaseUnits()
		{
			ConvertContracts(true);
		}

		/// <summary>
		/// Re-expresses each contract's values from the base unit in its display unit.
		/// </summary>
		public void ConvertToDisplayUnits()
		{
			ConvertContracts(false);
		}

		private void ConvertContracts(bool bToBase)
		{
			foreach (TariffData.tblContractsRow oContract in m_oTariffData.tblContracts)
			{
				// a contract without a known unit keeps its values
				if (m_oUnitConverter.GetUnitType(oContract.DisplayUnit) == "")
					continue;
				string sBase = m_oUnitConverter.GetBaseUnit(oContract.DisplayUnit);
				string sFrom = bToBase ? oContract.DisplayUnit : sBase;
				string sTo = bToBase ? sBase : oContract.DisplayUnit;
				oContract.UsedToDate = m_oUnitConverter.Convert(oContract.UsedToDate, sFrom, sTo);
				oContract.Forecast = m_oUnitConverter.Convert(oContract.Forecast, sFrom, sTo);
				foreach (TariffData.TiersRow oTier in oContract.GetChildRows("tblContractsTiers"))
				{
					oTier.MinUsage = m_oUnitConverter.Convert(oTier.MinUsage, sFrom, sTo);
					oTier.MaxUsage = m_oUnitConverter.Convert(oTier.MaxUsage, sFrom, sTo);
				}
			}
		}

		/// <summary>
		/// Writes the contracts, tiers, regimes, tier prices and their links back to the database.
		/// The views accept their changes as they go, so row states do not tell what changed: the
		/// tables are rewritten whole, in one transaction, parents first as Connect reads them.
		/// </summary>
		public void UpdateRegimeValues()
		{
			m_oConnection.Open();
			try
			{
				using (SqliteTransaction oTransaction = m_oConnection.BeginTransaction())
				{
					for (int i = m_oTariffData.Tables.Count - 1; i >= 0; i--)
					{
						using (SqliteCommand oDelete = new SqliteCommand("DELETE FROM " + m_oTariffData.Tables[i].TableName, m_oConnection, oTransaction))
							oDelete.ExecuteNonQuery();
					}
					foreach (DataTable oTable in m_oTariffData.Tables)
					{
						string[] names = new string[oTable.Columns.Count];
						for (int i = 0; i < names.Length; i++)
							names[i] = oTable.Columns[i].ColumnName;
						string sInsert = "INSERT INTO " + oTable.TableName + " (" + string.Join(", ", names) + ") VALUES (@" + string.Join(", @", names) + ")";
						foreach (DataRow oRow in oTable.Rows)
						{
							if (oRow.RowState == DataRowState.Deleted)
								continue;
							using (SqliteCommand oInsert = new SqliteCommand(sInsert, m_oConnection, oTransaction))
							{
								foreach (string sName in names)
									oInsert.Parameters.AddWithValue("@" + sName, oRow[sName]);
								oInsert.ExecuteNonQuery();
							}
						}
					}
					oTransaction.Commit();
				}
			}
			finally
			{
				m_oConnection.Close();
			}
			m_oTariffData.AcceptChanges();
		}
	}
}
