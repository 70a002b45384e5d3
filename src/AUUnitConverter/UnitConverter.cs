using System;
using System.Collections;

namespace BelneLia.AUUnitConverter
{
	/// <summary>
	/// Units grouped by type. Each unit has the factor that takes a value in it to the base unit
	/// of its type, the unit whose factor is 1: 1 t is 1000 kg.
	/// </summary>
	public class UnitConverter
	{
		private static readonly string[] s_Labels = { "kg", "t", "g", "kWh", "MWh", "GJ", "m3", "l" };
		private static readonly string[] s_Types = { "Mass", "Mass", "Mass", "Energy", "Energy", "Energy", "Volume", "Volume" };
		private static readonly double[] s_Factors = { 1, 1000, 0.001, 1, 1000, 1000 / 3.6, 1, 0.001 };

		/// <summary>
		/// The type of the unit, or "" for a unit that is not known.
		/// </summary>
		public string GetUnitType(string sLabel)
		{
			int i = Array.IndexOf(s_Labels, sLabel);
			return i < 0 ? "" : s_Types[i];
		}

		/// <summary>
		/// The labels of every unit of the type, the base unit first.
		/// </summary>
		public ArrayList GetUnitLabels(string sType)
		{
			ArrayList labels = new ArrayList();
			for (int i = 0; i < s_Labels.Length; i++)
			{
				if (s_Types[i] == sType)
					labels.Add(s_Labels[i]);
			}
			return labels;
		}

		/// <summary>
		/// The base unit of the unit's type: "kg" for "t".
		/// </summary>
		public string GetBaseUnit(string sLabel)
		{
			return (string)GetUnitLabels(GetUnitType(sLabel))[0];
		}

		/// <summary>
		/// Re-expresses a value given in one unit in another unit of the same type.
		/// </summary>
		public double Convert(double dValue, string sFromUnit, string sToUnit)
		{
			int from = Array.IndexOf(s_Labels, sFromUnit);
			int to = Array.IndexOf(s_Labels, sToUnit);
			if (from < 0 || to < 0 || s_Types[from] != s_Types[to])
				throw new ArgumentException("Cannot convert from '" + sFromUnit + "' to '" + sToUnit + "'");
			return dValue * s_Factors[from] / s_Factors[to];
		}
	}
}
