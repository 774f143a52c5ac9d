using System;

namespace Facebook.Data.Api
{
    /// <summary>
    /// A request read with GET, answered as T.
    /// </summary>
    internal abstract class RestRequestBase<T>
    {
        public Uri Query { get; protected set; }
    }
}
