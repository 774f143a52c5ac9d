using Facebook.Data;

namespace Facebook.Client.Core.Infrastructure
{
    /// <summary>
    /// The app's services, its data services and the current user, for one task or app run.
    /// </summary>
    internal class CommonLocator : ILocator
    {
        public CommonLocator()
        {
            this.Injector = new Injector();
            this.CurrentUser = new CurrentUser();
            this.Data = new DataServicesLocator(this);
        }

        public CommonApplicationServicesLocator AppServices { get; protected set; }

        public DataServicesLocator Data { get; private set; }

        public ICurrentUser CurrentUser { get; private set; }

        public Injector Injector { get; private set; }
    }
}
