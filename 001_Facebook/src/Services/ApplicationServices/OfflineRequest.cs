using System;

namespace Facebook.Services.ApplicationServices
{
    /// <summary>
    /// A request the app saved while offline, to be sent later.
    /// </summary>
    internal class OfflineRequest
    {
        public Guid Id { get; set; }
    }
}
