using Facebook.Data.Models;

namespace Facebook.Data.Api.Requests
{
    internal class FriendsRequest : RestRequestBase<DataResponse<Friend>>
    {
        public FriendsRequest(ApiCore apiBase)
        {
            Query = apiBase.CreateUri($"me/friends?fields={Friend.FieldList()}", null, "v2.2");
        }
    }
}
