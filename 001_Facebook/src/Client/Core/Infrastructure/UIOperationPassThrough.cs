using Facebook.Client.Services.Infrastructure;

namespace Facebook.Client.Core.Infrastructure
{
    /// <summary>
    /// UI operations where there is no UI: a background task.
    /// </summary>
    internal class UIOperationPassThrough : IUIOperations
    {
    }
}
