// Stand-in for the .NET Micro Framework of the FEZ Spider board (Microsoft.SPOT…): not the
// runtime itself, only the members the programs call, doing their work on this machine.
// Debug lines and I2C writes go to standard error.
namespace Microsoft.SPOT
{
    using System;
    using System.Resources;

    public static class Debug
    {
        public static void Print(string text)
        {
            Console.Error.WriteLine(text);
        }
    }

    public class Font
    {
    }

    public static class ResourceUtility
    {
        public static object GetObject(ResourceManager resourceManager, Enum id)
        {
            return resourceManager.GetObject(id.ToString());
        }
    }
}

namespace Microsoft.SPOT.Hardware
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// The I2C bus to one device. A read answers with the bytes set for the bytes last written
    /// (see Gadgeteer.Program.Run), zero bytes where none were set.
    /// </summary>
    public class I2CDevice
    {
        static readonly Dictionary<string, byte[]> answers = new Dictionary<string, byte[]>();

        readonly Configuration config;
        string lastWritten = string.Empty;

        public I2CDevice(Configuration config)
        {
            this.config = config;
        }

        public class Configuration
        {
            internal readonly ushort Address;

            public Configuration(ushort address, int clockRateKhz)
            {
                Address = address;
            }
        }

        public class I2CTransaction
        {
            internal byte[] Buffer;
            internal bool IsRead;
        }

        internal static void SetAnswer(string writtenHex, string answerHex)
        {
            byte[] answer = new byte[answerHex.Length / 2];
            for (int i = 0; i < answer.Length; i++)
            {
                answer[i] = Convert.ToByte(answerHex.Substring(i * 2, 2), 16);
            }
            lock (answers)
            {
                answers[writtenHex.ToUpperInvariant()] = answer;
            }
        }

        public static I2CTransaction CreateReadTransaction(byte[] buffer)
        {
            return new I2CTransaction { Buffer = buffer, IsRead = true };
        }

        public static I2CTransaction CreateWriteTransaction(byte[] buffer)
        {
            return new I2CTransaction { Buffer = buffer };
        }

        /// <summary>Runs the transactions in order and returns the number of bytes moved.</summary>
        public int Execute(I2CTransaction[] transactions, int timeout)
        {
            int moved = 0;
            lock (answers)
            {
                foreach (I2CTransaction transaction in transactions)
                {
                    if (transaction.IsRead)
                    {
                        byte[] answer;
                        answers.TryGetValue(lastWritten, out answer);
                        for (int i = 0; i < transaction.Buffer.Length; i++)
                        {
                            transaction.Buffer[i] = answer != null && i < answer.Length ? answer[i] : (byte)0;
                        }
                    }
                    else
                    {
                        string written = BitConverter.ToString(transaction.Buffer);
                        lastWritten = written.Replace("-", "");
                        Console.Error.WriteLine("I2C write 0x" + config.Address.ToString("X2") + ": " + written.Replace('-', ' '));
                    }
                    moved += transaction.Buffer.Length;
                }
            }
            return moved;
        }
    }

    public static class Utility
    {
        /// <summary>The time since the program started.</summary>
        public static TimeSpan GetMachineTime()
        {
            return DateTime.Now - Process.GetCurrentProcess().StartTime;
        }
    }
}

// Namespaces the programs import and take nothing from.
namespace Microsoft.SPOT.Presentation.Controls
{
    internal class ControlsPlaceholder
    {
    }
}

namespace Microsoft.SPOT.Presentation.Media
{
    internal class MediaPlaceholder
    {
    }
}

namespace Microsoft.SPOT.Touch
{
    internal class TouchPlaceholder
    {
    }
}

namespace Microsoft.SPOT.IO
{
    internal class IOPlaceholder
    {
    }
}
