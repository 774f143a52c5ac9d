using System;

namespace Facebook.Data.Api.FQL
{
    /// <summary>
    /// One query of a multi-query: its result set's name, its text and the type its rows are read as.
    /// </summary>
    internal class MultiQueryInfo
    {
        public string Key { get; set; }

        public string Query { get; set; }

        public Type Type { get; set; }
    }
}
