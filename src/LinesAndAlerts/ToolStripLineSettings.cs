/*
 * Hosts a LineSettings control inside a tool strip and re-raises its ColorSelected and
 * SettingsChanged events with this host as the sender. ToolStripControlHost calls the subscribe
 * and unsubscribe overrides as the hosted control is attached and released. Each relayed event
 * then hides the parent strip.
 */
using System.Windows.Forms;

namespace LinesAndAlerts
{
	public class ToolStripLineSettings : ToolStripControlHost
    {
        //Public Properties
        //
        public LineSettings LineSettingsControl
        {
            get { return Control as LineSettings; }
        }

        //Events
        //
        public event ColorSelectedEventHandler ColorSelected;
        public event SettingsChangedEventHandler SettingsChanged;

        //Construction
        //
        public ToolStripLineSettings() : base(new LineSettings())
        {
            AutoSize = false;
        }

        //Overrides
        //

        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            LineSettings settings = (LineSettings)control;
            settings.SettingsChanged += new SettingsChangedEventHandler(settings_SettingsChanged);
            settings.ColorSelected += new ColorSelectedEventHandler(settings_ColorSelected);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
            LineSettings settings = (LineSettings)control;
            // Removing a newly created delegate to the same method detaches the one added in
            // OnSubscribeControlEvents, because delegates compare equal by target and method.
            settings.SettingsChanged -= new SettingsChangedEventHandler(settings_SettingsChanged);
            settings.ColorSelected -= new ColorSelectedEventHandler(settings_ColorSelected);
        }
        
        private void settings_ColorSelected(object sender, ColorSelectedEventArgs e)
        {
            if (ColorSelected != null)
                ColorSelected(this, e);
            // Handlers run before the parent is hidden, so a colour pick is reported and then
            // closes the strip. The item must already have a Parent at this point.
            Parent.Hide();
        }

        private void settings_SettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            if (SettingsChanged != null)
                SettingsChanged(this, e);
            Parent.Hide();
        }
    }
}
