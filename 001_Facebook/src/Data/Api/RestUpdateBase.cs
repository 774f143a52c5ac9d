using System;
using System.Collections.Generic;

namespace Facebook.Data.Api
{
    /// <summary>
    /// A request sent with POST and a form body. For a multi-query, ResponseTypes names the result
    /// sets to read into T.
    /// </summary>
    internal abstract class RestUpdateBase<T> : RestRequestBase<T>
    {
        public Dictionary<string, Type> ResponseTypes { get; protected set; }

        public string Body { get; private set; }

        protected void SetBody(string body)
        {
            this.Body = body;
        }
    }
}
