// Stands in for Windows.ApplicationModel.Background of the Windows Runtime: a task, its instance
// and deferral, as the background host hands them to an entry point; task registrations, kept in
// the System store (BackgroundTasks); background access, granted unless AccessDenied is set.
namespace Windows.ApplicationModel.Background
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;

    public delegate void BackgroundTaskCanceledEventHandler(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason);

    public enum BackgroundTaskCancellationReason
    {
        Abort = 0,
    }

    public interface IBackgroundTask
    {
        void Run(IBackgroundTaskInstance taskInstance);
    }

    public interface IBackgroundTaskInstance
    {
        event BackgroundTaskCanceledEventHandler Canceled;

        object TriggerDetails { get; }

        BackgroundTaskDeferral GetDeferral();
    }

    public sealed class BackgroundTaskDeferral
    {
        private readonly TaskCompletionSource<bool> completed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal Task Completed
        {
            get { return this.completed.Task; }
        }

        public void Complete()
        {
            this.completed.TrySetResult(true);
        }
    }

    /// <summary>
    /// The instance the background host hands to an entry point; the host waits on Completion and
    /// cancels through Cancel.
    /// </summary>
    public sealed class BackgroundTaskInstance : IBackgroundTaskInstance
    {
        private BackgroundTaskDeferral deferral;

        public BackgroundTaskInstance(object triggerDetails)
        {
            this.TriggerDetails = triggerDetails;
        }

        public event BackgroundTaskCanceledEventHandler Canceled;

        public object TriggerDetails { get; private set; }

        public bool DeferralTaken
        {
            get { return this.deferral != null; }
        }

        public Task Completion
        {
            get { return this.deferral == null ? Task.CompletedTask : this.deferral.Completed; }
        }

        public BackgroundTaskDeferral GetDeferral()
        {
            return this.deferral ?? (this.deferral = new BackgroundTaskDeferral());
        }

        public void Cancel(BackgroundTaskCancellationReason reason)
        {
            this.Canceled?.Invoke(this, reason);
        }
    }

    public abstract class XamlRenderingBackgroundTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            this.OnRun(taskInstance);
        }

        protected virtual void OnRun(IBackgroundTaskInstance taskInstance)
        {
        }
    }

    public enum BackgroundAccessStatus
    {
        Unspecified = 0,
        Denied = 3,
        AllowedSubjectToSystemPolicy = 5,
    }

    /// <summary>
    /// The user's answer is kept in the System store (BackgroundAccess), as Windows keeps it.
    /// </summary>
    public static class BackgroundExecutionManager
    {
        private const string Store = "BackgroundAccess";

        /// <summary>Set by the host or a test: the user denies background access.</summary>
        public static bool AccessDenied { get; set; }

        public static BackgroundAccessStatus GetAccessStatus()
        {
            return SystemStore.Read<Dictionary<string, BackgroundAccessStatus>>(Store).GetValueOrDefault("Status");
        }

        public static Task<BackgroundAccessStatus> RequestAccessAsync()
        {
            BackgroundAccessStatus status = AccessDenied ? BackgroundAccessStatus.Denied : BackgroundAccessStatus.AllowedSubjectToSystemPolicy;
            SystemStore.Update<Dictionary<string, BackgroundAccessStatus>>(Store, access => access["Status"] = status);
            return Task.FromResult(status);
        }
    }

    public interface IBackgroundTrigger
    {
    }

    public interface IBackgroundCondition
    {
    }

    public sealed class TimeTrigger : IBackgroundTrigger
    {
        public TimeTrigger(uint freshnessTime, bool oneShot)
        {
            this.FreshnessTime = freshnessTime;
            this.OneShot = oneShot;
        }

        public uint FreshnessTime { get; private set; }

        public bool OneShot { get; private set; }

        public override string ToString()
        {
            return $"TimeTrigger {this.FreshnessTime} minutes" + (this.OneShot ? ", one shot" : ", recurring");
        }
    }

    public sealed class PushNotificationTrigger : IBackgroundTrigger
    {
        public override string ToString()
        {
            return nameof(PushNotificationTrigger);
        }
    }

    public sealed class ToastNotificationActionTrigger : IBackgroundTrigger
    {
        public override string ToString()
        {
            return nameof(ToastNotificationActionTrigger);
        }
    }

    public enum SystemConditionType
    {
        InternetAvailable = 3,
    }

    public sealed class SystemCondition : IBackgroundCondition
    {
        public SystemCondition(SystemConditionType conditionType)
        {
            this.ConditionType = conditionType;
        }

        public SystemConditionType ConditionType { get; private set; }

        public override string ToString()
        {
            return this.ConditionType.ToString();
        }
    }

    public interface IBackgroundTaskRegistration
    {
        Guid TaskId { get; }

        string Name { get; }

        void Unregister(bool cancelTask);
    }

    public sealed class BackgroundTaskRegistration : IBackgroundTaskRegistration
    {
        internal const string Store = "BackgroundTasks";

        public Guid TaskId { get; set; }

        public string Name { get; set; }

        public string TaskEntryPoint { get; set; }

        public string Trigger { get; set; }

        public List<string> Conditions { get; set; } = new List<string>();

        public static IReadOnlyDictionary<Guid, IBackgroundTaskRegistration> AllTasks
        {
            get { return SystemStore.Read<List<BackgroundTaskRegistration>>(Store).ToDictionary(t => t.TaskId, t => (IBackgroundTaskRegistration)t); }
        }

        public void Unregister(bool cancelTask)
        {
            // cancelTask is ignored in this stub, which only drops the registration from the
            // BackgroundTasks store entry; Windows also cancels any running instance of the task
            // when it is true.
            SystemStore.Update<List<BackgroundTaskRegistration>>(Store, tasks => tasks.RemoveAll(t => t.TaskId == this.TaskId));
        }
    }

    public sealed class BackgroundTaskBuilder
    {
        private readonly List<string> conditions = new List<string>();
        private IBackgroundTrigger trigger;

        public string Name { get; set; }

        public string TaskEntryPoint { get; set; }

        public void SetTrigger(IBackgroundTrigger trigger)
        {
            this.trigger = trigger;
        }

        public void AddCondition(IBackgroundCondition condition)
        {
            this.conditions.Add(condition.ToString());
        }

        public BackgroundTaskRegistration Register()
        {
            BackgroundTaskRegistration registration = new BackgroundTaskRegistration
            {
                TaskId = Guid.NewGuid(),
                Name = this.Name,
                TaskEntryPoint = this.TaskEntryPoint,
                Trigger = this.trigger?.ToString(),
                Conditions = new List<string>(this.conditions)
            };
            SystemStore.Update<List<BackgroundTaskRegistration>>(BackgroundTaskRegistration.Store, tasks => tasks.Add(registration));
            return registration;
        }
    }
}
