/*
 * Registers factories for the program's own application services in one injector and exposes every
 * service as a property that resolves through it. Factories run only on first resolution, and the
 * injector keeps each result, so a property returns the same instance until its type is registered
 * again. Some factories resolve other services through this class or build API wrappers through
 * the locator's data services, so those dependencies are created on demand and shared. Properties
 * whose type gets no factory in this constructor resolve only after other code registers one.
 */
using Facebook.Client.Core.PlatformServices;
using Facebook.Client.Services.Infrastructure;
using Facebook.Core.Helpers;
using Facebook.Core.Logging;
using Facebook.Core.PlatformServices;
using Facebook.Services.ApplicationServices;
using Facebook.Services.ApplicationServices.Interfaces;

namespace Facebook.Client.Core.Infrastructure
{
    /// <summary>
    /// The app's services, each resolved through the locator's injector. The program's own ones are
    /// registered here; a subclass registers the rest or replaces some.
    /// </summary>
    internal class CommonApplicationServicesLocator
    {
        public CommonApplicationServicesLocator(ILocator locator)
        {
            this.Locator = locator;
            Injector injector = locator.Injector;
            // The explicit type argument keys the factory under the interface. Without it, T would
            // be inferred as the concrete class and Resolve<IStorageService> would find no
            // factory. The same holds for the other interface-typed registrations.
            injector.RegisterFactoryMethod<IStorageService>(() => new AppDataStorageService(null, locator.CurrentUser));
            // Here T is inferred from the lambda, so these services are resolved by their concrete
            // class, as the properties below do.
            injector.RegisterFactoryMethod(() => new SettingsService());
            injector.RegisterFactoryMethod(() => new DeviceHelper());
            injector.RegisterFactoryMethod(() => new AppLifecycleNotificationService());
            injector.RegisterFactoryMethod(() => new VersionNumberHelper());
            injector.RegisterFactoryMethod(() => new BirthdaySyncService());
            injector.RegisterFactoryMethod<ISocialIntegrationSetupService>(() => new SocialIntegrationSetupService());
            // This lambda runs inside the injector's lock when PushNotificationService is first
            // resolved. Resolving StorageService from it works because the lock is re-entered on
            // the same thread, and it gets the shared storage instance. locator.Data.FacebookApi
            // builds a new wrapper at that moment.
            injector.RegisterFactoryMethod(() => new PushNotificationService(locator.CurrentUser, this.StorageService, locator.Data.FacebookApi));
            injector.RegisterFactoryMethod(() => new LockScreenHelper(this.StorageService, locator.Data.FacebookApi.Photos));
            injector.RegisterFactoryMethod<IOfflineRequestService>(() => new OfflineRequestService(this.StorageService));
            // Uses the resolved offline request service, so the uploader and the
            // OfflineRequestService property share one instance.
            injector.RegisterFactoryMethod<IOfflineRequestBackgroundUploadService>(() => new OfflineRequestBackgroundUploadService(this.OfflineRequestService, locator.Data.FacebookApi));
        }

        public ILocator Locator { get; private set; }

        public IStorageService StorageService
        {
            get { return this.Locator.Injector.Resolve<IStorageService>(); }
        }

        public SettingsService SettingsService
        {
            get { return this.Locator.Injector.Resolve<SettingsService>(); }
        }

        /// <summary>
        /// IUriResolver, IUIOperations, ICalendarSyncService, IContactSyncService, FacebookLogger
        /// and INavigationService get no factory in this constructor; resolving one before a
        /// registration exists throws KeyNotFoundException from the injector.
        /// </summary>
        public IUriResolver UriResolver
        {
            get { return this.Locator.Injector.Resolve<IUriResolver>(); }
        }

        public DeviceHelper DeviceHelper
        {
            get { return this.Locator.Injector.Resolve<DeviceHelper>(); }
        }

        public AppLifecycleNotificationService AppLifecycleNotificationService
        {
            get { return this.Locator.Injector.Resolve<AppLifecycleNotificationService>(); }
        }

        public IUIOperations UIOperations
        {
            get { return this.Locator.Injector.Resolve<IUIOperations>(); }
        }

        public BirthdaySyncService BirthdaySync
        {
            get { return this.Locator.Injector.Resolve<BirthdaySyncService>(); }
        }

        public ISocialIntegrationSetupService SocialIntegrationSetup
        {
            get { return this.Locator.Injector.Resolve<ISocialIntegrationSetupService>(); }
        }

        public VersionNumberHelper VersionNumberHelper
        {
            get { return this.Locator.Injector.Resolve<VersionNumberHelper>(); }
        }

        public ICalendarSyncService CalendarSync
        {
            get { return this.Locator.Injector.Resolve<ICalendarSyncService>(); }
        }

        public IContactSyncService ContactSync
        {
            get { return this.Locator.Injector.Resolve<IContactSyncService>(); }
        }

        public FacebookLogger FacebookLogger
        {
            get { return this.Locator.Injector.Resolve<FacebookLogger>(); }
        }

        public PushNotificationService PushNotificationService
        {
            get { return this.Locator.Injector.Resolve<PushNotificationService>(); }
        }

        public LockScreenHelper LockScreenHelper
        {
            get { return this.Locator.Injector.Resolve<LockScreenHelper>(); }
        }

        public INavigationService NavigationService
        {
            get { return this.Locator.Injector.Resolve<INavigationService>(); }
        }

        public IOfflineRequestBackgroundUploadService OfflineRequestBackgroundUploadService
        {
            get { return this.Locator.Injector.Resolve<IOfflineRequestBackgroundUploadService>(); }
        }

        public IOfflineRequestService OfflineRequestService
        {
            get { return this.Locator.Injector.Resolve<IOfflineRequestService>(); }
        }
    }
}
