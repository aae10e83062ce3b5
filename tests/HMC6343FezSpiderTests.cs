/*
 * Drives the HMC6343FezSpider program through ProgramSession. Lines starting with "i2c" preset
 * what the compass answers after a given write. Bell-framed commands choose readings, formats,
 * modes and settings. The tests check the serial text and the bytes written to I2C address 0x19,
 * which are logged on standard error.
 */
namespace Tests
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// HMC6343FezSpider from its Main, with commands typed as the PC sends them over the XBee
    /// link. Its static state outlives a run: each test ends with reading stopped, echo off and
    /// the period at 400 ms.
    /// </summary>
    public class HMC6343FezSpiderTests
    {
        /// <summary>
        /// Sets the answer to a write of 0x50: 0E10, FF9C and 0064 are 3600, -100 and 100, which
        /// the expected output shows as heading 360, pitch -10 and roll 10.
        /// </summary>
        const string Heading = "i2c 50 0E10FF9C0064";
        /// <summary>
        /// Rounded output of that answer: each value follows a bell and has three decimals, and a
        /// tilde closes the reading.
        /// </summary>
        const string Rounded = "\a360.000\a-10.000\a10.000~";

        /// <summary>
        /// Sends every line, then ends input and waits for Main, so all the output is in place
        /// before any assertion.
        /// </summary>
        static ProgramSession Run(params string[] lines)
        {
            ProgramSession session = new ProgramSession(HMC6343FezSpider.Program.Main);
            session.Send(lines);
            session.Finish();
            return session;
        }

        static string[] Writes(ProgramSession session)
        {
            // Keeps only the bytes of each write to 0x19 as space-separated hex; the prefix is 16
            // characters long.
            return session.Errors("I2C write 0x19: ").Select(line => line.Substring(16)).ToArray();
        }

        [Theory]
        [InlineData(new[] { "1" }, "\r\nDisplay Raw \a360\a-10\a10~")]
        [InlineData(new[] { "2", "9" }, "\r\nDisplay Rounded " + Rounded)]
        [InlineData(new[] { "3" }, "\r\nDisplay Binary \a0110,1000\a1111,0110\a0000,1010~")]
        public void HeadingPitchRollAreSignedTenthsInTheChosenFormat(string[] formats, string expected)
        {
            // Sends the heading answer, one c14 frame per format choice, then c12 to read. The
            // frame with 9 adds no text and leaves Rounded chosen. In Binary, 360 is 0x168, so its
            // low byte shows as 0110,1000.
            using (ProgramSession session = Run(new[] { Heading }.Concat(formats.Select(f => "\ac14\a" + f + "\a")).Concat(new[] { "\ac12!\a" }).ToArray()))
            {
                Assert.Equal(expected, session.Output);
                Assert.Equal(new[] { "50" }, Writes(session));
            }
        }

        [Fact]
        public void HeadingWithDebugOnSendsTheBytesAndThePcTime()
        {
            using (ProgramSession session = Run(Heading, "\ac28\atrue\a", "\ac29\a10:11:12\a", "\ac14\a2\a", "\ac12!\a"))
            {
                // With debug on (c28) and the PC time sent by c29, the reading is preceded by both
                // times and by each value's MSB and LSB in decimal; 14 × 256 + 16 = 3600.
                Assert.Matches("^\r\nDisplay Rounded \a@\\*\\* PC Time: 10:11:12Machine Time: \\d+:\\d+:\\d+~\a@Heading MSB 14 LSB 16  360~\a@X-Pitch MSB 255 LSB 156  -10~\a@Y-Roll MSB 0 LSB 100  10~" + Rounded + "$", session.Output);
            }
        }

        [Fact]
        public void AccelerometerMagnetometerAndTiltReadTheirOwnRegisters()
        {
            using (ProgramSession session = Run("i2c 40 000A0014FFE2", "i2c 45 00010002FFFF", "i2c 55 0064FF380113", "\ac14\a1\a", "\ac13!\a", "\ac15!\a", "\ac16!\a"))
            {
                // Each block reads its own register. The accelerometer's 000A is 10, shown as 1.
                // The magnetometer's 0001 is shown as 0.1. The tilt's 0113 is 275, shown as
                // temperature 27.5.
                Assert.Equal("\r\nDisplay Raw \aAccel: X 1\aY 2\aZ -3~\aMag: X 0.1\aY 0.2\aZ -0.1~\aPitch 10\aRoll -20\aTemp 27.5~", session.Output);
                Assert.Equal(new[] { "40", "45", "55" }, Writes(session));
            }
        }

        [Fact]
        public void ButtonAndC11C10StartAndStopTimedReadingsOfTheLastChoice()
        {
            using (ProgramSession session = new ProgramSession(HMC6343FezSpider.Program.Main))
            {
                // c12 reads once in Rounded format, and the press then starts timed readings at
                // the 400 ms period.
                session.Send(Heading, "\ac14\a2\a", "\ac12!\a", "press");
                Thread.Sleep(1000);
                session.Send("press", "\ac11!\a");
                Thread.Sleep(1000);
                session.Send("\ac10!\a", "\ac10!\a");
                session.Finish();
                string reading = Regex.Escape(Rounded);
                // One second of readings gives at least two. The pattern allows at most one
                // reading after each BOFF, and the second c10 adds no text.
                Assert.Matches("^\r\nDisplay Rounded " + reading + "(\aBON~(" + reading + "){2,}\aBOFF~(" + reading + ")?){2}$", session.Output);
                Assert.Equal(new[] { "Button LED on", "Button LED off", "Button LED on", "Button LED off" }, session.Errors("Button LED"));
                string stopped = session.Output;
                // Output that is unchanged 600 ms later, longer than one period, shows that the
                // readings have stopped.
                Thread.Sleep(600);
                Assert.Equal(stopped, session.Output);
            }
        }

        [Fact]
        public void C02SetsTheReadingPeriodAndC03ReportsIt()
        {
            // Putting the period back at 400 and stopping with c10 leave the state the next test
            // starts from.
            using (ProgramSession session = Run("\ac02\a500\a", "\ac03!\a", "\ac02\a400\a", "\ac11!\a", "\ac10!\a"))
            {
                Assert.StartsWith("\r\nUpdated Timer Interval to: 500\r\nCurrent Timer Interval is: 500\r\nUpdated Timer Interval to: 400\aBON~\aBOFF~", session.Output);
            }
        }

        [Fact]
        public void EchoRepeatsEachCommandUntilTurnedOff()
        {
            using (ProgramSession session = Run("\ac00!\a", "\ac03!\a", "\ac01!\a", "\ac03!\a"))
            {
                // c00 echoes itself, c03 prints its reply before its echo, and c01 turns echo off
                // without echoing itself.
                Assert.Equal(" Command received: c00  \r\nCurrent Timer Interval is: 400 Command received: c03  \r\nCurrent Timer Interval is: 400", session.Output);
            }
        }

        [Fact]
        public void FramesWithoutBellAndUnknownCommandsDoNothing()
        {
            // A frame must begin with a bell, and c99 is ignored with or without an argument, so
            // nothing is written to serial or I2C.
            using (ProgramSession session = Run("c03!\a", "\ac99!\a", "\ac99\a5\a"))
            {
                Assert.Equal(string.Empty, session.Output);
                Assert.Empty(Writes(session));
            }
        }

        [Fact]
        public void OrientationIsSetAndReadBackFromTheModeRegisters()
        {
            // Sets answers of 05 after a write of 65, and of 03 and 11 after E1 05 and E1 04.
            using (ProgramSession session = Run("i2c 65 05", "i2c E105 03", "i2c E104 11", "\ac07!\a", "\ac08!\a", "\ac09!\a", "\ac17!\a", "\ac18!\a"))
            {
                // c07 to c09 each write one byte, 72 to 74. c17 writes 65, and c18 reads two
                // locations, each through an E1 write.
                Assert.Equal(new[] { "72", "73", "74", "65", "E1 05", "E1 04" }, Writes(session));
                // 5 has bits 0 and 2 set, and the output lists Level and Upright Flat Front.
                // OPMODE is 3 << 8 | 17 = 785, and its binary shows the low byte.
                Assert.Equal("\r\nSet Orientation Level (X=forward, +Z=up) \r\nSet Orientation Upright Sideways (X=forward, Y=up) \r\nSet Orientation Upright Flat Front (Z=forward, -X=up) "
                    + "\r\nOPMOD_REG1: 5 0000,0101\r\nOrientation Level (X=forward, +Z=up) (0x72)\r\nOrientation Upright Flat Front (Z=forward, -X=up) (0x74)"
                    + "\r\nOPMOD_REG2: 3 0000,0011\r\nOPMOD_REG1: 17 0001,0001\r\nOPMODE (OP2 << 8) | (OP1) : 785 0001,0001", session.Output);
            }
        }

        [Fact]
        public void EEPromDumpReadsEveryLocationInAddressOrder()
        {
            using (ProgramSession session = Run("i2c E10B 00", "i2c E10A B7", "i2c E10F 05", "\ac05!\a"))
            {
                // Locations are read in pairs, odd before even, from 00 up to 15.
                Assert.Equal(new[] { "00", "02", "04", "05", "07", "06", "0B", "0A", "0D", "0C", "0F", "0E", "11", "10", "13", "12", "15", "14" }.Select(a => "E1 " + a), Writes(session));
                // B7 at 0A with 00 at 0B gives 183, shown as 18.3 and as 18 (0x12).
                Assert.Contains("\r\nDeviation is (float) 18.3 (int) 18   0x12 0001,0010\r\n", session.Output);
                // A location with no preset answer reads as 0.
                Assert.Contains("\r\nXOFFSET_MSB: 5   0x5 0000,0101\r\nXOFFSET_LSB: 0   0x0 0000,0000\r\nYOFFSET_MSB: ", session.Output);
            }
        }

        /// <summary>
        /// Each F1 write carries a location and a byte. The argument bytes 255 and 236 form FFEC =
        /// -20, replied as -2. 255 and 206 form -50, replied as -5. c27 zeroes six locations and
        /// sends no reply.
        /// </summary>
        [Theory]
        [InlineData("\ac04\a255\a236\a", new[] { "F1 0B FF", "F1 0A EC" }, "\r\nSet Compass Deviation Command to: 255\a236  -2")]
        [InlineData("\ac25\a255\a206\a", new[] { "F1 0D FF", "F1 0C CE" }, "\r\nSet Compass Declination Command to: 255\a206  -5")]
        [InlineData("\ac26\a7\a", new[] { "F1 15 00", "F1 14 07" }, "\r\nSet Heading Filter to: 7")]
        [InlineData("\ac27!\a", new[] { "F1 0F 00", "F1 0E 00", "F1 13 00", "F1 10 00", "F1 11 00", "F1 12 00" }, "")]
        public void EEPromSettingsWriteTheirLocations(string frame, string[] writes, string reply)
        {
            using (ProgramSession session = Run(frame))
            {
                Assert.Equal(writes, Writes(session));
                Assert.Equal(reply, session.Output);
            }
        }

        [Fact]
        public void ModeCommandsSendTheirCommandBytes()
        {
            using (ProgramSession session = Run("\ac19!\a", "\ac20!\a", "\ac21!\a", "\ac22!\a", "\ac23!\a", "\ac24!\a", "\ac06!\a"))
            {
                // c19 to c24 and c06 each write a single command byte.
                Assert.Equal(new[] { "71", "7E", "75", "76", "83", "84", "82" }, Writes(session));
                Assert.Equal("\r\nEntering User Calibration Mode\r\nExiting User Calibration Mode\r\nEntering Run Mode (From standby mode)\r\nEntering Standby Mode (From run mode)"
                    + "\r\nEntering Sleep Mode (From run mode)\r\nExiting Sleep Mode (To standby mode)\r\nReset Compass ", session.Output);
            }
        }
    }
}
