/*
 * Checks the paging clauses that FeedCondition builds from a token, a load direction and a limit.
 */
using Facebook.Core;
using Facebook.Data.Api.Requests;
using Xunit;

namespace Facebook.Tests
{
    public class FeedConditionTests
    {
        [Fact]
        public void ClausesPageByDirectionAndTokenKind()
        {
            // An empty or null token gives only the limit, with a leading space in the
            // updated-time case. Downward and Top page below the token with <, Backwards pages
            // above it with >, and the view time position is quoted.
            Assert.Equal("LIMIT 10", FeedCondition.GetCreatedDateCondition(string.Empty, FeedLoadDirection.Downward, 10));
            Assert.Equal("AND created_time < 1400000000 LIMIT 25", FeedCondition.GetCreatedDateCondition("1400000000", FeedLoadDirection.Downward, 25));
            Assert.Equal("AND created_time > 1400000000 LIMIT 25", FeedCondition.GetCreatedDateCondition("1400000000", FeedLoadDirection.Backwards, 25));
            Assert.Equal(" LIMIT 5", FeedCondition.GetUpdatedDateCondition(null, FeedLoadDirection.Top, 5));
            Assert.Equal("AND updated_time < 7 LIMIT 5", FeedCondition.GetUpdatedDateCondition("7", FeedLoadDirection.Top, 5));
            Assert.Equal("AND view_time_position > 'x' LIMIT 10", FeedCondition.GetViewTimePositionCondition("x", FeedLoadDirection.Backwards, 10));
            Assert.Equal("LIMIT 10", FeedCondition.GetViewTimePositionCondition(string.Empty, FeedLoadDirection.Backwards, 10));
        }
    }
}
