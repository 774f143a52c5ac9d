namespace Facebook.Client.Core.Infrastructure
{
    /// <summary>
    /// What the main app calls to register the background tasks and to remove them.
    /// </summary>
    internal interface IInitializeTasksClass
    {
        void Initialize();

        void UnregisterTasks();
    }
}
