/*
 * Tests that Utils.Swap, given two variables by ref, leaves each holding the value the other had.
 */
using Xunit;

namespace Utilities.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void SwapExchangesTheCallersReferences()
        {
            object first = "a", second = "b";
            Utils.Swap(ref first, ref second);
            // first started as "a" and second as "b", so after the swap the pair must read "b",
            // "a".
            Assert.Equal(new object[] { "b", "a" }, new[] { first, second });
        }
    }
}
