// Stands in for Windows.ApplicationModel.Background of the Windows Runtime: a task, its instance
// and deferral, as the background host hands them to an entry point.
namespace Windows.ApplicationModel.Background
{
    using System.Threading.Tasks;

    public delegate void BackgroundTaskCanceledEventHandler(IBackgroundTaskInstance sender, BackgroundTaskCancellationReason reason);

    public enum BackgroundTaskCancellationReason
    {
        Abort = 0,
        Terminating = 1,
        LoggingOff = 2,
        ServicingUpdate = 3,
        IdleTask = 4,
        Uninstall = 5,
        ConditionLoss = 6,
        SystemPolicy = 7,
        QuietHoursEntered = 8,
        ExecutionTimeExceeded = 9,
        ResourceRevocation = 10,
        EnergySaver = 11,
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
}
