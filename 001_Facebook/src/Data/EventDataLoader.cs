/*
 * Passes an invitation answer for an event straight to EventApi.Answer and returns its response
 * unchanged, so the caller checks that ApiResponse for errors.
 */
using System.Threading.Tasks;
using Facebook.Data.Api;
using Newtonsoft.Json.Linq;

namespace Facebook.Data
{
    internal class EventDataLoader
    {
        private readonly EventApi eventApi;

        public EventDataLoader(EventApi eventApi)
        {
            this.eventApi = eventApi;
        }

        /// <summary>
        /// Answers an invitation: attending, maybe or declined.
        /// </summary>
        public Task<ApiResponse<JObject>> AnswerInvitation(string eventId, string answer)
        {
            return this.eventApi.Answer(eventId, answer);
        }
    }
}
