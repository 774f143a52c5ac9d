using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Facebook.Core
{
    /// <summary>
    /// Keeps only the properties that can be both read and written, so computed properties are
    /// neither stored nor read back.
    /// </summary>
    internal class ReadWritePropertiesContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            return base.CreateProperties(type, memberSerialization).Where(p => p.Readable && p.Writable).ToList();
        }
    }
}
