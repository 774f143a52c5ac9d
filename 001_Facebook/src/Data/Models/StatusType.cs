/*
 * Tags each status type with its lower-case name as a string; URL goes by link.
 */
using System.Runtime.Serialization;

namespace Facebook.Data.Models
{
    internal enum StatusType
    {
        [EnumMember(Value = "status")]
        Status,

        [EnumMember(Value = "link")]
        URL,

        [EnumMember(Value = "photo")]
        Photo,

        [EnumMember(Value = "video")]
        Video,

        [EnumMember(Value = "offer")]
        Offer
    }
}
