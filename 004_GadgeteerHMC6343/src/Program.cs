namespace GadgeteerHMC6343
{
    using System;
    using System.Threading;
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
        /*  This program uses the very basic functions of the .Net Micro Framework        
         */
        static bool useDebug = true;

        /// <summary>
        /// Kept in a field so the timer stays referenced; a Timer with no live reference can be
        /// garbage collected and stop firing.
        /// </summary>
        Timer timer;
        
        void ProgramStarted()
        {
            /*                                   Creating a Timer
             * The Timer will be created with 
             * TimerCallback - the function tha it will calll
             * ,  null  Object that holds the user defined information obj
             *  5000  Hold the interval to fire the first time
             *  1000 holds the recurring interval
             */

            // call TimerTick with no argument 5 seconds in and repeat it every one second

            timer = new Timer(new TimerCallback(TimerTick), null, 5000, 1000);
            if (useDebug)
            Debug.Print("ProgStarted. The timer will fire in 5 seconds and then fire priodically every 1 second");

           // button releases       
            button.ButtonPressed += new Button.ButtonEventHandler(button_ButtonPressed);
            button.ButtonReleased += new Button.ButtonEventHandler(button_ButtonReleased);

            //create an instance  of the serial object s
            S_port = new Gadgeteer.Interfaces.Serial(Gadgeteer.Socket.GetSocket(11, false,null,null),9600);
            // Reads give up after 50 ms instead of blocking.
            S_port.ReadTimeout = 50; // timeout set to 0.05 seconds
            // Opening here only matters before the first press, since the handlers write to this
            // port.
            S_port.Open();
        }
        private static void TimerTick(object o)
        {
            if (useDebug)
            {
                Debug.Print("Timer Tick");
            }
        }

        /// <summary>
        /// Only the red channel is cleared on release; the button's own light keeps whatever state
        /// the last press toggled it to.
        /// </summary>
        void button_ButtonReleased(Button sender, Button.ButtonState state)
        {
            led.RemoveRed();
            if (useDebug)
                Debug.Print("button released");

            // The leading CR LF starts each report on a fresh line on the receiving terminal.
            S_port.WriteLine("\r\nbutton released");
        }

        void button_ButtonPressed(Button sender, Button.ButtonState state)
        {
            led.AddRed();
            // Toggles rather than sets, so the button light alternates on every other press.
            button.ToggleLED();
            if (useDebug)
            Debug.Print("button pressed");

            S_port.WriteLine("\r\nbutton pressed");
        }
    }
}
