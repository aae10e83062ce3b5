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

    public partial class Program
    {
        public static void Main()
        {
            // Main thread is the initialization thread for Gadgeteer modules and devices.
            // It first calls ProgramStarted to start the program.
           
            Mainboard = new GHIElectronics.Gadgeteer.FEZSpider();
            // Modules must be created before ProgramStarted, which subscribes to button events and
            // uses the LED.
            Program program = new Program();
            program.InitializeModules();
            program.ProgramStarted();

            //Run is the main thread that does a lot of work.
            // Run starts the dispatcher that delivers button and timer events; it does not return,
            // so nothing placed after it runs.
            program.Run();     
        }
    }
}
