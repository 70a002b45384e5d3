/*
 * Event-argument classes that carry forecast, contract and tier identifiers plus flags from the
 * forecast view to event subscribers. Each class stores its constructor arguments in protected
 * fields and exposes them only through get-only properties. In the shown code the constructors are
 * the only place these fields are assigned.
 */
using System;

namespace BelneLia.ucForecastView
{
	public class ForecastSelectedForUpdateEventArgs: EventArgs
	{
		/// <summary>
		/// Protected fields let derived classes such as the contract-association args read these
		/// values directly.
		/// </summary>
		protected string sForecastID;
		protected bool bSelected;

		public ForecastSelectedForUpdateEventArgs(string ForecastID,bool Selected)
		{
			sForecastID = ForecastID;
			bSelected = Selected;
		}

		public string ForecastID
		{
			get {return sForecastID;}
		}

		public bool Selected
		{
			get {return bSelected;}
		}
	}

	public class ForecastAssociatedWithContractEventArgs : ForecastSelectedForUpdateEventArgs
	{
		private string sContractID;
		/// <summary>
		/// The forecast ID and the selection flag go to the base constructor, which runs first.
		/// Only the contract ID is stored here.
		/// </summary>
		public ForecastAssociatedWithContractEventArgs(string ForecastID, string ContractID, bool Selected) : base (ForecastID, Selected)
		{
			sContractID=ContractID;
		}

		public string ContractID
		{
			get {return sContractID;}
		}
	}

	public class TierSelectedForLimitEventArgs : EventArgs
	{
		protected string sTierID;
		protected string sContractID;
		protected string sForecastID;
		protected bool bTakePay;
		protected bool bSum;

		/// <summary>
		/// No argument is checked, so null or empty IDs pass straight through to subscribers.
		/// </summary>
		public TierSelectedForLimitEventArgs(string TierID, string ContractID, string ForecastID, bool TakePay, bool Sum)
		{
			sTierID = TierID;
			sContractID = ContractID;
			sForecastID = ForecastID;
			bTakePay = TakePay;
			bSum=Sum;
		}

		public string TierID
		{
			get {return sTierID;}
		}

		public string ContractID
		{
			get {return sContractID;}
		}

		public string ForecastID
		{
			get {return sForecastID;}
		}

		public bool TakePay
		{
			get {return bTakePay;}
		}

		public bool Sum
		{
			get {return bSum;}
		}

	}

	/// <summary>
	/// Args for the Validate User Control Event
	/// </summary>
	public class ForecastValidateEventArgs : EventArgs
	{
		protected string sForecastID;
		protected bool bValid;
		protected bool bUpdateFromAU;

		/// <summary>
		/// UpdateFromAU is stored next to the validity result, unchanged.
		/// </summary>
		public ForecastValidateEventArgs(string ForecastID, bool Valid,bool UpdateFromAU)
		{
			sForecastID = ForecastID;
			bValid = Valid;
			bUpdateFromAU=UpdateFromAU;
		}

		public string ForecastID
		{
			get {return sForecastID;}
		}

		public bool Valid
		{
			get {return bValid;}
		}

		public bool UpdateFromAU
		{
			get {return bUpdateFromAU;}
		}
	}

	public class UnitChangedEventArgs : EventArgs
	{
		protected string sContractID;
		protected string sNewUnit;

		/// <summary>
		/// The new unit string is tied to the contract whose unit changed.
		/// </summary>
		public UnitChangedEventArgs(string ContractID, string newUnit)
		{
			sContractID = ContractID;
			sNewUnit = newUnit;
		}

		public string ContractID
		{
			get {return sContractID;}
		}

		public string newUnit
		{
			get {return sNewUnit;}
		}
	}
}
