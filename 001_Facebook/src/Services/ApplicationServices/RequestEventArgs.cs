using System;

namespace Facebook.Services.ApplicationServices
{
    /// <summary>
    /// Carries the id of the queued request an event refers to.
    /// </summary>
    internal class RequestEventArgs : EventArgs
    {
        public RequestEventArgs(Guid requestId)
        {
            this.RequestId = requestId;
        }

        public Guid RequestId { get; private set; }
    }
}
