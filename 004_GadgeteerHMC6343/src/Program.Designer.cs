namespace GadgeteerHMC6343
{
    using Microsoft.SPOT;
    using Microsoft.SPOT.Presentation;
    using Microsoft.SPOT.Presentation.Controls;
    using Microsoft.SPOT.Presentation.Media;
    using Microsoft.SPOT.Touch;

    using Gadgeteer.Networking;
    using GT = Gadgeteer;
    using GTM = Gadgeteer.Modules;
    using Gadgeteer.Modules.GHIElectronics;
    
    public partial class Program : Gadgeteer.Program
    {
    private Gadgeteer.Interfaces.Serial S_port;


        /// <summary>The module attached to Socket 11.</summary>
        private Gadgeteer.Modules.GHIElectronics.XBee xBee;
        /// <summary>The module attached to Socket 8.</summary>
        private Gadgeteer.Modules.GHIElectronics.Button button;
        /// <summary>The module attached to Socket 10. It is used to show the state of the buttons pressed.</summary>
        private Gadgeteer.Modules.GHIElectronics.MulticolorLed led;


        private void InitializeModules()
        {
            this.button = new Gadgeteer.Modules.GHIElectronics.Button(8);
            this.led = new Gadgeteer.Modules.GHIElectronics.MulticolorLed(10);
            this.xBee = new Gadgeteer.Modules.GHIElectronics.XBee(11);
        }
    }
}
