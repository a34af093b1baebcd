/*
 * Carries one colour from a colour pick to the handlers of ColorSelected. The colour is fixed at
 * construction and read through SelectedColor.
 */
using System;
using System.Drawing;

namespace LinesAndAlerts
{
	public delegate void ColorSelectedEventHandler(object sender, ColorSelectedEventArgs e);
	
	public class ColorSelectedEventArgs : EventArgs
    {
        //Data Elements
        //
        private Color fColor;

        //Accessor Methods
        //
        public Color SelectedColor
        {
            get { return fColor; }
        }

        public ColorSelectedEventArgs(Color NewColor)
        {
            fColor = NewColor;
        }

    }
}
