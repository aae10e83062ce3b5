/*
 * Declares shared enumerations for log message categories and text or hex data modes, plus
 * delegate signatures for serial-port and debug-to-file callbacks.
 */
using System.Windows.Forms;
using System.Data.Common;
using System.IO.Ports;

namespace ClassSerial
{
    public enum LogMsgType { Incoming, Outgoing, Normal, Warning, Error };
    public enum DataMode { Text, Hex };
    public delegate void SerialPortEvent(bool open);
    public delegate void textBoxOBSwitch(string OBSw);
    public delegate void StartDebugToFile();
    public delegate void StopDebugToFile();
}
