/*
 * Checks that SynonymsTable links a headword with its members in both directions, filters results
 * by a candidate list, writes its entries to Trace, and combines its own entries with those of a
 * fallback table.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Alririo.Collections.Generic
{
    public class SynonymsTableTests
    {
        [Fact]
        public void SynonymsOfHeadwordsAndMembers()
        {
            var table = new SynonymsTable<string>();
            table.Add("car", "auto", "motorcar");
            Assert.Equal(new[] { "auto", "motorcar" }, table.GetSynonyms("car").OrderBy(s => s));
            // A member's synonyms are the headword plus the other members, never the member
            // itself.
            Assert.Equal(new[] { "car", "motorcar" }, table.GetSynonyms("auto").OrderBy(s => s));
            // Only candidates that are synonyms are returned; "bike" is dropped.
            Assert.Equal(new[] { "car" }, table.GetSynonyms("auto", new[] { "car", "bike" }));
            Assert.True(table.AreSynonyms("auto", "car"));
            Assert.False(table.AreSynonyms("auto", "bike"));
            Assert.Empty(table.GetSynonyms("bike"));

            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            // Trace.Listeners is global, so the listener is removed in finally whatever happens.
            Trace.Listeners.Add(listener);
            try
            {
                table.Trace("cars");
                listener.Flush();
                // Each entry is written indented two spaces as "headword : [members]".
                Assert.Contains("  car : [auto, motorcar]", writer.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void FallbackSynonymsComeBackOnce()
        {
            var fallback = new SynonymsTable<string>();
            fallback.Add("car", "auto", "vehicle");
            var table = new SynonymsTable<string>(fallback);
            table.Add("car", "auto", "motorcar");
            // "auto" appears in both tables but is returned once, alongside "motorcar" from this
            // table and "vehicle" from the fallback.
            Assert.Equal(new[] { "auto", "motorcar", "vehicle" }, table.GetSynonyms("car").OrderBy(s => s));
            Assert.True(table.AreSynonyms("vehicle", "car"));
        }
    }
}
