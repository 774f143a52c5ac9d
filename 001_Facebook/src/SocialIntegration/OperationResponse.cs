/*
 * Holds one decoded operation request: which kind of work to do, its id for the reply, whose data
 * it concerns, and whether to fetch more.
 */
namespace Facebook.SocialIntegration
{
    class OperationResponse
    {
        public OperationResponse(SocialAppContractPayloadType payloadType, uint operationId, string ownerRemoteId, bool fetchMore)
        {
            PayloadType = payloadType;
            OperationId = operationId;
            OwnerRemoteId = ownerRemoteId;
            FetchMore = fetchMore;
        }
        public SocialAppContractPayloadType PayloadType { get; set; }
        public uint OperationId { get; set; }
        public string OwnerRemoteId { get; set; }
        public bool FetchMore { get; set; }
    }
}
