/*
 * Covers small helpers: readable generic type names, URI path and query edits, the Ref value
 * wrapper, progress completion, bounded random doubles and turning an action into a predicate.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Alririo
{
    public class SmallValuesTests
    {
        [Fact]
        public void TypeNames()
        {
            Assert.Equal("List[Int32]", typeof(List<int>).GetSmartName());
            Assert.Equal("Dictionary[String, List[Int32]]", TypeEx.GetSmartName<Dictionary<string, List<int>>>());
            Assert.Equal("Dictionary[,]", typeof(Dictionary<,>).GetSmartName());
            Assert.Equal("String", typeof(string).GetSmartName());
            // A nested type is named by its own name only, without the enclosing List.
            Assert.Equal("Enumerator[Int32]", typeof(List<int>.Enumerator).GetSmartName());
        }

        [Fact]
        public void Uris()
        {
            Assert.Equal("svc/x", new Uri("http://host/svc/x/").ServiceName());
            var parameters = new Dictionary<string, string> { ["a b"] = "1&2", ["c"] = "3" };
            // Keys and values are escaped, a space as %20 and & as %26, and the trailing empty '?'
            // gets no stray separator.
            Assert.Equal("http://host/p?a%20b=1%262&c=3", new Uri("http://host/p?").AppendParametersToQueryString(parameters).AbsoluteUri);
            Assert.Equal("http://host/p?x=1&c=3", new Uri("http://host/p?x=1").AppendParametersToQueryString(new Dictionary<string, string> { ["c"] = "3" }).AbsoluteUri);
            // Changing the port also drops the query string.
            Assert.Equal("http://host:81/p", new Uri("http://host:80/p?q=1").WithPort(81).AbsoluteUri);
            var uri = new Uri("http://host:81/p");
            Assert.Same(uri, uri.WithPort(81));
        }

        [Fact]
        public void SmallValuesAndDelegates()
        {
            var value = Ref.Create(5);
            Assert.True(value.Equals(5));
            Assert.True(value == new Ref<int>(5));
            Assert.False(value == null);
            value.Value = 6;
            Assert.NotEqual(new Ref<int>(5), value);
            // The hash follows the current Value, so it changes after the assignment above.
            Assert.Equal(new Ref<int>(6).GetHashCode(), value.GetHashCode());

            Assert.True(ProgressInfo.Empty.Completed);
            Assert.False(new ProgressInfo(1, 2).Completed);
            Assert.True((new ProgressInfo(1, 2) with { Count = 2 }).Completed);

            // A fixed seed keeps the hundred draws repeatable.
            var random = new Random(1);
            for (var i = 0; i < 100; i++)
            {
                var number = random.NextDouble(2.0, 3.0);
                Assert.InRange(number, 2.0, 3.0);
            }

            var ran = false;
            // AsPredicate runs the action and then returns the supplied constant.
            Assert.True(new Action(() => ran = true).AsPredicate(true)());
            Assert.True(ran);
        }
    }
}
