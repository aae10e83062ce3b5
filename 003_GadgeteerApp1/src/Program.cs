/*
 * Sets up a FEZ Spider mainboard, creates a multicolor LED module and then blinks the LED's red
 * channel on and off endlessly.
 */
using System.Threading;
using Microsoft.SPOT;
using Microsoft.SPOT.Presentation;
using Microsoft.SPOT.Presentation.Controls;
using Microsoft.SPOT.Presentation.Media;
using Microsoft.SPOT.Touch;

using Gadgeteer.Networking;
using GTM = Gadgeteer.Modules;
using GHIElectronics.Gadgeteer;
using Gadgeteer.Modules.GHIElectronics;

namespace GadgeteerApp1
{
    public class Program : Gadgeteer.Program
    {
        private MulticolorLed led;

        // This method is run when the mainboard is powered up or reset.   
        void ProgramStarted()
        {
            Debug.Print("Program Started");
            // Each pass keeps red on for 300 ms and off for 300 ms, a 600 ms blink cycle, and the
            // loop has no exit.
            while (true)
            {
                led.AddRed();
                Thread.Sleep(300);
                led.RemoveRed();
                Thread.Sleep(300);
            }

        }

        public static void Main()
        {
            // The mainboard is assigned before any module is built, and InitializeModules must run
            // before ProgramStarted, which uses led.
            Gadgeteer.Program.Mainboard = new FEZSpider();
            Program program = new Program();
            program.InitializeModules();
            program.ProgramStarted();
            program.Run();
        }

        private void InitializeModules()
        {
            led = new MulticolorLed(4);
        }
    }
}
