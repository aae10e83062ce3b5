[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Runs a program's Main on its own thread with the console redirected, as a user who types
    /// lines into it and reads what it prints. Console redirection is process-wide.
    /// </summary>
    sealed class ProgramSession : IDisposable
    {
        readonly BlockingCollection<string> input = new BlockingCollection<string>();
        readonly StringWriter output = new StringWriter();
        readonly StringWriter errors = new StringWriter();
        readonly TextReader oldIn = Console.In;
        readonly TextWriter oldOut = Console.Out;
        readonly TextWriter oldError = Console.Error;
        readonly Thread main;

        public ProgramSession(Action entry)
        {
            Console.SetIn(new LineReader(input));
            Console.SetOut(output);
            Console.SetError(errors);
            main = new Thread(() => entry()) { IsBackground = true };
            main.Start();
        }

        /// <summary>What the program wrote over serial.</summary>
        public string Output
        {
            get { lock (Console.Out) { return output.ToString(); } }
        }

        /// <summary>The lines on standard error (debug, LEDs, I2C) that start with one of the prefixes.</summary>
        public string[] Errors(params string[] prefixes)
        {
            string text;
            lock (Console.Error)
            {
                text = errors.ToString();
            }
            return text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Where(line => prefixes.Any(line.StartsWith)).ToArray();
        }

        public void Send(params string[] lines)
        {
            foreach (string line in lines)
            {
                input.Add(line);
            }
        }

        /// <summary>Ends standard input and waits for Main to return.</summary>
        public void Finish()
        {
            input.CompleteAdding();
            if (!main.Join(TimeSpan.FromSeconds(30)))
            {
                throw new TimeoutException("Main did not return when its input ended");
            }
        }

        public void Dispose()
        {
            if (main.IsAlive)
            {
                main.Abort();
                main.Join();
            }
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
            Console.SetError(oldError);
        }

        sealed class LineReader : TextReader
        {
            readonly BlockingCollection<string> lines;

            public LineReader(BlockingCollection<string> lines)
            {
                this.lines = lines;
            }

            public override string ReadLine()
            {
                string line;
                return lines.TryTake(out line, Timeout.Infinite) ? line : null;
            }
        }
    }
}
