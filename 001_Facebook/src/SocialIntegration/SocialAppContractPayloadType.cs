/*
 * Names numeric payload type codes; each member has an explicit value, so adding or reordering
 * members leaves existing codes unchanged.
 */
using Windows.ApplicationModel.SocialInfo.Provider;
using Windows.Foundation.Collections;
using Windows.Storage.Streams;
using Facebook.Data.Api;
using Facebook.Core;

namespace Facebook.SocialIntegration
{
    enum SocialAppContractPayloadType
    {
        GetNextOperation = 16,
        DownloadHomeFeedOperation = 17,
        DownloadContactFeedOperation = 19,
        DownloadDashboardFeedOperation = 21,
        OperationResult = 128,
        GoodBye = 241,
    }
}
