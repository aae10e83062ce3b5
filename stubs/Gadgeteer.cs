// Stand-in for the FEZ Spider mainboard and its .NET Gadgeteer libraries: not the board or its
// libraries, only the members the programs call, doing their work on this machine.
// Program.Run reads standard input as the board's events; what a serial port writes goes to
// standard output; the LEDs write their changes to standard error.
namespace Gadgeteer
{
    using System;
    using System.Collections.Generic;
    using Gadgeteer.Interfaces;
    using Gadgeteer.Modules;
    using Gadgeteer.Modules.GHIElectronics;
    using Microsoft.SPOT.Hardware;

    /// <summary>Holds what the program plugged into the board, for Program.Run to reach.</summary>
    public class Mainboard
    {
        internal readonly List<Button> Buttons = new List<Button>();
        internal readonly List<Serial> OpenPorts = new List<Serial>();
    }

    public class Program
    {
        public static Mainboard Mainboard { get; set; }

        /// <summary>
        /// The board's event loop, until standard input ends: "press" and "release" raise the
        /// buttons' events; "i2c WRITTEN ANSWER" (hex) sets what the I2C device answers after
        /// that write; any other line is received by each open serial port.
        /// </summary>
        public void Run()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] words = line.Split(' ');
                if (line == "press" || line == "release")
                {
                    foreach (Button button in Mainboard.Buttons.ToArray())
                    {
                        button.Raise(line == "press");
                    }
                }
                else if (words.Length == 3 && words[0] == "i2c")
                {
                    I2CDevice.SetAnswer(words[1], words[2]);
                }
                else
                {
                    foreach (Serial port in Mainboard.OpenPorts.ToArray())
                    {
                        port.Receive(line);
                    }
                }
            }
        }
    }

    public class Socket
    {
        public static Socket GetSocket(int socketNumber, bool throwIfNotFound, Module module, string moduleType)
        {
            return new Socket();
        }
    }
}

namespace Gadgeteer.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Text;
    using Gadgeteer.Modules;

    /// <summary>
    /// A serial port. Writes go to standard output, what the PC at the other end receives;
    /// received bytes wait in the port until read.
    /// </summary>
    public class Serial
    {
        readonly List<byte> received = new List<byte>();

        public Serial(Socket socket, int baudRate)
        {
        }

        public Serial(Socket socket, int baudRate, SerialParity parity, SerialStopBits stopBits, int dataBits, HardwareFlowControl flowControl, Module module)
        {
        }

        public enum SerialParity { None }

        public enum SerialStopBits { One }

        public enum HardwareFlowControl { NotRequired }

        public delegate void DataReceivedEventHandler(Serial sender, SerialData data);

        public event DataReceivedEventHandler DataReceived;

        public int ReadTimeout { get; set; }

        public int BytesToRead
        {
            get { lock (received) { return received.Count; } }
        }

        public void Open()
        {
            Program.Mainboard.OpenPorts.Add(this);
        }

        public void Write(byte[] data, int offset, int count)
        {
            Console.Out.Write(Encoding.UTF8.GetString(data, offset, count));
            Console.Out.Flush();
        }

        public void WriteLine(string text)
        {
            Console.Out.Write(text + "\r\n");
            Console.Out.Flush();
        }

        public int Read(byte[] data, int offset, int count)
        {
            lock (received)
            {
                count = Math.Min(count, received.Count);
                received.CopyTo(0, data, offset, count);
                received.RemoveRange(0, count);
                return count;
            }
        }

        internal void Receive(string text)
        {
            lock (received)
            {
                received.AddRange(Encoding.UTF8.GetBytes(text));
            }
            DataReceived?.Invoke(this, SerialData.Chars);
        }
    }
}

namespace Gadgeteer.Modules
{
    public class Module
    {
    }
}

namespace Gadgeteer.Modules.GHIElectronics
{
    using System;

    public class Button : Module
    {
        public Button(int socketNumber)
        {
            Program.Mainboard.Buttons.Add(this);
        }

        public enum ButtonState { Pressed, Released }

        public delegate void ButtonEventHandler(Button sender, ButtonState state);

        public event ButtonEventHandler ButtonPressed;

        public event ButtonEventHandler ButtonReleased;

        public bool IsLedOn { get; private set; }

        public void TurnLEDOn()
        {
            SetLed(true);
        }

        public void TurnLEDOff()
        {
            SetLed(false);
        }

        public void ToggleLED()
        {
            SetLed(!IsLedOn);
        }

        void SetLed(bool on)
        {
            if (IsLedOn != on)
            {
                IsLedOn = on;
                Console.Error.WriteLine("Button LED " + (on ? "on" : "off"));
            }
        }

        internal void Raise(bool pressed)
        {
            (pressed ? ButtonPressed : ButtonReleased)?.Invoke(this, pressed ? ButtonState.Pressed : ButtonState.Released);
        }
    }

    public class MulticolorLed : Module
    {
        bool red;

        public MulticolorLed(int socketNumber)
        {
        }

        public void AddRed()
        {
            SetRed(true);
        }

        public void RemoveRed()
        {
            SetRed(false);
        }

        void SetRed(bool on)
        {
            if (red != on)
            {
                red = on;
                Console.Error.WriteLine("MulticolorLed red " + (on ? "on" : "off"));
            }
        }
    }

    public class XBee : Module
    {
        public XBee(int socketNumber)
        {
        }
    }
}

namespace GHIElectronics.Gadgeteer
{
    public class FEZSpider : global::Gadgeteer.Mainboard
    {
    }
}

// A namespace the programs import and take nothing from.
namespace Gadgeteer.Networking
{
    internal class NetworkingPlaceholder
    {
    }
}
