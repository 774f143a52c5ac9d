namespace TaskHost
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Facebook.SocialIntegration;
    using Windows.Foundation.Collections;

    /// <summary>
    /// Plays the People app at the other end of the social feed provider's app service: answers
    /// each GetNextOperation with the next op, then GoodBye (or holds that answer back), and keeps
    /// every OperationResult it gets.
    /// </summary>
    public sealed class PeopleApp
    {
        private readonly Queue<string> operations;
        private readonly string userId;
        private readonly bool holdBackGoodBye;
        /// <summary>
        /// Ids start at 1; GoodBye alone is sent with 0.
        /// </summary>
        private uint nextOperationId = 1;

        /// <param name="operations">home, home-more, contact:&lt;id&gt;, contact-more:&lt;id&gt;, dashboard:&lt;id&gt;</param>
        /// <param name="userId">The signed-in user's id, the owner of the home feed.</param>
        public PeopleApp(IEnumerable<string> operations, string userId, bool holdBackGoodBye)
        {
            this.operations = new Queue<string>(operations);
            this.userId = userId;
            this.holdBackGoodBye = holdBackGoodBye;
        }

        public List<string> Results { get; } = new List<string>();

        public Task<ValueSet> Answer(ValueSet message)
        {
            // The value must be a boxed uint; a boxed value of any other type makes the unboxing
            // cast throw.
            if ((uint)message["Type"] == (uint)SocialAppContractPayloadType.OperationResult)
            {
                string result = $"OperationResult {message["OperationId"]}: {message["ErrorCode"]}";
                Console.WriteLine(result);
                this.Results.Add(result);
                // An empty set acknowledges the result without using up an operation.
                return Task.FromResult(new ValueSet());
            }

            if (this.operations.Count == 0)
            {
                // The held-back answer never completes, so the other side waits until it is
                // cancelled.
                return this.holdBackGoodBye ? new TaskCompletionSource<ValueSet>().Task : Task.FromResult(Operation(SocialAppContractPayloadType.GoodBye, 0, string.Empty, false));
            }

            // Split at the first colon only, so an id may hold colons: "contact:a:b" gives owner
            // "a:b".
            string[] op = this.operations.Dequeue().Split(':', 2);
            // Without an id, as in "home", the owner is the signed-in user.
            string owner = op.Length > 1 ? op[1] : this.userId;
            // The id is used up before the name is checked, so an unknown op that throws still
            // consumes one.
            uint id = this.nextOperationId++;
            Console.WriteLine($"Operation {id}: {string.Join(":", op)}");
            switch (op[0])
            {
                case "home":
                case "home-more":
                    // Only the -more variants set IsFetchMore; dashboard never does.
                    return Task.FromResult(Operation(SocialAppContractPayloadType.DownloadHomeFeedOperation, id, owner, op[0] == "home-more"));
                case "contact":
                case "contact-more":
                    return Task.FromResult(Operation(SocialAppContractPayloadType.DownloadContactFeedOperation, id, owner, op[0] == "contact-more"));
                case "dashboard":
                    return Task.FromResult(Operation(SocialAppContractPayloadType.DownloadDashboardFeedOperation, id, owner, false));
                default:
                    throw new ArgumentException("Unknown operation: " + op[0]);
            }
        }

        private static ValueSet Operation(SocialAppContractPayloadType type, uint operationId, string owner, bool fetchMore)
        {
            return new ValueSet { { "Type", (uint)type }, { "OperationId", operationId }, { "OwnerRemoteId", owner }, { "IsFetchMore", fetchMore } };
        }
    }
}
