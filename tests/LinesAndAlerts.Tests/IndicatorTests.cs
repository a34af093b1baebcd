/*
 * Drives the indicator on a Chart the way the platform and a user would: clicks and moves on the
 * chart panel or on a line's tag, the tag's menu, live prices fed to AddPrice, and a save and
 * restore through the two serialized properties. Coordinates follow the Chart helper's mapping of
 * 20 px per price point, so one 0.25 tick is 5 px. The tests that change the shared LicenseChecker
 * or Console.Out put them back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Indicator;
using telveLin;
using Xunit;

namespace LinesAndAlerts.Tests
{
	public class IndicatorTests
	{
		const MouseButtons Left = MouseButtons.Left, Right = MouseButtons.Right;

		[Fact]
		public void HardwareKeyIsTheLicenceCheckersAndItsMd5()
		{
			using (Chart chart = new Chart())
			{
				// The key must not be empty, the indicator must show the same key as HWKey, and
				// MD5hwid, which AskLicenseServer sends as hwid, must be the lowercase hex MD5 of
				// the key's ASCII bytes.
				string key = LicenseChecker.Instance.HWID;
				Assert.False(string.IsNullOrEmpty(key));
				Assert.Equal(key, chart.Indicator.HWKey);
				string md5 = string.Concat(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(key)).Select(b => b.ToString("x2")));
				Assert.Equal(md5, LicenseChecker.Instance.MD5hwid);
				Assert.Matches("^[0-9a-f]{32}$", LicenseChecker.Instance.MD5hwid);
			}
		}

		[Fact]
		public void ScaleClickPlacesALineThatFollowsTheMouseUntilDropped()
		{
			using (Chart chart = new Chart())
			{
				chart.Click(Left, 360, 63);	// 107.35, rounded to the tick
				AlertLine line = chart.Lines.Single();
				Assert.Equal(107.25, line.Level);
				Assert.Equal(chart.Indicator.DefaultLineColor, line.Color1);
				Assert.True(line.InEditMode);
				// While the new line follows the mouse, a plain move sets its level to the price
				// under the pointer: Y(105) is 110, so the level becomes 105.
				chart.Move(MouseButtons.None, 100, Chart.Y(105));
				Assert.Equal(105, line.Level);
				chart.Click(Left, 100, Chart.Y(105));
				Assert.False(line.InEditMode);
				// Once the click has dropped the line, moving the mouse no longer changes its
				// level.
				chart.Move(MouseButtons.None, 100, Chart.Y(102));
				Assert.Equal(105, line.Level);
			}
		}

		[Fact]
		public void RightClickWhileMovingRemovesAndADragPlacesOrRemovesNothing()
		{
			using (Chart chart = new Chart())
			{
				// A scale click creates a line in edit mode, and a right click on the panel while
				// it moves deletes it and empties the saved list.
				chart.Click(Left, 360, Chart.Y(107));
				chart.Click(Right, 100, 100);
				Assert.Empty(chart.Lines);
				Assert.Equal("", chart.Indicator.LinesSerialize);
				// A move with the left button held makes the next click the end of a drag, so that
				// scale click places nothing; the following plain click does.
				chart.Move(Left, 360, 80);
				chart.Click(Left, 360, 80);
				Assert.Empty(chart.Lines);
				chart.Click(Left, 360, 80);
				Assert.Single(chart.Lines);
				// A drag while the new line moves keeps it.
				chart.Move(Left, 100, 100);
				chart.Click(Left, 100, 100);
				Assert.Single(chart.Lines);
			}
		}

		[Fact]
		public void TagClickPicksALineUpAndRightClickDeletesIt()
		{
			using (Chart chart = new Chart())
			{
				// Place clicks the scale twice, once to create the line and once to drop it, so
				// the line starts out of edit mode and only the tag click picks it up.
				AlertLine line = chart.Place(107);
				Chart.Mouse(line, "OnMouseClick", Left, 5, 5);
				Assert.True(line.InEditMode);
				// Moving over the tag moves the line too: 60 px below the tag's middle is 3 lower.
				chart.Panel.Refresh();
				Chart.Mouse(line, "OnMouseMove", MouseButtons.None, 5, line.Height / 2 + 60);
				Chart.Mouse(line, "OnMouseClick", Left, 5, 5);
				Assert.False(line.InEditMode);
				Assert.Equal(104, line.Level);

				// Once the line is picked up again, a right click on its tag removes it from the
				// panel.
				Chart.Mouse(line, "OnMouseClick", Left, 5, 5);
				Chart.Mouse(line, "OnMouseClick", Right, 5, 5);
				Assert.Empty(chart.Lines);
				// The next scale click places a new line.
				chart.Click(Left, 360, Chart.Y(106));
				Assert.Equal(106, chart.Lines.Single().Level);
			}
		}

		[Fact]
		public void PlotDrawsEachLineAsABandAndPaintPutsItsTagAtTheScale()
		{
			using (Chart chart = new Chart())
			{
				AlertLine plain = chart.Place(107);
				AlertLine faded = chart.Place(103);
				faded.Color2 = Color.Red;
				faded.Transperacy = 128;
				faded.Thickness = 3;
				using (Bitmap bitmap = chart.Plot())
				{
					// From the chart's white background to Lime.
					Assert.Equal(Color.FromArgb(255, 255, 255, 255), bitmap.GetPixel(0, Chart.Y(107)));
					Assert.True(bitmap.GetPixel(339, Chart.Y(107)).G == 255 && bitmap.GetPixel(339, Chart.Y(107)).R < 5);
					// Y(107) - 5 is one tick above the level and stays empty, so the band runs
					// from the level downwards.
					Assert.Equal(0, bitmap.GetPixel(100, Chart.Y(107) - 5).A);
					// From Red to Lime, half see-through, three ticks down from the level.
					Color left = bitmap.GetPixel(0, Chart.Y(103));
					Assert.Equal(128, left.A);
					Assert.True(left.R > 250 && left.G < 5);
					// Y(102.5) is 10 px below the level and inside the three-tick band of 15 px;
					// Y(102.25), at 15 px, is the first row outside it.
					Assert.Equal(128, bitmap.GetPixel(0, Chart.Y(102.5)).A);
					Assert.Equal(0, bitmap.GetPixel(0, Chart.Y(102.25)).A);
				}
				// The panel's paint positions the tags, so Refresh comes first; each tag then sits
				// at x 342, where the scale starts, centred within a pixel of its level's y.
				chart.Panel.Refresh();
				foreach (AlertLine line in new[] { plain, faded })
				{
					Assert.Equal(Chart.Bounds.Width + 2, line.Left);
					Assert.InRange(Chart.Y(line.Level) - (line.Top + line.Height / 2), -1, 1);
				}
			}
		}

		[Fact]
		public void LineMenuPicksAColourAndAppliesOkButNotCancel()
		{
			using (Chart chart = new Chart())
			{
				AlertLine line = chart.Place(107);
				// The first item of the tag's menu hosts the LineSettings panel, whose buttons,
				// check box and combo box are found by text or type.
				ContextMenuStrip menu = line.ContextMenuStrip;
				LineSettings settings = ((ToolStripLineSettings)menu.Items[0]).LineSettingsControl;
				Func<string, Button> button = text => settings.Controls.OfType<Button>().First(b => b.Text == text);
				CheckBox alert = settings.Controls.OfType<CheckBox>().Single(c => c.Text == "Alert");

				// The menu is shown before each choice so that the test can check it closes on OK,
				// on Cancel and on a swatch.
				menu.Show(line, Point.Empty);
				alert.Checked = true;
				settings.Controls.OfType<ComboBox>().Single().Text = "ding.wav";
				button("OK").PerformClick();
				Assert.True(line.IsAlert);
				Assert.Equal("ding.wav", line.AlertSound);
				Assert.False(menu.Visible);

				menu.Show(line, Point.Empty);
				alert.Checked = false;
				// Cancel leaves the line as the OK above set it, even though the box is now
				// cleared.
				button("Cancel").PerformClick();
				Assert.True(line.IsAlert);
				Assert.False(menu.Visible);

				menu.Show(line, Point.Empty);
				settings.Controls.OfType<Button>().First(b => b.BackColor == Color.Red).PerformClick();
				Assert.Equal(Color.Red, line.Color1);
				Assert.False(menu.Visible);
			}
		}

		[Fact]
		public void LivePriceAtAnAlertLinePlaysItsSound()
		{
			// PlaySound writes to standard output, so Console.Out is captured here and put back in
			// the finally block.
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				// A restored alert line at a historical close plays nothing.
				sbLinesAndAlerts indicator = new sbLinesAndAlerts();
				indicator.LinesSerialize = "a1b2c3d4e5@105#Lime#Transparent#1#255#False#True;";
				using (Chart chart = new Chart(indicator))
				{
					// Adding the indicator runs every bar as history, including the close 105 at
					// the restored line, and nothing is written.
					Assert.Equal("", output.ToString());
					AlertLine line = chart.Place(107);
					line.IsAlert = true;
					line.AlertSound = "ding.wav";
					// 107.25 is one tick off the line, so no sound plays; the exact price 107
					// plays the line's sound from the sounds folder under InstallDir.
					chart.Control.AddPrice(107.25);
					Assert.Equal("", output.ToString());
					chart.Control.AddPrice(107);
					Assert.Equal("PlaySound: " + Core.InstallDir + @"sounds\ding.wav" + Environment.NewLine, output.ToString());
				}
			}
			finally
			{
				Console.SetOut(console);
			}
		}

		[Fact]
		public void SavedLinesAndColourComeBackWorking()
		{
			// The first chart is disposed before the restore, so only the two saved strings carry
			// the state across.
			string colour, lines;
			using (Chart chart = new Chart())
			{
				chart.Indicator.DefaultLineColor = Color.Blue;
				chart.Place(107).Thickness = 2;
				colour = chart.Indicator.DefaultLineColorSerialize;
				lines = chart.Indicator.LinesSerialize;
			}
			sbLinesAndAlerts restored = new sbLinesAndAlerts();
			restored.DefaultLineColorSerialize = colour;
			restored.LinesSerialize = lines;
			using (Chart chart = new Chart(restored))
			{
				Assert.Equal(Color.Blue, restored.DefaultLineColor);
				AlertLine line = chart.Lines.Single();
				Assert.Equal(107, line.Level);
				Assert.Equal(Color.Blue, line.Color1);
				Assert.Equal(2, line.Thickness);
				// Serializing the restored lines gives back the same string, and the restored tag
				// still picks up on a click.
				Assert.Equal(lines, restored.LinesSerialize);
				Chart.Mouse(line, "OnMouseClick", Left, 5, 5);
				Assert.True(line.InEditMode);
			}
		}

		[Fact]
		public void NewLinesTakeTheDefaultColour()
		{
			using (Chart chart = new Chart())
			{
				// A DefaultLineColor set after the indicator is already on the chart still reaches
				// the next line placed.
				chart.Indicator.DefaultLineColor = Color.Orange;
				Assert.Equal(Color.Orange, chart.Place(107).Color1);
			}
		}

		[Fact]
		public void InvalidLicenceDrawsNothingAndHidesTags()
		{
			const int productId = 2004287490;
			LicenseChecker checker = LicenseChecker.Instance;
			// The singleton's product table is swapped for an empty one, so this product starts
			// with no answer; the finally block puts the original back for the tests that follow.
			FieldInfo products = typeof(LicenseChecker).GetField("fProducts", BindingFlags.NonPublic | BindingFlags.Instance);
			Dictionary<int, LicenseStatus> found = (Dictionary<int, LicenseStatus>)products.GetValue(checker);
			products.SetValue(checker, new Dictionary<int, LicenseStatus>());
			try
			{
				using (Chart chart = new Chart())
				{
					AlertLine line = chart.Place(107);
					// With no answer yet the status is Pending, and the line is still drawn.
					Assert.Equal(LicenseStatus.Pending, checker.CheckLicense(productId));
					using (Bitmap bitmap = chart.Plot())
						Assert.NotEqual(0, bitmap.GetPixel(339, Chart.Y(107)).A);

					// With no LicenseServer setting the check fails.
					typeof(LicenseChecker).GetMethod("CheckWebLicense", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(checker, new object[] { null });
					// Once the status is Invalid, Plot leaves the band's pixels empty and a
					// repaint hides the tag.
					Assert.Equal(LicenseStatus.Invalid, checker.CheckLicense(productId));
					using (Bitmap bitmap = chart.Plot())
						Assert.Equal(0, bitmap.GetPixel(339, Chart.Y(107)).A);
					chart.Panel.Refresh();
					Assert.False(line.Visible);
				}
			}
			finally
			{
				products.SetValue(checker, found);
			}
		}

		[Fact]
		public void RemovedIndicatorLeavesTheChartButKeepsItsLines()
		{
			using (Chart chart = new Chart())
			{
				AlertLine line = chart.Place(107);
				// Removing the indicator takes its tags off the panel and stops scale clicks from
				// placing lines, but its saved list still holds the line as its ID, then @107#.
				chart.Control.RemoveIndicator(chart.Indicator);
				Assert.Empty(chart.Lines);
				chart.Click(Left, 360, Chart.Y(105));
				Assert.Empty(chart.Lines);
				Assert.StartsWith(line.ID + "@107#", chart.Indicator.LinesSerialize);
			}
		}
	}
}
