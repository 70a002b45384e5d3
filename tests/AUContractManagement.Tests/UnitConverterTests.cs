/*
 * Checks UnitConverter through its public calls: converting within one unit type, a round trip,
 * the ordered label list for a type, and that unknown or mismatched units give an empty type, no
 * labels or an ArgumentException.
 */
using System;
using BelneLia.AUUnitConverter;
using Xunit;

namespace BelneLia.AUContractManagement.Tests
{
	public class UnitConverterTests
	{
		[Fact]
		public void ConvertsWithinATypeAndBack()
		{
			UnitConverter converter = new UnitConverter();
			Assert.Equal(1000, converter.Convert(1, "t", "kg"), 9);
			Assert.Equal(2.5, converter.Convert(converter.Convert(2.5, "MWh", "GJ"), "GJ", "MWh"), 9);
			// Equal compares in order, so the labels must come back as kg, t, g.
			Assert.Equal(new object[] { "kg", "t", "g" }, converter.GetUnitLabels(converter.GetUnitType("t")).ToArray());
		}

		[Fact]
		public void UnknownUnitHasNoTypeAndDoesNotConvert()
		{
			UnitConverter converter = new UnitConverter();
			Assert.Equal("", converter.GetUnitType("furlong"));
			Assert.Empty(converter.GetUnitLabels(""));
			Assert.Throws<ArgumentException>(() => converter.Convert(1, "furlong", "kg"));
			Assert.Throws<ArgumentException>(() => converter.Convert(1, "kg", "kWh"));
		}
	}
}
