/*
 * Runs two board programs from their Main through ProgramSession and checks what they print: LED
 * changes and debug lines on standard error, and serial writes on standard output.
 */
namespace Tests
{
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using Xunit;

    public class GadgeteerProgramTests
    {
        [Fact]
        public void GadgeteerApp1BlinksRedThreeHundredMillisecondsOnAndOff()
        {
            Stopwatch clock = Stopwatch.StartNew();
            using (ProgramSession session = new ProgramSession(GadgeteerApp1.Program.Main))
            {
                // Polls every 20 ms until the third red-on line appears or ten seconds pass, so a
                // stalled blink fails the assertions below instead of hanging the test.
                while (session.Errors("MulticolorLed red on").Length < 3 && clock.ElapsedMilliseconds < 10000)
                {
                    Thread.Sleep(20);
                }
                // At 300 ms per state, on, off, on and off take 4 × 300 = 1200 ms before the third
                // on can appear.
                Assert.True(clock.ElapsedMilliseconds >= 1200, "two whole blinks take 1.2 s");
                string[] lines = session.Errors("Program Started", "MulticolorLed");
                Assert.Equal(new[] { "Program Started", "MulticolorLed red on", "MulticolorLed red off", "MulticolorLed red on", "MulticolorLed red off", "MulticolorLed red on" }, lines.Take(6));
            }
        }

        [Fact]
        public void GadgeteerHMC6343ButtonDrivesTheLedsAndReportsOverSerial()
        {
            using (ProgramSession session = new ProgramSession(GadgeteerHMC6343.Program.Main))
            {
                session.Send("press", "release", "press");
                session.Finish();
                // Each press turns red on and toggles the button LED, and the release turns red
                // off while leaving the button LED as it was, so the second press turns that LED
                // off.
                Assert.Equal(new[] { "MulticolorLed red on", "Button LED on", "MulticolorLed red off", "MulticolorLed red on", "Button LED off" }, session.Errors("MulticolorLed", "Button LED"));
                Assert.Equal("\r\nbutton pressed\r\n\r\nbutton released\r\n\r\nbutton pressed\r\n", session.Output);
            }
        }

        [Fact]
        public void GadgeteerHMC6343TimerTicksFromFiveSecondsOn()
        {
            using (ProgramSession session = new ProgramSession(GadgeteerHMC6343.Program.Main))
            {
                Thread.Sleep(6500);
                Assert.Contains("Timer Tick", session.Errors("Timer Tick"));
                // Finish ends standard input so that Main returns while the session is still open.
                session.Finish();
            }
        }
    }
}
