// Stand-in for the host trading platform's core and instrument classes: see README.md.
using System;

namespace NinjaTrader.Cbi
{
	public static class Core
	{
		/// <summary>
		/// The running program's folder, ending in a separator.
		/// </summary>
		public static string InstallDir
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}
	}

	public class Instrument
	{
		public MasterInstrument MasterInstrument { get; private set; }

		public Instrument( double tickSize )
		{
			MasterInstrument = new MasterInstrument( tickSize );
		}
	}

	public class MasterInstrument
	{
		public double TickSize { get; private set; }

		public MasterInstrument( double tickSize )
		{
			TickSize = tickSize;
		}

		/// <summary>
		/// The nearest multiple of TickSize, counted in decimal so that it equals the same price
		/// typed as text.
		/// </summary>
		public double Round2TickSize( double price )
		{
			return (double)( (decimal)Math.Round( price / TickSize ) * (decimal)TickSize );
		}
	}
}
