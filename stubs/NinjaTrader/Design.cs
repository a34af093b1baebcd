// Stand-in for the host trading platform's property grid helpers: see README.md.
using System.ComponentModel;
using System.Drawing;

namespace NinjaTrader.Gui.Design
{
	public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		public DisplayNameAttribute( string displayName ) : base( displayName )
		{
		}
	}

	/// <summary>
	/// Turns a colour into a string that a workspace keeps, and back.
	/// </summary>
	public static class SerializableColor
	{
		public static string ToString( Color color )
		{
			return new ColorConverter().ConvertToInvariantString( color );
		}

		public static Color FromString( string value )
		{
			return (Color)new ColorConverter().ConvertFromInvariantString( value );
		}
	}
}
