using System;
using System.Text;
using System.Reflection;
using System.Threading;
using Microsoft.SPOT;
using Microsoft.SPOT.Presentation;
using Microsoft.SPOT.Presentation.Controls;
using Microsoft.SPOT.Presentation.Media;
using Microsoft.SPOT.Hardware;
using Microsoft.SPOT.IO;
using System.IO.Ports;

using Gadgeteer;
using Gadgeteer.Interfaces;
using Gadgeteer.Modules.GHIElectronics;
using GHIElectronics.Gadgeteer;

using Timer = System.Threading.Timer;
using Button = Gadgeteer.Modules.GHIElectronics.Button;

namespace HMC6343FezSpider
{
    public class Program : Gadgeteer.Program
    {
        //  http://www.ghielectronics.com/downloads/FEZ/Spider/FEZ%20Spider%20Mainboard%20Datasheet.pdf
        //  http://www.ghielectronics.com/modules/details/button
        //  http://www.ghielectronics.com/downloads/Modules/Datasheets/Modules/GHI_Button_Datasheet.pdf
        //  http://www.ghielectronics.com/catalog/product/303
        //  http://www.ghielectronics.com/downloads/Modules/Datasheets/Modules/XBee_Module_Datasheet.pdf
        //http://www.ghielectronics.com/downloads/Modules/Datasheets/Modules/NetduinoModules_RevG.pdf - Button Pinouts
        // net.tinyclr FEZSpider-HMC6343

        //********************** Globals **********************
        //  For I2C
        const int bufferMax = 64;  // Max 64 bytes available in Serial port buffer.
        const int Infinite = -1;  //  For Timer
        //  For Commands default device I2C address == 0x19 = 25
        const ushort HMC6343_ADDRESS = 25;
        const int CLOCK_FREQ = 100;
        const int DELAY = 100;

        static bool useDebug = false;
        static bool echo = false;
        static bool readdevice = false;

        static Gadgeteer.Interfaces.Serial S_port;
        /// <summary>
        /// Holds one received command, at most 64 bytes. It also serves as the lock object for
        /// serial receive and the timer's readings, so that the two never use the compass and
        /// inBuffer at once.
        /// </summary>
        static byte[] buffer = new byte[bufferMax];
        static int bufferLength = 0;

        //  Send acknowledgements based on query (if string or binary):
        bool sendstringraw = false;
        bool sendstringrounded = false;
        bool sendstringbinary = false;
        bool DebugSavetofile = false;

        Timer dataTimer;
        static int TimerPeriod = 400;

        //  Data read is 6 bytes: 0x72=OP1Level, 0x73 OP1SW, 0x74 OP1FF
        float realHeading;
        float realPitch;
        float realRoll;
        float AX;
        float AY;
        float AZ;
        float MX;
        float MY;
        float MZ;
        float PITCH;
        float ROLL;
        float TEMP;

        //  Operational Commands - from examples
        //  The byte value is CommandByte.  Cmmand Description hold CommandString.  Command is CommandString - no space.
        //  Command description CommandString is for future display read and Command is to flag switch case to execute code.
        //  delimiter1 is for the command char[1] and delimiter2 is for registers.where needed.
        //  The CommandByte is for reference only as it is described in 6352.pdf                                 CommandString                    Command
        static byte[] headingCommand = new byte[] { 0x50 };     //80 - 1st digit of command string                  Read Heading data               c12
        static byte[] accelCommand = new byte[] { 0x40 };       //64 - 3 digits of command string                   Read Accerometer data           c13                           
        static byte[] magCommand = new byte[] { 0x45 };         //69 - 3 digits of command string                   Read Magnetometer data          c15
        static byte[] tiltCommand = new byte[] { 0x55 };        //85 - 3 digits of command string                   Read Pitch, Roll and Temp       c16
        static byte[] op1Command = new byte[] { 0x65 };         //101 - 3 digits of command string                  Read operational mode register1 c17
                                                                // c18 is reserved for operational mode register2 
        static byte[] enterCalCommand = new byte[] { 0x71 };    //113- 1st digit of command string                  Enter User Calibration Mode     c19
        static byte[] exitCalCommand = new byte[] { 0x7E };     //126                                               Exit User Cal Mode              c20
        static byte[] levelCommand = new byte[] { 0x72 };       //114                                               Set 0x72 for operations         c07
        static byte[] uprightsidewaysCommand = new byte[] { 0x73 }; //115                                           Set upright sideways            c08
        static byte[] uprightflatfrontCommand = new byte[] { 0x74 };   //116                                        Set upright flat front          c09

        static byte[] runCommand = new byte[] { 0x75 };         //117                                               Enter Run Mode                  c21
        static byte[] standbyCommand = new byte[] { 0x76 };     //118                                               Enter Standby                   c22
        static byte[] resetCommand = new byte[] { 0x82 };       //130                                               Reset Command                   c06
        static byte[] entersleepCommand = new byte[] { 0x83 };  //131                                               Enter Sleep Mode                c23
        static byte[] exitsleepCommand = new byte[] { 0x84 };   //132                                               Exit Sleep Mode                 c24

        //  EEProm Memory Address Pointer Command - from examples
        //  Read EEPROM Issue:
        //  1.  Write to memory address pointer with one of the above commands.
        //  2.  Read the EEProm location

        static byte[] readEEPromCommand = new byte[] { 0xE1 };              //225
        static byte[] writeEEPromCommand = new byte[] { 0xF1 };              //241

        /// <summary>
        /// All six-byte sensor reads land here and are parsed straight after; a later read
        /// overwrites them.
        /// </summary>
        static byte[] inBuffer = new byte[6];    //  For compass readings

        static I2CDevice compass;
        static I2CDevice.I2CTransaction[] readTrans;

        static I2CDevice.I2CTransaction[] headingTrans;
        int saveMSB = 0;
        int saveLSB = 0;

        static I2CDevice.I2CTransaction[] accelTrans;
        static I2CDevice.I2CTransaction[] magTrans;
        static I2CDevice.I2CTransaction[] tiltTrans;
        static I2CDevice.I2CTransaction[] op1Trans;   //not good for EEProm read - reads only two bytes
        static I2CDevice.I2CTransaction[] enterCalTrans;
        static I2CDevice.I2CTransaction[] exitCalTrans;

        static I2CDevice.I2CTransaction[] levelTrans;
        static I2CDevice.I2CTransaction[] uprightsidewaysTrans;
        static I2CDevice.I2CTransaction[] uprightflatfrontTrans;
        static I2CDevice.I2CTransaction[] runTrans;
        static I2CDevice.I2CTransaction[] standbyTrans;
        static I2CDevice.I2CTransaction[] resetTrans;
        static I2CDevice.I2CTransaction[] entersleepTrans;
        static I2CDevice.I2CTransaction[] exitsleepTrans;
        static I2CDevice.I2CTransaction[] writeEEPromTrans;
        static I2CDevice.I2CTransaction[] readEEPromTrans;

        /// <summary>
        /// '\a' both opens a command and separates its fields. '!' is the alternative field
        /// separator.
        /// </summary>
        private char[] delimiterChar0 = { '\a' };   //  Special command case: DoSwitchRegister
        private char[] delimiter1 = { '\a' };       //  general received command processing.
        private char[] delimiter2 = { '!' };        //  for register read.

        //  GTM.GHIElectronics.XBee twig should be plugged into sockent 11 (physically above LED_DataRead)
        XBee xBee;

        //  GTM.GHIElectronics.Button twig should be plugged into sockent 8 (physically above Spider-B)
        Button btn_DataRead;

        /// <summary>
        /// Ticks before reading is switched on do nothing except print an optional debug line.
        /// </summary>
        void TimerTick(object o)
        {
            if (readdevice)
            {
                lock (buffer)
                {
                    whichMethodtouse();
                }
            }

            if (useDebug) Microsoft.SPOT.Debug.Print("Read Timer Tick");
        }

        string usemethod;
        string pctime;
        void ProgramStarted()
        {
            //************** Timer ******************
            //  Timer is setup for the delegated call because resources will not be avalaible to 
            // just start and stop.  

            dataTimer = new Timer(TimerTick, null, 5000, TimerPeriod);
            dataTimer.Change(Infinite, 0); //  Stop Timer
            if (useDebug) Microsoft.SPOT.Debug.Print("Application Started. The timer interval is 1 second. Timer is stopped.");

            //************** Gadgeteer Serial Port ******************
            //  http://ghielectronics.com/forum.php?t=1258
            //  Added for the serial port.

            S_port = new Gadgeteer.Interfaces.Serial(Gadgeteer.Socket.GetSocket(11, false, null, null), 9600, Gadgeteer.Interfaces.Serial.SerialParity.None, Gadgeteer.Interfaces.Serial.SerialStopBits.One, 8, Gadgeteer.Interfaces.Serial.HardwareFlowControl.NotRequired, null);
            S_port.DataReceived += S_port_DataReceived;
            S_port.Open();

            // btn_DataRead must already exist when these handlers are attached, which is why Main
            // calls InitializeModules before ProgramStarted.
            btn_DataRead.ButtonPressed += new Button.ButtonEventHandler(button_ButtonPressedON);
            btn_DataRead.ButtonReleased += new Button.ButtonEventHandler(button_ButtonReleased);
            //************** Initializing i2c port ******************
            compass = new I2CDevice(new I2CDevice.Configuration(HMC6343_ADDRESS, CLOCK_FREQ));

            // A single six-byte read transaction into inBuffer is shared by every data command.
            // Each of those commands needs its write transaction executed first.
            readTrans = new I2CDevice.I2CTransaction[]{
            I2CDevice.CreateReadTransaction(inBuffer)
                };

            headingTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(headingCommand) };
            accelTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(accelCommand) };
            magTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(magCommand) };
            tiltTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(tiltCommand) };
            op1Trans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(op1Command) };
            enterCalTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(enterCalCommand) };
            exitCalTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(exitCalCommand) };

            levelTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(levelCommand) };
            uprightsidewaysTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(uprightsidewaysCommand) };
            uprightflatfrontTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(uprightflatfrontCommand) };
            runTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(runCommand) };
            standbyTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(standbyCommand) };
            resetTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(resetCommand) };
            entersleepTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(entersleepCommand) };
            exitsleepTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(exitsleepCommand) };
        }

        //  No TimerActions functions.  The delegated method is called using the TimerTick function
        //  The delegate varies based on the command.

        #region Buttons  Testing button functions - Keep in code but not doing anything
        void button_ButtonReleased(Button sender, Button.ButtonState state)
        {
            if (useDebug) Debug.Print("button released");
        }

        void button_ButtonPressedOFF()
        {
            if (btn_DataRead.IsLedOn)
            {
                readdevice = false;
                btn_DataRead.TurnLEDOff();
                dataTimer.Change(Infinite, 0); //  Stop Timer
                S_portSendString("\a" + "BOFF~");
            }
        }

        /// <summary>
        /// Each press toggles reading on or off, using the LED state as the flag. "On" starts the
        /// timer at once with TimerPeriod and sends "BON~". "Off" stops the timer and sends
        /// "BOFF~".
        /// </summary>
        void button_ButtonPressedON(Button sender, Button.ButtonState state)
        {
            if (!btn_DataRead.IsLedOn)
            {
                readdevice = true;
                btn_DataRead.TurnLEDOn();
                dataTimer.Change(0, TimerPeriod); //  Start Timer
                S_portSendString("\a" + "BON~");
            }
            else
            {
                readdevice = false;
                btn_DataRead.TurnLEDOff();
                dataTimer.Change(Infinite, 0); //  Stop Timer
                S_portSendString("\a" + "BOFF~");
            }
            if (useDebug) Debug.Print("button pressed, readdevice is " + readdevice.ToString());


        }
        #endregion

        // This method is run when the mainboard is powered up or reset.   
        public static void Main()
        {
            // The mainboard must be set before any module or socket is created.
            Mainboard = new GHIElectronics.Gadgeteer.FEZSpider();
            Program program = new Program();
            program.InitializeModules();
            program.ProgramStarted();
            program.Run();
        }

        private void InitializeModules()
        {
            btn_DataRead = new Gadgeteer.Modules.GHIElectronics.Button(8);
            xBee = new Gadgeteer.Modules.GHIElectronics.XBee(11);
        }

        #region do WORK

        /// <summary>
        /// Handles the commands that carry two register bytes. They are rejoined with '\a' so that
        /// the setters can split them again with delimiterChar0. Any other command is ignored here.
        /// </summary>
        void DoSwitchRegister(string command, string sMSB, string sLSB)
        {
            string message = "";

            switch (command)
            {
                case "c04":
                    message = sMSB + "\a" + sLSB;
                    SetCompassDeviation(message);
                    break;

                case "c25":
                    message = sMSB + "\a" + sLSB;
                    SetCompassDeclination(message);
                    break;

                default:
                    break;

            }
        }
        //*************  Use this to tweak. ********************
        void DoSwitch(string command, string message)
        {
            switch (command)
            {
                case "c00":
                    //  Echo command and response.
                    EchoOn();
                    break;

                case "c01":
                    EchoOff();
                    break;

                case "c02":
                    UpdateTimer(message);
                    break;

                case "c03":
                    ReturnCurrentTimerPeriod();
                    break;

                case "c05":
                    GetCompassEEProm();
                    break;

                case "c06":
                    ResetCompass();
                    break;

                case "c07":
                    SetLevel();
                    break;

                case "c08":
                    SetUprightSideways();
                    break;

                case "c09":
                    UprightFlatFront();
                    break;

                case "c10":
                    StopCompassRead();
                    break;

                case "c11":
                    StartCompassRead();
                    break;

                // c12, c13, c15 and c16 take one reading now and remember the choice in usemethod.
                // From then on, each timer tick repeats that same reading.
                case "c12":
                    usemethod = command;
                    whichMethodtouse();
                    break;

                case "c13":
                    usemethod = command;
                    whichMethodtouse();
                    break;

                case "c14":
                    SendDataStringAs(message);
                    break;

                case "c15":
                    usemethod = command;
                    whichMethodtouse();
                    break;

                case "c16":
                    usemethod = command;
                    whichMethodtouse();
                    break;

                //  Read Op Mode EEPROM Register
                case "c17":
                    ReadOPMode1();
                    break;

                case "c18":
                    ReadOPMode2();
                    break;


                case "c19":
                    BeginCal();
                    break;

                case "c20":
                    EndCal();
                    break;

                case "c21":
                    enterRun();
                    break;

                case "c22":
                    enterStandby();
                    break;

                case "c23":
                    enterSleep();
                    break;

                case "c24":
                    exitSleep();
                    break;

                case "c26":
                    SetHeadingFilter(message);
                    break;

                case "c27":
                    ClearHardIronRegisters();
                    break;
                case "c28":
                    UseDebugSavetofile(message);
                    break;
                case "c29":
                    PCTime(message);
                    break;
                default:
                    break;
            }

            if (echo)
            {
                S_portSendString(" Command received: " + command + "  " + message);
            }
        }

        #region Methods controlling echo on/off and readdevice true/false.  Other methods called are below.
        void EchoOn()
        {
            echo = true;
        }

        void EchoOff()
        {
            echo = false;
        }

        /// <summary>
        /// Sets readdevice to false first. The button helper then stops the timer only if the LED
        /// is on, so it sends "BOFF~" only when reading was actually running.
        /// </summary>
        void StopCompassRead()
        {
            readdevice = false;
            button_ButtonPressedOFF();
        }

        void StartCompassRead()
        {
            //*************************
            //  Need to free cpu resources when not being used by command c10.
            //*************************

            if (!readdevice)
            {
                //  Use the button to start. the timer.
                Button.ButtonState state = new Button.ButtonState();
                // The handler ignores its sender, so passing null is accepted here. Because
                // readdevice is false at this point, the LED is expected to be off, and the
                // handler takes its start branch.
                button_ButtonPressedON(null, state);

            }
        }

        /// <summary>
        /// Only "1", "2" and "3" change the format; any other value leaves it as it was. Until one
        /// of these values is received, all three flags are false and the readers send nothing.
        /// </summary>
        void SendDataStringAs(string message)
        {
            if (message == "1")
            {
                sendstringraw = true;
                sendstringrounded = false;
                sendstringbinary = false;
                S_portPrintNewLine("Display Raw ");
            }

            if (message == "2")
            {
                sendstringraw = false;
                sendstringrounded = true;
                sendstringbinary = false;
                S_portPrintNewLine("Display Rounded ");
            }

            if (message == "3")
            {
                sendstringraw = false;
                sendstringrounded = false;
                sendstringbinary = true;
                S_portPrintNewLine("Display Binary ");
            }
        }
        #endregion

        #region Timer Methods
        //  Delegate function for timer based compass read.

        //*****************  whichmethodtouse on demand methods. *********************
        void whichMethodtouse()
        {
            // Depending on the usemethod through a command c12 thru c16  call it

            switch (usemethod)
            {
                case "c12":
                    ReadCompassHeading();
                    break;

                case "c13":
                    ReadAccel();
                    break;

                case "c15":
                    ReadMag();
                    break;

                case "c16":
                    ReadTilt();
                    break;

                default:
                    break;
            }
        }



        #endregion
        #endregion

        #region Command Execution Methods

        void UseDebugSavetofile(string message)
        {
            if (message == "true")
            {
                DebugSavetofile = true;
            }

            if (message == "false")
            {
                DebugSavetofile = false;
            }
        }

        void PCTime(string message)
        {
            pctime = message;
        }

        void ReadCompassHeading()
        {
            //  Heading (2 bytes), Pitch (2 bytes), and Roll (2 bytes):  Value=(MSB<<8)+LSB

            compass.Execute(headingTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readTrans, 100);

            // MSB and LSB are combined and then cast to a signed short, so values at or above
            // 0x8000 come out negative. For example, 0x0E 0x10 gives 3600 and then 360.0, and 0xFF
            // 0x9C gives -100 and then -10.0.
            short _Heading = (short)((inBuffer[0] << 8) + inBuffer[1]);   //combine MSB/LSB to a short (integer)
            short _Pitch = (short)((inBuffer[2] << 8) + inBuffer[3]);
            short _Roll = (short)((inBuffer[4] << 8) + inBuffer[5]);

            // Dividing by 10 turns tenths into units. The same scaling is applied to every
            // six-byte reading in this class.
            realHeading = (_Heading / 10f);
            realPitch = (_Pitch / 10f);
            realRoll = (_Roll / 10f);

            if (DebugSavetofile)
            {
                TimeSpan time = Utility.GetMachineTime();
                string Hour = time.Hours.ToString();
                string Min = time.Minutes.ToString();
                string Sec = time.Seconds.ToString();

                // The parts are separated by ':' with no zero padding. For example, 1:05:09
                // becomes "1:5:9".
                string MCTime = Hour + ":" + Min + ":" + Sec;

                S_portSendString("\a" + "@** PC Time: " + pctime + "Machine Time: " + MCTime + "~");

                S_portSendString("\a" + "@" + "Heading MSB " + inBuffer[0] + " LSB " + inBuffer[1] + "  " + realHeading + "~");
                S_portSendString("\a" + "@" + "X-Pitch MSB " + inBuffer[2] + " LSB " + inBuffer[3] + "  " + realPitch + "~");
                S_portSendString("\a" + "@" + "Y-Roll MSB " + inBuffer[4] + " LSB " + inBuffer[5] + "  " + realRoll + "~");
            }

            //  Implement via flags set during commands.
            if (sendstringrounded)
            {
                // Outgoing data frames start with '\a', separate fields with '\a' and end with
                // '~'. The rounded form uses "N3", which gives three decimal places.
                S_portSendString("\a" + realHeading.ToString("N3") + "\a" + realPitch.ToString("N3") + "\a" + realRoll.ToString("N3") + "~");
            }
            else if (sendstringraw)
            {
                S_portSendString("\a" + realHeading.ToString() + "\a" + realPitch.ToString() + "\a" + realRoll.ToString() + "~");
            }
            else if (sendstringbinary)
            {
                // Same binary form as the other readings: each value cast to short, through toBinaryString8.
                S_portSendString("\a" + toBinaryString8((short)realHeading) + "\a" + toBinaryString8((short)realPitch) + "\a" + toBinaryString8((short)realRoll) + "~");
            }
        }
        #region   Read Methods

        void ReadAccel()
        {
            compass.Execute(accelTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readTrans, 100);

            short _AX = (short)((inBuffer[0] << 8) + inBuffer[1]);   //combine MSB/LSB to a short (integer)
            short _AY = (short)((inBuffer[2] << 8) + inBuffer[3]);
            short _AZ = (short)((inBuffer[4] << 8) + inBuffer[5]);

            AX = (_AX / 10f);
            AY = (_AY / 10f);
            AZ = (_AZ / 10f);

            if (sendstringrounded)
            {
                S_portSendString("\a" + "Accel: X " + AX.ToString("N3") + "\a" + "Y " + AY.ToString("N3") + "\a" + "Z " + AZ.ToString("N3") + "~");
            }
            else if (sendstringraw)
            {
                S_portSendString("\a" + "Accel: X " + AX.ToString() + "\a" + "Y " + AY.ToString() + "\a" + "Z " + AZ.ToString() + "~");

            }
            else if (sendstringbinary)
            {
                // Cast from float to short to binary is  no good.  6352.pdf says just
                // take the binary data as read.  If wrong, bad data.   06/07/12
                S_portSendString("\a" + "Accel: X " + toBinaryString8((short)AX) + "\a" + "Y " + toBinaryString8((short)AY) + "\a" + "Z " + toBinaryString8((short)AZ) + "~");
            }
        }

        void ReadMag()
        {
            compass.Execute(magTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readTrans, 100);

            short _MX = (short)((inBuffer[0] << 8) + inBuffer[1]);   //combine MSB/LSB to a short (integer)
            short _MY = (short)((inBuffer[2] << 8) + inBuffer[3]);
            short _MZ = (short)((inBuffer[4] << 8) + inBuffer[5]);

            MX = (_MX / 10f);
            MY = (_MY / 10f);
            MZ = (_MZ / 10f);

            if (sendstringrounded)
            {
                S_portSendString("\a" + "Mag: X " + MX.ToString("N3") + "\a" + "Y " + MY.ToString("N3") + "\a" + "Z " + MZ.ToString("N3") + "~");
            }
            else if (sendstringraw)
            {
                S_portSendString("\a" + "Mag: X " + MX.ToString() + "\a" + "Y " + MY.ToString() + "\a" + "Z " + MZ.ToString() + "~");

            }
            else if (sendstringbinary)
            {
                // Cast from float to short to binary is  no good.  6352.pdf says just
                // take the binary data as read.  If wrong, bad data.   06/07/12
                S_portSendString("\a" + "Mag: X " + toBinaryString8((short)MX) + "\a" + "Y " + toBinaryString8((short)MY) + "\a" + "Z " + toBinaryString8((short)MZ) + "~");
            }
        }

        void ReadTilt()
        {
            compass.Execute(tiltTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readTrans, 100);

            short _PITCH = (short)((inBuffer[0] << 8) + inBuffer[1]);   //combine MSB/LSB to a short (integer)
            short _ROLL = (short)((inBuffer[2] << 8) + inBuffer[3]);
            short _TEMP = (short)((inBuffer[4] << 8) + inBuffer[5]);

            PITCH = (_PITCH / 10f);
            ROLL = (_ROLL / 10f);
            TEMP = (_TEMP / 10f);

            if (sendstringrounded)
            {
                S_portSendString("\a" + "Pitch " + PITCH.ToString("N3") + "\a" + "Roll " + ROLL.ToString("N3") + "\a" + "Temp " + TEMP.ToString("N3") + "~");
            }
            else if (sendstringraw)
            {
                S_portSendString("\a" + "Pitch " + PITCH.ToString() + "\a" + "Roll " + ROLL.ToString() + "\a" + "Temp " + TEMP.ToString() + "~");

            }
            else if (sendstringbinary)
            {
                // Cast from float to short to binary is  no good.  6352.pdf says just
                // take the binary data as read.  If wrong, bad data.   06/07/12
                S_portSendString("\a" + "Pitch " + toBinaryString8((short)PITCH) + "\a" + "Roll " + toBinaryString8((short)ROLL) + "\a" + "Temp " + toBinaryString8((short)TEMP) + "~");
            }

        }

        void ReadOPMode1()
        {
            // c17 command - get value from EEPROM address for Op Mode 1 = 4.
            byte _OPMode = 0x00;
            byte _Level = 0x01;
            byte _UpRightSideways = 0x02;
            // Level (x=forward, z=up) is 1
            // Sideways (x=forward, y=up) is 2
            // Flat Front (z=forward, x=up) is 4
            byte _UpRightFlatFront = 0x04;
            byte _newOP = 0x00;

            compass.Execute(op1Trans, 100);
            Thread.Sleep(2);
            compass.Execute(readTrans, 100);
            // Only the first of the six bytes read is used here.
            int _OPMOD_REG1 = inBuffer[0];
            S_portPrintNewLine("OPMOD_REG1: " + _OPMOD_REG1.ToString() + " " + toBinaryString8((short)_OPMOD_REG1));

            // Each mask is tested on its own. More than one orientation line can be printed if
            // more than one of bits 0x01, 0x02 and 0x04 is set, and none is printed if all three
            // are clear.
            _OPMode = inBuffer[0];
            _newOP = (byte)(_OPMode & _Level);
            if (_newOP == _Level)
            {
                S_portPrintNewLine("Orientation Level (X=forward, +Z=up) (0x72)");
            }

            _newOP = (byte)(_OPMode & _UpRightSideways);

            if (_newOP == _UpRightSideways)
            {
                S_portPrintNewLine("Orientation Upright Sideways (X=forward, Y=up) (0x73)");
            }

            _newOP = (byte)(_OPMode & _UpRightFlatFront);

            if (_newOP == _UpRightFlatFront)
            {
                S_portPrintNewLine("Orientation Upright Flat Front (Z=forward, -X=up) (0x74)");
            }


        }

        /// <summary>
        /// Reads two single EEPROM locations (0x05, then 0x04) with the 0xE1 read command. It then
        /// combines them as REG2 in the high byte and REG1 in the low byte.
        /// </summary>
        void ReadOPMode2()
        {
            byte[] upperAddress = new byte[] { 0xE1, 0x05 };
            byte[] inBuffer2 = new byte[2];

            int _OPMOD_REG2;

            //  http://www.tinyclr.com/forum/topic/1192?page=2

            bool MSBLSB = true;
            if (MSBLSB)
            {

                // Fresh read and write transactions are built for every EEPROM access. They are
                // stored in the shared static fields, which the next access overwrites.
                readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };
                writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };

                compass.Execute(writeEEPromTrans, 100);
                Thread.Sleep(2);
                compass.Execute(readEEPromTrans, 100);
                _OPMOD_REG2 = inBuffer2[0];
                S_portPrintNewLine("OPMOD_REG2: " + _OPMOD_REG2.ToString() + " " + toBinaryString8((short)_OPMOD_REG2));


                upperAddress = new byte[] { 0xE1, 0x04 };  //225. 4  - 2 command bytes + Address start 0x00 -  6352.pdf Pg 44
                readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };
                writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };

                compass.Execute(writeEEPromTrans, 100);
                Thread.Sleep(2);
                compass.Execute(readEEPromTrans, 100);
                int _OPMOD_REG1 = inBuffer2[0];
                S_portPrintNewLine("OPMOD_REG1: " + _OPMOD_REG1.ToString() + " " + toBinaryString8((short)_OPMOD_REG1));


                //  MSB and LSB look good.
                    int _OPMOD = _OPMOD_REG2 <<8 | _OPMOD_REG1;
                    S_portPrintNewLine("OPMODE (OP2 << 8) | (OP1) : " + _OPMOD.ToString() + " " + toBinaryString8((short)_OPMOD));
            }
        }



        #endregion

        #region Cal and Operational Modes
        void BeginCal()
        {
            // The message is sent before the 500 ms pause and the command byte. This ordering is
            // the same in all the mode-change methods below.
            S_portPrintNewLine("Entering User Calibration Mode");
            Thread.Sleep(500);
            compass.Execute(enterCalTrans, 100);
        }

        void EndCal()
        {
            S_portPrintNewLine("Exiting User Calibration Mode");
            Thread.Sleep(500);
            compass.Execute(exitCalTrans, 100);
        }

        void enterRun()
        {
            S_portPrintNewLine("Entering Run Mode (From standby mode)");
            Thread.Sleep(500);
            compass.Execute(runTrans, 100);
        }

        void enterStandby()
        {
            S_portPrintNewLine("Entering Standby Mode (From run mode)");
            Thread.Sleep(500);
            compass.Execute(standbyTrans, 100);
        }

        void enterSleep()
        {
            S_portPrintNewLine("Entering Sleep Mode (From run mode)");
            Thread.Sleep(500);
            compass.Execute(entersleepTrans, 100);
        }

        void exitSleep()
        {
            S_portPrintNewLine("Exiting Sleep Mode (To standby mode)");
            Thread.Sleep(500);
            compass.Execute(exitsleepTrans, 100);
        }
 
        #endregion

        #region EEProm Read Methods

        /// <summary>
        /// Prints a sequence of EEPROM locations. DEV_MSB must run before DEV_LSB, because DEV_LSB
        /// combines the saveMSB value that DEV_MSB stores.
        /// </summary>
        void GetCompassEEProm()
        {
            /*  NO NEED TO CALL a I2C_EEProm_Addr command if reading after read a single location as the destination
             *  location address is saved by the prior read.
             *  
             *  However, the memory location is a grey area.  It talks of 16 bytes but states EEProm Address is
             *  12.845 bits.  Lost cause!                                                                
             */
            SLAVE_ADDR();
            SOFT_VER();
            OPMOD_REG1();
            OPMOD_REG2();
            SN_MSB();
            SN_LSB();
            DEV_MSB();
            DEV_LSB();
            VAR_MSB();
            VAR_LSB();
            XOFFSET_MSB();
            XOFFSET_LSB();
            YOFFSET_MSB();

            YOFFSET_LSB();
            ZOFFSET_MSB();
            ZOFFSET_LSB();
            IIRFilter_MSB();
            IIRFilter_LSB();

        }
        /// <summary>
        /// Each of these EEPROM readers does the same thing. It writes 0xE1 followed by the
        /// location, waits 2 ms, reads two bytes, and prints the first byte as decimal, hex and
        /// binary.
        /// </summary>
        void SLAVE_ADDR()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexSlaveADDR = string.Empty;

            upperAddress[1] = 0x00;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexSlaveADDR = ToHex(inBuffer2[0]);

            S_portPrintNewLine("SLAVE_ADDR: " + inBuffer2[0].ToString() + "   0x" + HexSlaveADDR + " " + toBinaryString8(inBuffer2[0]));

        }
        void SOFT_VER()
        {
            //SOCT_VER: Number of soft revisions
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexSOFT_VER = string.Empty;

            upperAddress[1] = 0x02;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexSOFT_VER = ToHex(inBuffer2[0]);

            S_portPrintNewLine("SOFT_VER: " + inBuffer2[0].ToString() + "   0x" + HexSOFT_VER + " " + toBinaryString8(inBuffer2[0]));

        }

        void OPMOD_REG1()
        {
            //OP_MODE: mode debug enable in 3 bits
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexOPMOD_REG1 = string.Empty;

            upperAddress[1] = 0x04;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexOPMOD_REG1 = ToHex(inBuffer2[0]);

            S_portPrintNewLine("OPMOD_REG1: " + inBuffer2[0].ToString() + "   0x" + HexOPMOD_REG1 + " " + toBinaryString8(inBuffer2[0]));

        }

        void OPMOD_REG2()
        {
            //OP_MODE: mode debug enable in 3 bits
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexOPMOD_REG2 = string.Empty;

            upperAddress[1] = 0x05;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexOPMOD_REG2 = ToHex(inBuffer2[0]);

            S_portPrintNewLine("OPMOD_REG2: " + inBuffer2[0].ToString() + "   0x" + HexOPMOD_REG2 + " " + toBinaryString8(inBuffer2[0]));

        }

        void SN_MSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexSN_MSB = string.Empty;

            upperAddress[1] = 0x07;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            //  Convert to hex
            HexSN_MSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("Serial Number MSB: " + inBuffer2[0].ToString() + "   0x" + HexSN_MSB + " " + toBinaryString8(inBuffer2[0]));
        }

        void SN_LSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexSN_LSB = string.Empty;

            upperAddress[1] = 0x06;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexSN_LSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("Serial Number LSB: " + inBuffer2[0].ToString() + "   0x" + HexSN_LSB + " " + toBinaryString8(inBuffer2[0]));
        }

        void DEV_MSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            //MAG_DEC_LSB, MAG_DEC_MSB degrees = deviation, 18.3 for 18.3 deg
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexDEV_MSB = string.Empty;

            upperAddress[1] = 0x0B;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Kept in a field so that DEV_LSB can combine it with the LSB.
            saveMSB = inBuffer2[0];
            // Convert to hex
            HexDEV_MSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("Deviation MSB: " + inBuffer2[0].ToString() + "   0x" + HexDEV_MSB + " " + toBinaryString8(inBuffer2[0]));

        }

        void DEV_LSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            //MAG_DEC_LSB, MAG_DEC_MSB degrees = deviation, 18.3 for 18.3 deg
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexDEV_LSB = string.Empty;

            upperAddress[1] = 0x0A;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            saveLSB = inBuffer2[0];
            // Convert to hex
            HexDEV_LSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("Deviation LSB: " + inBuffer2[0].ToString() + "   0x" + HexDEV_LSB + " " + toBinaryString8(inBuffer2[0]));

            // Combines the MSB and LSB read as deviation in tenths of a degree. For example, MSB
            // 0x00 and LSB 0xB7 give 183, which is 18.3. _valuex truncates this to 18.
            int _valuex = (short)(((saveMSB << 8) | saveLSB) / 10f);
            float _value = ((saveMSB << 8) | saveLSB) / 10f;

            S_portPrintNewLine("Deviation is (float) " + _value.ToString() + " (int) " + _valuex.ToString() + "   0x" + ToHex(_valuex) + " " + toBinaryString8((short)_valuex));

        }

        void VAR_MSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexVAR_MSB = string.Empty;

            upperAddress[1] = 0x0D;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexVAR_MSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("Variation/Declination MSB: " + inBuffer2[0].ToString() + "   0x" + HexVAR_MSB + " " + toBinaryString8(inBuffer2[0]));

        }

        void VAR_LSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexVAR_LSB = string.Empty;

            upperAddress[1] = 0x0C;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexVAR_LSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("Variation/Declination LSB: " + inBuffer2[0].ToString() + "   0x" + HexVAR_LSB + " " + toBinaryString8(inBuffer2[0]));

        }

        void XOFFSET_MSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexXOFFSET_MSB = string.Empty;

            upperAddress[1] = 0x0F;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexXOFFSET_MSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("XOFFSET_MSB: " + inBuffer2[0].ToString() + "   0x" + HexXOFFSET_MSB + " " + toBinaryString8(inBuffer2[0]));
        }

        void XOFFSET_LSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexXOFFSET_LSB = string.Empty;

            upperAddress[1] = 0x0E;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexXOFFSET_LSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("XOFFSET_LSB: " + inBuffer2[0].ToString() + "   0x" + HexXOFFSET_LSB + " " + toBinaryString8(inBuffer2[0]));

        }

        void YOFFSET_MSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexYOFFSET_MSB = string.Empty;

            upperAddress[1] = 0x11;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexYOFFSET_MSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("YOFFSET_MSB: " + inBuffer2[0].ToString() + "   0x" + HexYOFFSET_MSB + " " + toBinaryString8(inBuffer2[0]));
        }

        void YOFFSET_LSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexYOFFSET_LSB = string.Empty;

            upperAddress[1] = 0x10;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexYOFFSET_LSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("YOFFSET_LSB: " + inBuffer2[0].ToString() + "   0x" + HexYOFFSET_LSB + " " + toBinaryString8(inBuffer2[0]));

        }

        void ZOFFSET_MSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexZOFFSET_MSB = string.Empty;

            upperAddress[1] = 0x13;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexZOFFSET_MSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("ZOFFSET_MSB: " + inBuffer2[0].ToString() + "   0x" + HexZOFFSET_MSB + " " + toBinaryString8(inBuffer2[0]));

        }

        void ZOFFSET_LSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexZOFFSET_LSB = string.Empty;

            upperAddress[1] = 0x12;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexZOFFSET_LSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("ZOFFSET_LSB: " + inBuffer2[0].ToString() + "   0x" + HexZOFFSET_LSB + " " + toBinaryString8(inBuffer2[0]));
        }

        void IIRFilter_MSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexIIRF_MSB = string.Empty;

            upperAddress[1] = 0x15;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexIIRF_MSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("IIRF_MSB: " + inBuffer2[0].ToString() + "   0x" + HexIIRF_MSB + " " + toBinaryString8(inBuffer2[0]));

        }

        void IIRFilter_LSB()
        {
            //  Use read since EEProm read location does not have to be repeatedly set once set.
            byte[] upperAddress = new byte[2];
            byte[] inBuffer2 = new byte[2];
            readEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateReadTransaction(inBuffer2) };

            upperAddress[0] = 0xE1;
            string HexIIRF_LSB = string.Empty;

            upperAddress[1] = 0x14;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(upperAddress) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            compass.Execute(readEEPromTrans, 100);

            // Convert to hex
            HexIIRF_LSB = ToHex(inBuffer2[0]);

            S_portPrintNewLine("IIRF_LSB: " + inBuffer2[0].ToString() + "   0x" + HexIIRF_LSB + " " + toBinaryString8(inBuffer2[0]));

        }

        #endregion

        /// <summary>
        /// Reports the period last set by c02, or the starting value of 400 ms.
        /// </summary>
        void ReturnCurrentTimerPeriod()
        {
            S_portPrintNewLine("Current Timer Interval is: " + TimerPeriod.ToString());
        }

        /// <summary>
        /// The 1 s pause after reset holds off the next command, which gives the device time to
        /// restart before it is addressed again.
        /// </summary>
        void ResetCompass()
        {
            compass.Execute(resetTrans, 100);
            S_portPrintNewLine("Reset Compass ");
            Thread.Sleep(1000);
        }

        void SetLevel()
        {
            compass.Execute(levelTrans, 100);
            S_portPrintNewLine("Set Orientation Level (X=forward, +Z=up) ");
        }

        void SetUprightSideways()
        {
            compass.Execute(uprightsidewaysTrans, 100);
            S_portPrintNewLine("Set Orientation Upright Sideways (X=forward, Y=up) ");
        }

        void UprightFlatFront()
        {
            compass.Execute(uprightflatfrontTrans, 100);
            S_portPrintNewLine("Set Orientation Upright Flat Front (Z=forward, -X=up) ");
        }

        /// <summary>
        /// Sets a new period in milliseconds. Convert.ToInt32 throws if the message is not a
        /// number, and the receive handler then drops the command.
        /// </summary>
        void UpdateTimer(string message)
        {
            TimerPeriod = Convert.ToInt32(message);
            // The existing timer is started at the new period and then disposed. It is replaced by
            // a new timer that fires at once and repeats every TimerPeriod ms. The new timer runs
            // on every tick, but reads only while readdevice is true.
            dataTimer.Change(0, TimerPeriod); //  Start Timer
            S_portPrintNewLine("Updated Timer Interval to: " + TimerPeriod.ToString());

            dataTimer.Dispose();
            dataTimer = new Timer(
            o =>
            {
                if (readdevice)
                {
                    lock (buffer)
                    {
                        whichMethodtouse();
                    }
                }
            },    // thread function 
            null,
            0,
            TimerPeriod);
        }

        /// <summary>
        /// Writes the heading filter value. The first '\a'-separated field becomes the low byte,
        /// written at location 0x14. The high byte, at 0x15, is always written as 0. Convert.ToByte
        /// throws for values outside 0–255 or for non-numeric text.
        /// </summary>
        void SetHeadingFilter(string message)
        {
            byte[] headingFilter = new byte[3];
            string[] referenceMSBandLSB;
            referenceMSBandLSB = message.Split(delimiterChar0);
            byte _hFTen = Convert.ToByte(referenceMSBandLSB[0]);
            byte _hFOne = 0x00;

            headingFilter[0] = 0xF1;
            headingFilter[1] = 0x15;
            headingFilter[2] = _hFOne;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(headingFilter) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);
            // The second write changes the bytes of the same array and executes the same
            // transaction object again.
            headingFilter[0] = 0xF1;
            headingFilter[1] = 0x14;
            headingFilter[2] = _hFTen;
            compass.Execute(writeEEPromTrans, 100);

            S_portPrintNewLine("Set Heading Filter to: " + message);
        }

        /// <summary>
        /// The message arrives as MSB '\a' LSB, in the form joined by DoSwitchRegister. Both parts
        /// must parse as bytes (0–255), or Convert.ToByte throws. Only the MSB write is followed by
        /// a pause.
        /// </summary>
        void SetCompassDeclination(string message)
        {
            //  http://www.magnetic-declination.com/MTC/MTCForm.cgi
            //
            //  Negative declination is a Westerly setting.
            //
            //  Magnetic North is a compass direction; its location is continuously changing.
            //
            //  Geographic declination: positive eastward from magnetic north, and negative westward from magnetic north. 0.1 deg resolution

            /*
               DECMAG_REG_ADDRFigures: 
               MAG_DEC_LSB  = 0x54,  // (84) Declination (DEG) LSB, 
               MAG_DEC_MSB = 0x55 // (85) Declination (DEG) MSB, 
			*/

            byte[] declination = new byte[3];

            string[] declinationMSBandLSB;
            declinationMSBandLSB = message.Split(delimiterChar0);
            byte _decMSB = Convert.ToByte(declinationMSBandLSB[0]);
            byte _decLSB = Convert.ToByte(declinationMSBandLSB[1]);



            declination[0] = 0xF1;
            declination[1] = 0x0D;
            declination[2] = _decMSB;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(declination) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);

            declination[0] = 0xF1;
            declination[1] = 0x0C;
            declination[2] = _decLSB;
            compass.Execute(writeEEPromTrans, 100);

            // The value is echoed in tenths of a degree. For example, MSB 0 and LSB 183 give 18.3.
            float _deco = ((short)((_decMSB << 8) | _decLSB) / 10f);


            S_portPrintNewLine("Set Compass Declination Command to: " + message + "  " + _deco.ToString());

        }

        /// <summary>
        /// Same format as declination, but written to locations 0x0B (MSB) and 0x0A (LSB). For
        /// example, the input "0" '\a' "183" is echoed as 18.3.
        /// </summary>
        void SetCompassDeviation(string message)
        {
            byte[] Deviation = new byte[3];

            string[] deviationMSBandLSB;
            deviationMSBandLSB = message.Split(delimiterChar0);
            byte _devMSB = Convert.ToByte(deviationMSBandLSB[0]);
            byte _devLSB = Convert.ToByte(deviationMSBandLSB[1]);



            Deviation[0] = 0xF1;
            Deviation[1] = 0x0B;
            Deviation[2] = _devMSB;
            writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(Deviation) };
            compass.Execute(writeEEPromTrans, 100);
            Thread.Sleep(2);

            Deviation[0] = 0xF1;
            Deviation[1] = 0x0A;
            Deviation[2] = _devLSB;
            compass.Execute(writeEEPromTrans, 100);

            float _deco = ((short)((_devMSB << 8) | _devLSB) / 10f);


            S_portPrintNewLine("Set Compass Deviation Command to: " + message + "  " + _deco.ToString());


        }

        /// <summary>
        /// Writes 0 to six EEPROM locations in pairs. A new transaction is built before the first
        /// location of each pair, and the second write reuses it after its bytes are changed.
        /// </summary>
        void ClearHardIronRegisters()
        {
            
           byte[] clearOffsets = new byte[3];

            
                clearOffsets[0] = 0xF1;
                clearOffsets[1] = 0x0F;
                clearOffsets[2] = 0x00;
                writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(clearOffsets) };
                compass.Execute(writeEEPromTrans, 100);
                Thread.Sleep(2);

                clearOffsets[0] = 0xF1;
                clearOffsets[1] = 0x0E;
                clearOffsets[2] = 0x00;
                compass.Execute(writeEEPromTrans, 100);
                Thread.Sleep(10);

                clearOffsets[0] = 0xF1;
                clearOffsets[1] = 0x13;
                clearOffsets[2] = 0x00;
                writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(clearOffsets) };
                compass.Execute(writeEEPromTrans, 100);
                Thread.Sleep(2);

                clearOffsets[0] = 0xF1;
                clearOffsets[1] = 0x10;
                clearOffsets[2] = 0x00;
                compass.Execute(writeEEPromTrans, 100);
                Thread.Sleep(10);

                clearOffsets[0] = 0xF1;
                clearOffsets[1] = 0x11;
                clearOffsets[2] = 0x00;
                writeEEPromTrans = new I2CDevice.I2CTransaction[] { I2CDevice.CreateWriteTransaction(clearOffsets) };
                compass.Execute(writeEEPromTrans, 100);
                Thread.Sleep(2);

                clearOffsets[0] = 0xF1;
                clearOffsets[1] = 0x12;
                clearOffsets[2] = 0x00;
                compass.Execute(writeEEPromTrans, 100);

            
        
        }

        #endregion

        #region Serial Port Send and Receive Data

        // Serial port data received processing.
        void S_port_DataReceived(object sender, System.IO.Ports.SerialData data)
        {
            int _bufferBytes = 0;
            int _readBytes = 0;
            int _nextBytes;
            string _command = string.Empty;
            //  Commands come in at any arbitrary point.  I find the start of the command and start processing.
            //  Therefore, need to keep looping until all received data is processed.  Blown away any
            //  received data until the first command arrives.

            //  Sleeping here for about 50 ms give the remote application time to fill the buffer.

            Thread.Sleep(50);
            // The lock keeps the shared buffer and bufferLength consistent if receive events
            // overlap.
            lock (buffer)
            {
                // Clearing the buffer matters because it is decoded in full, all 64 bytes.
                // Leftover bytes from a longer earlier command would otherwise be appended to a
                // shorter new one.
                Array.Clear(buffer, 0, bufferMax);
                bufferLength = 0;
                _bufferBytes = S_port.BytesToRead;
                // Caps the read at bufferMax (64). Any extra bytes stay in the port and arrive at
                // the next event.
                if (_bufferBytes > bufferMax - bufferLength)
                {
                    _bufferBytes = bufferMax - bufferLength;
                }

                if (_bufferBytes > 0)
                {
                    _readBytes = S_port.Read(buffer, bufferLength, _bufferBytes);
                    bufferLength += _readBytes;

                    while (_bufferBytes > 0)
                    {
                        // The whole buffer is decoded, including its zero padding. getCommand
                        // therefore sees the command followed by null characters.
                        _command = new string(Encoding.UTF8.GetChars(buffer));
                        try
                        {
                            _nextBytes = getCommand(_command);
                        }
                        catch (Exception)
                        {
                            // A value that is not a number (c02, c04, c25, c26) drops its command,
                            // and the commands after it still run.
                            _nextBytes = _command.Length;
                        }
                        _bufferBytes -= _nextBytes;
                    }
                }
            }
        }

        /// <summary>
        /// Parses one received frame. A command starts with a bell character ('\a'). The first
        /// token after it decides the form. A four-character token is run through DoSwitch with an
        /// empty argument. A three-character token means arguments follow, separated by '!' or
        /// '\a'. A frame that does not start with '\a' is ignored.
        /// </summary>
        int getCommand(string command)
        {
            string _command = string.Empty;
            string _register = string.Empty;

            //  Get command
            char[] bothDelimiters = { '!', '\a' };
            _command = command.Substring(0, 1);
            if (_command == "\a")
            {
                string[] references;
                references = command.Split(delimiter1);
                // The token is taken from a split on '\a' only. A four-character token still holds
                // the character that closed it, so it is split again on both delimiters and
                // trimmed before it is used as the command key.
                if (references[1].Length == 4)
                {
                    references = command.Split(bothDelimiters);
                    _command = references[1].TrimEnd();

                    _register = String.Empty;
                    DoSwitch(_command, _register);
                }
                else if (references[1].Length == 3)
                {
                    references = command.Split(bothDelimiters);

                    // Exactly five pieces means a command with two register values (MSB and LSB),
                    // as used by c04 and c25. These go to DoSwitchRegister first. DoSwitch is
                    // still called afterwards with the first value as its message.
                    if (references.Length == 5)
                    {
                        DoSwitchRegister(references[1], references[2], references[3]);
                    }
                    DoSwitch(references[1], references[2]);
                   
                }
            }
            // Returns the length of the whole decoded string, not of one command. The caller
            // subtracts it from the bytes read, which ends its loop after a single pass over the
            // buffer.
            return command.Length;
        }
        //  Immediate replies to commands.
        void S_portSendString(string line)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(line);
            S_port.Write(bytes, 0, bytes.Length);

        }

        /// <summary>
        /// Each printed line starts with CR LF, so the text appears on a new line on a terminal.
        /// </summary>
        void S_portPrintNewLine(string line)
        {
            S_portSendString("\x0D" + "\x0A" + line);
        }

        void S_portClear()
        {

            byte[] clearScreen = new byte[2];
            clearScreen[0] = 0x40;
            clearScreen[1] = 0x01;

            S_port.Write(clearScreen, 0, 2);
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Builds a nine-character bit string from the low 8 bits only; higher bits of the short
        /// are dropped. j is the bit number and i is the character position, running from 8 down to
        /// 0. The high nibble comes first, and position 4 holds a comma between the nibbles.
        /// </summary>
        string toBinaryString8(short value)
        {
            char[] returnValue = new char[9];
            for (int i = 8, j = 0; j < 8; i--, j++)
            {
                if (j == 4)
                {
                    returnValue[i--] = ',';
                }

                returnValue[i] = ((value & (1 << j)) != 0) ? '1' : '0';
            }

            return new string(returnValue);
        }

        /// <summary>
        /// Converts a value to upper-case hex without leading zeros. Examples: 255 gives "FF", 183
        /// gives "B7", and 0 gives "0", because the do-while runs at least once. Eight characters
        /// cover a full 32-bit value.
        /// </summary>
        string ToHex(int val)
        {
            char[] charArray = new char[8];

            int i = 8;
            do
            {
                // val & 15 picks the lowest nibble. Digits are stored from the end of the array
                // backwards, so the most significant digit comes out first.
                charArray[--i] = "0123456789ABCDEF"[val & 15];
                val >>= 4;
            } while (val != 0);

            return new string(charArray, i, 8 - i);
        }


        #endregion
    }
}
