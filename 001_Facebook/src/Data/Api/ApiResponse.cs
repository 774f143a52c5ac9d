using System;
using System.Net;

namespace Facebook.Data.Api
{
    /// <summary>
    /// The outcome of an API call: the response read, or the exception that stopped it.
    /// </summary>
    internal class ApiResponse<T>
    {
        public ApiResponse(T response, Exception exception, HttpStatusCode statusCode, string etag)
        {
            this.Response = response;
            this.Exception = exception;
            this.StatusCode = statusCode;
            this.Etag = etag;
        }

        public T Response { get; private set; }

        public Exception Exception { get; private set; }

        public HttpStatusCode StatusCode { get; private set; }

        public string Etag { get; private set; }

        public bool HasResponse
        {
            get { return this.Response != null; }
        }
    }
}
