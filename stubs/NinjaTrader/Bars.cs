// Stand-in for the host trading platform's bar series: see README.md.
using System.Collections.Generic;

namespace NinjaTrader.Data
{
	/// <summary>
	/// The close prices of a chart, oldest first.
	/// </summary>
	public class Bars
	{
		internal readonly List<double> Closes;
		internal int CurrentBar;

		public Bars( IEnumerable<double> closes )
		{
			Closes = new List<double>( closes );
			CurrentBar = Closes.Count - 1;
		}

		public double this[int barsAgo]
		{
			get { return Closes[CurrentBar - barsAgo]; }
		}
	}
}
