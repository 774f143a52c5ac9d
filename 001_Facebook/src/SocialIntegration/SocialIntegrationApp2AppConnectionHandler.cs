/*
 * Speaks a small key/value message protocol over an app service connection. GetNextOperation sends
 * a request for work and decodes the reply into an OperationResponse, or returns null when the
 * reply is unusable. SendOperationResult reports an operation's outcome back by its id. Each
 * outgoing message is built by one of the two static helpers and carries the packed contract
 * version and a payload type under fixed keys. The handler holds only the connection it was given,
 * so the caller pairs each result with its operation through the operation id.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace Facebook.SocialIntegration
{
    class SocialIntegrationApp2AppConnectionHandler
    {
        const short SocialAppContractMajorVersion = 1;

        const short SocialAppContractMinorVersion = 0;

        const string SocialContractVersion = "Version";

        const string SocialContractType = "Type";

        const string SocialContractFetchMore = "IsFetchMore";

        const string SocialContractOperationId = "OperationId";

        const string SocialContractErrorCode = "ErrorCode";

        const string SocialContractOwnerRemoteId = "OwnerRemoteId";

        const string SocialContractLastFeedItemTimestamp = "LastFeedItemTimestamp";

        /// <summary>
        /// Packs major into the high 16 bits and minor into the low 16: with 1 and 0 this is 1
        /// &lt;&lt; 16 | 0 = 65536.
        /// </summary>
        const uint SocialAppContractVersion = SocialAppContractMajorVersion << 16 | SocialAppContractMinorVersion;

        AppServiceConnection connection;

        public SocialIntegrationApp2AppConnectionHandler(AppServiceConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Cancelling the source makes the awaited send throw instead of returning null, so callers
        /// see cancellation as an exception.
        /// </summary>
        public async Task<OperationResponse> GetNextOperation(CancellationTokenSource cancellationTokenSource)
        {
            OperationResponse operation = null;

            var response = await this.connection.SendMessageAsync(GenerateNextOperationRequestMessage()).AsTask(cancellationTokenSource.Token);

            // A null reply, a non-success status, or a missing type, id or owner key all yield
            // null instead of throwing; the fetch-more key is optional and defaults to false.
            if (response != null &&
                response.Status == AppServiceResponseStatus.Success &&
                response.Message.ContainsKey(SocialContractType) &&
                response.Message.ContainsKey(SocialContractOperationId) &&
                response.Message.ContainsKey(SocialContractOwnerRemoteId))
            {
                Debug.WriteLine("Received Operation Request");
                // These unboxing casts need exactly a boxed uint, uint and string; any other boxed
                // type throws InvalidCastException.
                uint payloadType = (uint)response.Message[SocialContractType];
                uint operationId = (uint)response.Message[SocialContractOperationId];
                string ownerRemoteId = (string)response.Message[SocialContractOwnerRemoteId];
                bool fetchMore = false;
                if (response.Message.ContainsKey(SocialContractFetchMore))
                {
                    fetchMore = (bool)response.Message[SocialContractFetchMore];
                }

                operation = new OperationResponse((SocialAppContractPayloadType)payloadType, operationId, ownerRemoteId, fetchMore);
            }

            return operation;
        }

        /// <summary>
        /// The value goes out under the ErrorCode key; the reply to this message is not inspected.
        /// </summary>
        public async Task SendOperationResult(uint operationId, uint value, CancellationTokenSource cancellationTokenSource)
        {
            await this.connection.SendMessageAsync(
             GenerateOperationResultMessage(operationId, value)).AsTask(cancellationTokenSource.Token);
        }

        private static ValueSet GenerateNextOperationRequestMessage()
        {
            ValueSet request = new ValueSet();
            request.Add(SocialIntegrationApp2AppConnectionHandler.SocialContractVersion, SocialIntegrationApp2AppConnectionHandler.SocialAppContractVersion);
            request.Add(SocialIntegrationApp2AppConnectionHandler.SocialContractType, (uint)SocialAppContractPayloadType.GetNextOperation);
            return request;
        }

        private static ValueSet GenerateOperationResultMessage(uint operationId, uint errorCode)
        {
            ValueSet request = new ValueSet();
            request.Add(SocialIntegrationApp2AppConnectionHandler.SocialContractVersion, SocialIntegrationApp2AppConnectionHandler.SocialAppContractVersion);
            request.Add(SocialIntegrationApp2AppConnectionHandler.SocialContractType, (uint)SocialAppContractPayloadType.OperationResult);
            request.Add(SocialIntegrationApp2AppConnectionHandler.SocialContractOperationId, operationId);
            request.Add(SocialIntegrationApp2AppConnectionHandler.SocialContractErrorCode, errorCode);
            return request;
        }
    }
}
