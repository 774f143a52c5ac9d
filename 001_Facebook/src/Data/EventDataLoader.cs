using Facebook.Data.Api;

namespace Facebook.Data
{
    internal class EventDataLoader
    {
        public EventDataLoader(EventApi eventApi)
        {
        }
    }
}
