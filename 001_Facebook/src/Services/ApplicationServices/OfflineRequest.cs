using System;
using System.Collections.Generic;

namespace Facebook.Services.ApplicationServices
{
    /// <summary>
    /// A request the app saved while offline: a form to post to an API path later.
    /// </summary>
    internal class OfflineRequest
    {
        public Guid Id { get; set; }

        public string Path { get; set; }

        public Dictionary<string, string> Form { get; set; }
    }
}
