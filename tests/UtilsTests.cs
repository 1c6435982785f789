using System;
using System.Diagnostics;
using Go.Utils.Dispatchers;
using Xunit;

namespace Go.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void PolicyDispatcherRetriesWaitsAndRethrowsTheLastFailure()
        {
            var attempts = 0;
            var watch = Stopwatch.StartNew();
            var error = Assert.Throws<InvalidOperationException>(() => new PolicyDispatcher()
                .Retry(2)
                .WaitBeforeRetry(TimeSpan.FromMilliseconds(-100))
                .Execute(() => throw new InvalidOperationException("attempt " + ++attempts)));

            Assert.Equal(3, attempts);
            Assert.Equal("attempt 3", error.Message);
            Assert.True(watch.ElapsedMilliseconds >= 200);

            attempts = 0;
            var result = new PolicyDispatcher().Retry(5).Execute(() => ++attempts < 2 ? throw new Exception() : attempts);
            Assert.Equal(2, result);
        }
    }
}
