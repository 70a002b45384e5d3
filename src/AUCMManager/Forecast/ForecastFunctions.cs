using System;
using System.Collections;
using System.Data;
using System.IO;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using BelneLia.AUCMManager.Regimes;
using BelneLia.AUUnitConverter;

namespace BelneLia.AUCMManager.Forecast
{
	/// <summary>
	/// Keeps the forecasts (the forecast file), the tariff contracts they forecast and the
	/// optimiser's interface database, and computes with them.
	/// </summary>
	public class ForecastFunctions
	{
		public event MessageHandler Message;

		private ForecastData m_oForecastData = new ForecastData();
		private string m_sForecastFile = "";
		private string m_sInterfaceConnection;
		private InterfaceDB m_oInterfaceDB;
		private TariffData.tblContractsDataTable m_oContracts = new TariffData.tblContractsDataTable();
		private UnitConverter m_oUnitConverter = new UnitConverter();

		/// <summary>
		/// Connects to the tariff database, the interface database and the forecast file named
		/// in the registry.
		/// </summary>
		public ForecastData Connect()
		{
			SqliteConnection oTariffConnection = new SqliteConnection("Data Source=" + GetDatabaseSetting("TariffData", true));
			return Connect(oTariffConnection, GetDatabaseSetting("ForecastFile", false));
		}

		/// <summary>
		/// Reads the tariff contracts, the interface database named in the registry and the
		/// forecast file. A missing forecast file gives no forecasts and leaves ForecastFile
		/// empty.
		/// </summary>
		public ForecastData Connect(SqliteConnection oTariffConnection, string sForecastFile)
		{
			m_sInterfaceConnection = "Data Source=" + GetDatabaseSetting("Interface", true);
			m_oInterfaceDB = new InterfaceDB(m_sInterfaceConnection);
			m_oContracts = new TariffData.tblContractsDataTable();
			new SqliteDataAdapter("SELECT * FROM tblContracts", oTariffConnection).Fill(m_oContracts);
			m_oForecastData = new ForecastData();
			m_sForecastFile = "";
			if (sForecastFile != null && File.Exists(sForecastFile))
			{
				m_oForecastData.ReadXml(sForecastFile);
				m_oForecastData.AcceptChanges();
				m_sForecastFile = sForecastFile;
				OnMessage("Forecast file " + sForecastFile + " loaded", ATCMException.ATEseverity.INFORMATION);
			}
			return m_oForecastData;
		}

		/// <summary>
		/// A value under the registry's Databases key; a required one that is missing throws.
		/// </summary>
		private static string GetDatabaseSetting(string sValue, bool bRequired)
		{
			string sKey = ProductAttributes.sRegistrySettingLocation + ProductAttributes.sProductVersion + "\\Databases";
			RegistryKey oKey = Registry.CurrentUser.OpenSubKey(sKey) ?? Registry.LocalMachine.OpenSubKey(sKey);
			string sSetting = oKey == null ? null : (string)oKey.GetValue(sValue);
			if (bRequired && string.IsNullOrEmpty(sSetting))
				throw new ATCMException("Missing registry key - unable to connect to " + sValue + ".", ATCMException.ATEseverity.CRITICAL);
			return sSetting;
		}

		private void OnMessage(string sMessage, ATCMException.ATEseverity eSeverity)
		{
			if (Message != null)
				Message(this, new MessageEventArgs(sMessage, eSeverity));
		}

		/// <summary>
		/// The current forecast file, "" when there is none.
		/// </summary>
		public string ForecastFile
		{
			get { return m_sForecastFile; }
		}

		/// <summary>
		/// Writes the forecasts to the file, which becomes the current one.
		/// </summary>
		public void SaveFile(string sFile)
		{
			m_oForecastData.WriteXml(sFile);
			m_sForecastFile = sFile;
			OnMessage("Forecasts saved to " + sFile, ATCMException.ATEseverity.INFORMATION);
		}

		/// <summary>
		/// Writes the forecasts to the current file.
		/// </summary>
		public void UpdateForecastData()
		{
			if (m_sForecastFile.Length == 0)
				throw new ATCMException("No forecast file to save to, use Save as", ATCMException.ATEseverity.WARNING);
			SaveFile(m_sForecastFile);
		}

		public ForecastData Forecast
		{
			get { return m_oForecastData; }
			set { m_oForecastData = value; }
		}

		public InterfaceDB InterfaceDB
		{
			get { return m_oInterfaceDB; }
		}

		public UnitConverter UnitConverter
		{
			get { return m_oUnitConverter; }
		}

		/// <summary>
		/// The tariff contracts, with the values CalculateForecasts puts in.
		/// </summary>
		public TariffData.tblContractsDataTable ContractsTable
		{
			get { return m_oContracts; }
		}

		/// <summary>
		/// The optimiser's contracts with their use to date.
		/// </summary>
		public DataTable UsedToDate
		{
			get { return m_oInterfaceDB.Contracts; }
		}

		/// <summary>
		/// The optimiser's contracts that no forecast is linked to; with bKnownToTariff only those
		/// the tariff data knows.
		/// </summary>
		public ArrayList GetAvailableContracts(bool bKnownToTariff)
		{
			ArrayList contracts = new ArrayList();
			foreach (string sUtilityRef in m_oInterfaceDB.OptimiserContractIDs())
			{
				if (m_oForecastData.Contract.FindByUtilityRef(sUtilityRef) == null && (!bKnownToTariff || m_oContracts.FindByUtilityRef(sUtilityRef) != null))
					contracts.Add(sUtilityRef);
			}
			return contracts;
		}

		/// <summary>
		/// The contract's display unit, "" for a contract the tariff data lacks.
		/// </summary>
		public string GetUnitForContract(string sUtilityRef)
		{
			TariffData.tblContractsRow oContract = m_oContracts.FindByUtilityRef(sUtilityRef);
			return oContract == null ? "" : oContract.DisplayUnit;
		}

		public void SetUnitForContract(string sUtilityRef, string sUnit)
		{
			TariffData.tblContractsRow oContract = m_oContracts.FindByUtilityRef(sUtilityRef);
			if (oContract != null)
				oContract.DisplayUnit = sUnit;
		}

		/// <summary>
		/// Re-expresses a forecast's stored value for one period in another unit.
		/// </summary>
		public void ConvertValue(string sFromUnit, string sToUnit, string sPeriodID, string sForecastID)
		{
			DataRow oValue = m_oForecastData.ForecastValues.Rows.Find(new object[] { sForecastID, sPeriodID });
			if (oValue != null)
				oValue["Value"] = m_oUnitConverter.Convert((double)oValue["Value"], sFromUnit, sToUnit);
		}

		/// <summary>
		/// True when more than one forecast uses the period set.
		/// </summary>
		public bool IsPSetShared(string sPeriodSetID)
		{
			return m_oForecastData.Forecast.Select("PeriodSetID = '" + sPeriodSetID.Replace("'", "''") + "'").Length > 1;
		}

		/// <summary>
		/// Adds a period set spanning the given new period rows, and the rows to it with the IDs
		/// "setID.number". Returns the set's ID.
		/// </summary>
		public string CreateNewPeriodSet(DataRow[] oPeriods)
		{
			ForecastData.PeriodSetRow oSet = (ForecastData.PeriodSetRow)m_oForecastData.PeriodSet.NewRow();
			oSet.ID = NewID(m_oForecastData.PeriodSet);
			foreach (ForecastData.PeriodRow oPeriod in oPeriods)
			{
				if (oSet.IsNull("StartTime") || oPeriod.StartTime < oSet.StartTime)
					oSet.StartTime = oPeriod.StartTime;
				if (oSet.IsNull("EndTime") || oPeriod.EndTime > oSet.EndTime)
					oSet.EndTime = oPeriod.EndTime;
			}
			m_oForecastData.PeriodSet.Rows.Add(oSet);
			foreach (ForecastData.PeriodRow oPeriod in oPeriods)
			{
				oPeriod.PeriodSetID = oSet.ID;
				oPeriod.ID = oSet.ID + "." + oPeriod.PeriodNumber;
				m_oForecastData.Period.Rows.Add(oPeriod);
			}
			return oSet.ID;
		}

		/// <summary>
		/// The lowest whole number not yet used as an ID in the table.
		/// </summary>
		private static string NewID(DataTable oTable)
		{
			int i = 1;
			while (oTable.Rows.Find(i.ToString()) != null)
				i++;
			return i.ToString();
		}

		/// <summary>
		/// The optimiser's periods (PeriodNo, StartTime, EndTime).
		/// </summary>
		public DataRow[] OptimiserPeriods()
		{
			return m_oInterfaceDB.Periods();
		}

		/// <summary>
		/// Each contract ticked for update that no forecast has yet becomes a new forecast linked
		/// to it, with its legend the contract's UtilityRef; each ticked forecast, and each new
		/// one, takes the optimiser's results for its contracts over the chosen periods.
		/// </summary>
		public void UpdateFromOptimiser()
		{
			DataRow[] periods = m_oInterfaceDB.SelectedPeriods();
			foreach (string sUtilityRef in m_oInterfaceDB.ContractIDs)
			{
				if (m_oForecastData.Contract.FindByUtilityRef(sUtilityRef) != null)
					continue;
				ForecastData.ForecastRow oForecast = (ForecastData.ForecastRow)m_oForecastData.Forecast.NewRow();
				oForecast.ID = NewID(m_oForecastData.Forecast);
				oForecast.Legend = sUtilityRef;
				oForecast.Description = "Created from optimiser results";
				m_oForecastData.Forecast.Rows.Add(oForecast);
				m_oForecastData.Contract.AddContractRow(sUtilityRef, oForecast);
				SetOptimiserValues(oForecast, periods);
			}
			foreach (object oForecastID in m_oInterfaceDB.ForecastIDs)
			{
				ForecastData.ForecastRow oForecast = m_oForecastData.Forecast.FindByID(oForecastID.ToString());
				if (oForecast != null)
					SetOptimiserValues(oForecast, periods);
			}
			// the ticked contracts are forecasts now
			m_oInterfaceDB.ContractIDs = new ArrayList();
			m_oForecastData.AcceptChanges();
			OnMessage("Forecasts updated from the optimiser", ATCMException.ATEseverity.INFORMATION);
		}

		/// <summary>
		/// Replaces the forecast's values by the sums of its contracts' optimiser results, over a
		/// new period set made of the given optimiser periods.
		/// </summary>
		private void SetOptimiserValues(ForecastData.ForecastRow oForecast, DataRow[] optimiserPeriods)
		{
			foreach (DataRow oValue in oForecast.GetChildRows("ForecastForecastValues"))
				oValue.Delete();
			ForecastData.PeriodRow[] oPeriods = new ForecastData.PeriodRow[optimiserPeriods.Length];
			for (int i = 0; i < oPeriods.Length; i++)
			{
				oPeriods[i] = m_oForecastData.Period.NewPeriodRow();
				oPeriods[i].PeriodNumber = i + 1;
				oPeriods[i].StartTime = (DateTime)optimiserPeriods[i]["StartTime"];
				oPeriods[i].EndTime = (DateTime)optimiserPeriods[i]["EndTime"];
			}
			oForecast.PeriodSetRow = m_oForecastData.PeriodSet.FindByID(CreateNewPeriodSet(oPeriods));
			DataRow[] contracts = oForecast.GetChildRows("ForecastContract");
			for (int i = 0; i < oPeriods.Length; i++)
			{
				double dValue = 0;
				foreach (ForecastData.ContractRow oContract in contracts)
					dValue += m_oInterfaceDB.Result(oContract.UtilityRef, (int)optimiserPeriods[i]["PeriodNo"]);
				m_oForecastData.ForecastValues.AddForecastValuesRow(oForecast, oPeriods[i], dValue, i + 1);
			}
		}

		/// <summary>
		/// CalculateForecasts with the interface database named in the registry.
		/// </summary>
		public string CalculateForecasts()
		{
			return CalculateForecasts(m_sInterfaceConnection);
		}

		/// <summary>
		/// Sets each tariff contract's use to date from the interface database at the connection
		/// string, and its forecast to that plus the values of the forecast it is linked to.
		/// </summary>
		public string CalculateForecasts(string sConnectionString)
		{
			InterfaceDB oInterfaceDB = new InterfaceDB(sConnectionString);
			foreach (TariffData.tblContractsRow oContract in m_oContracts)
			{
				oContract.UsedToDate = oInterfaceDB.UsedToDate(oContract.UtilityRef);
				double dForecast = oContract.UsedToDate;
				ForecastData.ContractRow oLink = m_oForecastData.Contract.FindByUtilityRef(oContract.UtilityRef);
				if (oLink != null)
				{
					foreach (ForecastData.ForecastValuesRow oValue in m_oForecastData.ForecastValues.Select("ForecastID = '" + oLink.ForecastID.Replace("'", "''") + "'"))
						dForecast += oValue.Value;
				}
				oContract.Forecast = dForecast;
			}
			OnMessage("Forecasts calculated for " + m_oContracts.Rows.Count + " contracts", ATCMException.ATEseverity.INFORMATION);
			return "OK";
		}
	}
}
