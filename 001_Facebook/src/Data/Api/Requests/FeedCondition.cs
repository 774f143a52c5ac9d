/*
 * Builds the trailing filter-and-limit clause for feed queries from a paging token, a load
 * direction and a row limit. Each method adds an "AND field op token" fragment only when the token
 * is non-empty, and then appends LIMIT. Backwards compares with ">" and any other direction with
 * "<". The three methods differ in the field they compare and in how the token and the leading
 * space are written.
 */
namespace Facebook.Data.Api.Requests
{
    using Facebook.Core;

    internal static class FeedCondition
    {
        /// <summary>
        /// Example: token "1400000000", Backwards, limit 25 gives "AND created_time &gt; 1400000000
        /// LIMIT 25". A null or empty token gives just "LIMIT 25".
        /// </summary>
        public static string GetCreatedDateCondition(string token, FeedLoadDirection requestDirection, int limit)
        {
            string condition = string.Empty;

            if (!string.IsNullOrEmpty(token))
            {
                condition = requestDirection == FeedLoadDirection.Backwards ? "AND created_time >" : "AND created_time <";
            }

            // The condition is still empty only when the token was null or empty, so this branch
            // returns the limit alone.
            if (string.IsNullOrWhiteSpace(condition))
            {
                condition = "LIMIT " + limit;
            }
            else
            {
                condition = string.Format("{0} {1} LIMIT {2}", condition, token, limit);
            }

            return condition;
        }

        public static string GetUpdatedDateCondition(string token, FeedLoadDirection requestDirection, int limit)
        {
            string condition = string.Empty;

            if (!string.IsNullOrEmpty(token))
            {
                condition = requestDirection == FeedLoadDirection.Backwards ? "AND updated_time >" : "AND updated_time <";
            }

            if (string.IsNullOrWhiteSpace(condition))
            {
                // Unlike the other two methods, this limit-only result starts with a space, giving
                // " LIMIT 25" for limit 25.
                condition = " LIMIT " + limit;
            }
            else
            {
                condition = string.Format("{0} {1} LIMIT {2}", condition, token, limit);
            }

            return condition;
        }

        public static string GetViewTimePositionCondition(string token, FeedLoadDirection requestDirection, int limit)
        {
            string condition = string.Empty;

            // Here the token is wrapped in single quotes, while the other methods insert it bare.
            // Placeholder {1} takes the operator and {0} the token, so token "abc", Forwards,
            // limit 10 gives "AND view_time_position < 'abc' LIMIT 10".
            if (!string.IsNullOrEmpty(token))
            {
                condition = string.Format(
                    "AND view_time_position {1} '{0}'",
                    token,
                    requestDirection == FeedLoadDirection.Backwards ? ">" : "<");
            }

            if (string.IsNullOrWhiteSpace(condition))
            {
                condition = "LIMIT " + limit;
            }
            else
            {
                condition = string.Format("{0} LIMIT {1}", condition, limit);
            }

            return condition;
        }
    }
}
