/*
 * Checks AlertLine's value ranges and what comes back from saved text that is short or does not
 * parse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace LinesAndAlerts.Tests
{
	public class LineRulesTests
	{
		[Fact]
		public void ThicknessIsAtLeastOneTickAndTransperacyAnAlpha()
		{
			AlertLine line = new AlertLine(100, Color.Lime);
			// Thickness must be at least 1 and Transperacy must lie between 0 and 255; both ends
			// of that range are accepted.
			Assert.Throws<ArgumentOutOfRangeException>(() => line.Thickness = 0);
			Assert.Throws<ArgumentOutOfRangeException>(() => line.Transperacy = -1);
			Assert.Throws<ArgumentOutOfRangeException>(() => line.Transperacy = 256);
			line.Thickness = 1;
			line.Transperacy = 0;
			line.Transperacy = 255;
			Assert.Equal(1, line.Thickness);
			Assert.Equal(255, line.Transperacy);
		}

		[Fact]
		public void ShortOrUnparsableSavedLinesGiveNull()
		{
			Assert.Null(AlertLine.FromString("id", "100#Lime#Transparent"));
			Assert.Null(AlertLine.FromString("id", "x#Lime#Transparent#1#255#False#True"));
			// An entry that fails to parse leaves no key at all, while a well-formed id with an
			// unparsable level keeps its key, mapped to null.
			Assert.Empty(SerializebleDictionary.FromString("short@1#2;"));
			Dictionary<string, AlertLine> lines = SerializebleDictionary.FromString("a1b2c3d4e5@x#Lime#Transparent#1#255#False#True;");
			Assert.Null(lines["a1b2c3d4e5"]);
		}
	}
}
