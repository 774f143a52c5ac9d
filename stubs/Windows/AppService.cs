// Stands in for Windows.ApplicationModel.AppService and Windows.Foundation.Collections of the
// Windows Runtime: a connection whose other end is a handler that the host plugs in.
namespace Windows.Foundation.Collections
{
    using global::System.Collections.Generic;

    public sealed class ValueSet : Dictionary<string, object>
    {
    }
}

namespace Windows.ApplicationModel.AppService
{
    using global::System;
    using global::System.Threading.Tasks;
    using Windows.Foundation.Collections;

    public enum AppServiceResponseStatus
    {
        Success = 0,
        Failure = 1,
    }

    public sealed class AppServiceResponse
    {
        internal AppServiceResponse(AppServiceResponseStatus status, ValueSet message)
        {
            this.Status = status;
            this.Message = message;
        }

        public AppServiceResponseStatus Status { get; private set; }

        public ValueSet Message { get; private set; }
    }

    public sealed class AppServiceConnection
    {
        private readonly Func<ValueSet, Task<ValueSet>> otherEnd;

        /// <param name="otherEnd">The app at the other end: answers each message, or null for a failure.</param>
        public AppServiceConnection(Func<ValueSet, Task<ValueSet>> otherEnd)
        {
            this.otherEnd = otherEnd;
        }

        public async Task<AppServiceResponse> SendMessageAsync(ValueSet message)
        {
            ValueSet answer = await this.otherEnd(message).ConfigureAwait(false);
            return new AppServiceResponse(answer != null ? AppServiceResponseStatus.Success : AppServiceResponseStatus.Failure, answer ?? new ValueSet());
        }
    }

    public sealed class AppServiceTriggerDetails
    {
        public AppServiceTriggerDetails(AppServiceConnection connection)
        {
            this.AppServiceConnection = connection;
        }

        public AppServiceConnection AppServiceConnection { get; private set; }
    }
}

namespace System
{
    using global::System.Threading;
    using global::System.Threading.Tasks;

    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<T> AsTask<T>(this Task<T> operation, CancellationToken cancellationToken)
        {
            return operation.WaitAsync(cancellationToken);
        }
    }
}
