/*
 * Writes trace lines through System.Diagnostics.Trace, each prefixed by a bracketed header of
 * local time and managed thread id, plus process name and id when TraceOptions.Instance.Process is
 * set. Method writes an entry line with its arguments and returns a disposable that writes the
 * matching exit line, so a call can be wrapped in a using block. Header is rebuilt on every write,
 * so changing the option affects the next line.
 */
using Alririo.Collections;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;

namespace Alririo.Diagnostics
{
    [SuppressMessage("Microsoft.Design", "CA1065")]
    public static class TraceMT
    {
        public static readonly string ProcessName = Assembly.GetEntryAssembly()?.GetName().Name ?? "unknown";
        /// <summary>
        /// Zero-padded to five digits, so id 42 prints as 00042; longer ids print in full.
        /// </summary>
        public static readonly string ProcessId = $"{System.Diagnostics.Process.GetCurrentProcess().Id:00000}";
        public static readonly string Process = $"{ProcessName}:{ProcessId}";

        public static string Format() { return $"[{Header}]"; }
        public static string Format(object arg1) { return $"[{Header}] {arg1.ToStringEx()}"; }
        public static string Format(string message) { return $"[{Header}] {message}"; }
        /// <summary>
        /// Arguments go through ToStringEx before string.Format, so placeholders receive strings
        /// and numeric format specifiers such as N2 no longer change the output.
        /// </summary>
        public static string Format(string format, params object[] args) { return $"[{Header}] {string.Format(format, args.Select(arg => arg.ToStringEx()).ToArray())}"; }

        public static void Write(object arg1) { Trace.Write(Format(arg1)); }
        public static void Write(string message) { Trace.Write(Format(message)); }
        public static void Write(string format, params object[] args) { Trace.Write(Format(format, args)); }

        public static void WriteLine() { Trace.WriteLine(Format()); }
        public static void WriteLine(object arg1) { Trace.WriteLine(Format(arg1)); }
        public static void WriteLine(string message) { Trace.WriteLine(Format(message)); }
        public static void WriteLine(string format, params object[] args) { Trace.WriteLine(Format(format, args)); }

        [Obsolete("Use Method instead")]
        public static IDisposable Class(string className, params object[] args) { return Method(className, args); }

        public static IDisposable Method(string className, string methodName, params object[] args) { return Method($"{className}.{methodName}", args); }
        public static IDisposable Method(string methodName, params object[] args)
        {
            // Arguments are rendered with ToStringInline and joined by commas; the exit line
            // always shows empty parentheses.
            WriteLine($">>>> {methodName}({string.Join(", ", args.Select(arg => arg.ToStringInline()))})");
            return Disposable.Create(() => { WriteLine($"<<<< {methodName}()"); });
        }

        /// <summary>
        /// Padded to three digits, so thread 7 prints as 007.
        /// </summary>
        public static string Thread => $"{Environment.CurrentManagedThreadId:000}";
        /// <summary>
        /// Local time with a two-digit year and millisecond precision.
        /// </summary>
        public static string Time => DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff");
        public static string TimeProcessIdAndThread => $"{Time} {ProcessId}:{Thread}";
        public static string TimeProcessAndThread => $"{Time} {Process}:{Thread}";
        public static string TimeAndThread => $"{Time} {Thread}";
        public static string Header => TraceOptions.Instance.Process ? TimeProcessAndThread : TimeAndThread;
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class TraceOptions
    {
        [JsonProperty] public bool RxSubscription { get; set; } = true;
        [JsonProperty] public bool RxCompletion { get; set; } = true;
        [JsonProperty] public bool Process { get; set; } = true;
        /// <summary>
        /// A shared, replaceable settings object read by Header on every write; changing it affects
        /// all later trace lines in the process.
        /// </summary>
        public static TraceOptions Instance = new TraceOptions();
    }
}
