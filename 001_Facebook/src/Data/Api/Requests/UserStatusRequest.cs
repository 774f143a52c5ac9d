/*
 * Points the request at the user's posts path under version "v2.2", asking only for the fields
 * UserStatus lists.
 */
using Facebook.Core;
using Facebook.Data.Models;
using Facebook.Data.Api.FQL;

namespace Facebook.Data.Api.Requests
{
    internal class UserStatusRequest : RestRequestBase<UserStatusResponse>
    {
        public UserStatusRequest(ApiCore apiBase, FbId userId)
        {
            Query = apiBase.CreateUri($"{userId.Value}/posts?fields={UserStatus.FieldList()}", null, "v2.2");
        }
    }
}
