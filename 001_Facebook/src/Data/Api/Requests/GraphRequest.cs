namespace Facebook.Data.Api.Requests
{
    /// <summary>
    /// Reads the given fields of a Graph API path.
    /// </summary>
    internal class GraphRequest<T> : RestRequestBase<T>
    {
        public GraphRequest(ApiCore apiBase, string path, string fields)
        {
            Query = apiBase.CreateUri($"{path}?fields={fields}", null, "v2.2");
        }
    }
}
