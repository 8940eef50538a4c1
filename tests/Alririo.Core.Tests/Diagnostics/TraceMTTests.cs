/*
 * Checks TraceMT's output lines through a Trace listener: the time and process header, how null
 * and sequence arguments are written, the entry and exit lines of a Method scope, and dropping the
 * process from the header when TraceOptions turns it off.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Alririo.Diagnostics
{
    public class TraceMTTests
    {
        [Fact]
        public void WritesLinesWithTheTimeHeader()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                // A null argument is written as "null".
                TraceMT.WriteLine("{0} {1}", null, 5);
                // The scope writes ">>>> Work([1, 2])" on entry and "<<<< Work()" when disposed.
                using (TraceMT.Method("Work", new[] { 1, 2 }))
                {
                    TraceOptions.Instance.Process = false;
                    TraceMT.WriteLine("without process");
                    TraceOptions.Instance.Process = true;
                }
                listener.Flush();
                var lines = writer.ToString().Split(Environment.NewLine);

                var line = lines.Single(l => l.EndsWith("] null 5"));
                // The header is "[yy/MM/dd HH:mm:ss.fff process:three digits]" before the message.
                Assert.Matches(@"^\[\d\d/\d\d/\d\d \d\d:\d\d:\d\d\.\d{3} " + TraceMT.Process + @":\d{3}\] null 5$", line);
                Assert.Contains(lines, l => l.EndsWith("] >>>> Work([1, 2])"));
                Assert.Contains(lines, l => l.EndsWith("] <<<< Work()"));
                // With Process off, only the time and the three digits remain in the header.
                Assert.Matches(@"^\[[^\]]* \d\d:\d\d:\d\d\.\d{3} \d{3}\] without process$", lines.Single(l => l.EndsWith("without process")));
                Assert.EndsWith("] null", TraceMT.Format((object)null));
            }
            finally
            {
                // Both the option and the listener list are global, so they are restored whatever
                // happens.
                TraceOptions.Instance.Process = true;
                Trace.Listeners.Remove(listener);
            }
        }
    }
}
