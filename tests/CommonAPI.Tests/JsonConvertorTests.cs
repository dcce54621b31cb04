/*
 * JsonConvertor.GetErrorMessage: the message of an error body, or its fallbacks.
 */
using Xunit;

namespace CommonAPI.Tests
{
    public class JsonConvertorTests
    {
        /// <summary>
        /// The four cases cover error.message read from a JSON body, JSON with no error object,
        /// text that is not JSON and is returned as it is, and a whitespace-only body.
        /// </summary>
        [Theory]
        [InlineData("{\"error\":{\"code\":\"Forbidden\",\"message\":\"Access denied\"}}", "Access denied")]
        [InlineData("{\"value\":[]}", "Unknown error")]
        [InlineData("Bad Gateway", "Bad Gateway")]
        [InlineData("  ", "Empty error response")]
        public void GetErrorMessageReadsTheMessageOrFallsBack(string body, string expected)
        {
            Assert.Equal(expected, JsonConvertor.GetErrorMessage(body));
        }
    }
}
