/*
 * Builds API wrappers and data loaders on demand over one shared REST client. Every property
 * creates a new object each time it is read, bound to the locator's current user at that moment.
 * Callers should therefore keep the instance they need rather than reading the property
 * repeatedly.
 */
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Services.ApplicationServices;

namespace Facebook.Client.Core.Infrastructure
{
    /// <summary>
    /// The API wrappers and data loaders, all for the locator's current user.
    /// </summary>
    internal class DataServicesLocator
    {
        private readonly ILocator locator;

        public DataServicesLocator(ILocator locator)
        {
            this.locator = locator;
            // The single RestApiLite that every wrapper built here shares.
            this.RestApi = new RestApiLite(new NetworkService(), null);
        }

        public RestApiLite RestApi { get; private set; }

        public ProfileApi ProfileApi
        {
            get { return new ProfileApi(this.RestApi, this.locator.CurrentUser); }
        }

        public EventApi EventApi
        {
            get { return new EventApi(this.RestApi, this.locator.CurrentUser); }
        }

        public FacebookApi FacebookApi
        {
            get { return new FacebookApi(this.RestApi, this.locator.CurrentUser); }
        }

        public FriendsService FriendsService
        {
            // Each read also builds a fresh FacebookApi underneath.
            get { return new FriendsService(this.FacebookApi); }
        }

        public EventDataLoader EventDataLoader
        {
            get { return new EventDataLoader(this.EventApi); }
        }

        public FacebookDataLoader FacebookDataLoader
        {
            get { return new FacebookDataLoader(this.FacebookApi); }
        }
    }
}
