/*
 * Registers and removes the app's push, notification-action and keep-alive background tasks by
 * name, and sets up the service locator for code running in the background. Initialize checks or
 * requests background access, skips registration when AppMigrationService reports the Facebook app
 * installed, and otherwise calls the three registration helpers. Each helper returns an existing
 * registration with its name and builds a new one only when none exists, so repeated calls do not
 * add duplicates. BackgroundLocator plugs in BackgroundApplicationServicesLocator, which registers
 * fakes and background-specific services.
 */
namespace Facebook.BackgroundTasks.Infrastructure
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Windows.ApplicationModel.Background;

#pragma warning disable 618
    using Facebook.Client.Core;
    using Facebook.Client.Core.Infrastructure;
    using Facebook.Client.Core.PlatformServices;
    using Core.Infrastructure;
    using Core.Logging;
    using Core.PlatformServices;
    using Services.ApplicationServices.Interfaces;
    using Services.FBServices.Interfaces;
    using Services.PlatformServices.Mock;
#pragma warning restore 618

    internal sealed class InitializeTasks2 : IInitializeTasksClass
    {
        /// <summary>
        /// These names are the only key used to find registrations in AllTasks, so registration,
        /// lookup and removal must all use the same strings; InstallTask.UnRegisterTasks repeats
        /// the push name as a literal.
        /// </summary>
        private const string PushTaskName = "Push Notification Task";
        private const string NotificationActionTaskName = "Notification Action Task";
        private const string KeepAliveTaskName = "Keep Notification Channel Alive Task";

        /// <summary>
        /// Each lookup takes the first registration with that name, so only one registration per
        /// name is removed; Unregister(true) also cancels an instance of that task that is running
        /// at the time.
        /// </summary>
        public void UnregisterTasks()
        {
            var task = BackgroundTaskRegistration.AllTasks.Where(t => t.Value.Name == PushTaskName).Select(t => t.Value).FirstOrDefault();
            if (task != null)
            {
                task.Unregister(true);
            }

            task = BackgroundTaskRegistration.AllTasks.Where(t => t.Value.Name == KeepAliveTaskName).Select(t => t.Value).FirstOrDefault();
            if (task != null)
            {
                task.Unregister(true);
            }

            task = BackgroundTaskRegistration.AllTasks.Where(t => t.Value.Name == NotificationActionTaskName).Select(t => t.Value).FirstOrDefault();
            if (task != null)
            {
                task.Unregister(true);
            }
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await, and the caller cannot
        /// wait for the registrations or observe exceptions from them.
        /// </summary>
        public async void Initialize()
        {            
            var status = BackgroundExecutionManager.GetAccessStatus();

            // Access is requested only in these two states; any status other than Denied,
            // including one returned by the request, lets registration go ahead.
            if (status == BackgroundAccessStatus.Unspecified || status == BackgroundAccessStatus.Denied)
            {
                status = await BackgroundExecutionManager.RequestAccessAsync();
            }

            if (status != BackgroundAccessStatus.Denied)
            {
                var appMigrationService = new AppMigrationService();
                var isFacebookInstalled = await appMigrationService.IsFacebookAppInstalled();

                // When the other app is present nothing is registered here, and registrations that
                // already exist are left in place.
                if (!isFacebookInstalled)
                {
                    this.InitializeReceiveRawNotificationsBackgroundTask();
                    this.InitialiseChannelKeepAliveBackgroundTask();
                    this.InitialiseNotificationActionBackgroundTask();
                    Log.Write(LogPriority.Info, LogArea.Default, "Tasks have been initialised");
                }
                else
                {
                    Log.Write(LogPriority.Info, LogArea.Default, "Tasks have been ignored due to other app detected");
                }
            }
            else
            {
                Log.Write(LogPriority.Info, LogArea.Default, "Background Access has been denied");
            }
        }

        /// <summary>
        /// An existing registration is returned unchanged; otherwise NotificationActionTask2 is
        /// registered with a ToastNotificationActionTrigger so it runs when an action on a toast is
        /// invoked.
        /// </summary>
        private IBackgroundTaskRegistration InitialiseNotificationActionBackgroundTask()
        {
            bool taskRegistered = false;
            IBackgroundTaskRegistration task = BackgroundTaskRegistration.AllTasks.Where(t => t.Value.Name == NotificationActionTaskName).Select(t => t.Value).FirstOrDefault();
            if (task != null)
            {
                taskRegistered = true;
            }

            if (!taskRegistered)
            {
                var notificationActionBuilder = new BackgroundTaskBuilder();
                notificationActionBuilder.Name = NotificationActionTaskName;
                notificationActionBuilder.TaskEntryPoint = typeof(NotificationActionTask2).FullName;
                notificationActionBuilder.SetTrigger(new ToastNotificationActionTrigger());
                task = notificationActionBuilder.Register();
            }

            return task;
        }

        /// <summary>
        /// Same pattern as the notification-action helper: PushNotificationTask2 is registered with
        /// a PushNotificationTrigger only when no task named PushTaskName exists.
        /// </summary>
        private IBackgroundTaskRegistration InitializeReceiveRawNotificationsBackgroundTask()
        {
            bool taskRegistered = false;
            IBackgroundTaskRegistration task = BackgroundTaskRegistration.AllTasks.Where(t => t.Value.Name == PushTaskName).Select(t => t.Value).FirstOrDefault();
            if (task != null)
            {
                taskRegistered = true;
            }

            if (!taskRegistered)
            {
                var pushBuilder = new BackgroundTaskBuilder();
                pushBuilder.Name = PushTaskName;
                pushBuilder.TaskEntryPoint = typeof(PushNotificationTask2).FullName;
                pushBuilder.SetTrigger(new PushNotificationTrigger());
                task = pushBuilder.Register();
            }

            return task;
        }

        private IBackgroundTaskRegistration InitialiseChannelKeepAliveBackgroundTask()
        {
            bool taskRegistered = false;
            IBackgroundTaskRegistration task = BackgroundTaskRegistration.AllTasks.Where(t => t.Value.Name == KeepAliveTaskName).Select(t => t.Value).FirstOrDefault();
            if (task != null)
            {
                taskRegistered = true;
            }

            // Repeats every 360 minutes because oneShot is false, and runs only while the internet
            // is available. Trigger and condition are created on every call but used only for a
            // new registration, so an existing task keeps the trigger it was registered with.
            var trigger = new TimeTrigger(360, false);
            var condition = new SystemCondition(SystemConditionType.InternetAvailable);

            if (!taskRegistered)
            {
                var keepAliveBuilder = new BackgroundTaskBuilder();
                keepAliveBuilder.Name = KeepAliveTaskName;
                keepAliveBuilder.TaskEntryPoint = typeof(KeepChannelAliveTask).FullName;
                keepAliveBuilder.AddCondition(condition);
                keepAliveBuilder.SetTrigger(trigger);
                task = keepAliveBuilder.Register();
            }

            return task;
        }
    }

    /// <summary>
    /// The locator builds its application services with itself as the parent; the log file name
    /// defaults to "Background".
    /// </summary>
    internal class BackgroundLocator : CommonLocator
    {
        public BackgroundLocator(string logFileName = "Background")
        {
            this.AppServices = new BackgroundApplicationServicesLocator(this, logFileName);
        }
    }

    internal class BackgroundApplicationServicesLocator : CommonApplicationServicesLocator
    {
        /// <summary>
        /// The factories are lambdas, so Locator and AppServices properties are read when a service
        /// is resolved, not when it is registered. Logout and polling resolve to fakes and UI
        /// operations to a pass-through.
        /// </summary>
        public BackgroundApplicationServicesLocator(ILocator parentLocator, string logFileName) : base(parentLocator)
        {
  
            this.Locator.Injector.RegisterFactoryMethod<ILogoutService>(() => new LogoutFake());
            this.Locator.Injector.RegisterFactoryMethod<IPollingService>(() => new PollingServiceFake());
            this.Locator.Injector.RegisterFactoryMethod<IUriResolver>(() => new DefaultUriResolver());
            this.Locator.Injector.RegisterFactoryMethod<Client.Services.Infrastructure.IUIOperations>(() => new UIOperationPassThrough());
            // Navigation is assembled from other services on the same locator, so those services
            // must be resolvable when navigation is first requested.
            this.Locator.Injector.RegisterFactoryMethod<Client.Services.Infrastructure.INavigationService>(() => new CommonNavigation(this.Locator, this.Locator.AppServices.AppLifecycleNotificationService, this.Locator.AppServices.StorageService, this.Locator.AppServices.UriResolver, this.Locator.AppServices.DeviceHelper));
            // Both sync services get true for the isBackground argument and null for their last
            // argument; the social integration service is wrapped in Lazy so it is looked up only
            // when first used.
            this.Locator.Injector.RegisterFactoryMethod<IContactSyncService>(() => new ContactSyncService(/*isBackground*/true,
                this.Locator.CurrentUser,
                this.Locator.AppServices.UIOperations,
                this.Locator.Data.RestApi,
                this.Locator.Data.ProfileApi,
                this.Locator.AppServices.BirthdaySync,
                this.StorageService,
                this.SettingsService,
                new Lazy<ISocialIntegrationSetupService>(() => this.Locator.AppServices.SocialIntegrationSetup),
                null));
            this.Locator.Injector.RegisterFactoryMethod<ICalendarSyncService>(() => new CalendarSyncService(/*isBackground*/true, this.Locator.Data.EventApi, this.SettingsService, this.Locator.CurrentUser, this.StorageService, null));
            // The logger writes to the given file name and records every log area and priority.
            this.Locator.Injector.RegisterFactoryMethod(() => new FacebookLogger(this.Locator.AppServices.VersionNumberHelper, logFileName, LogArea.All, LogPriority.All));
        }
    }
}
