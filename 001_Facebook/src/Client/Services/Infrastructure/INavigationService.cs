/*
 * Declares asynchronous navigation to a protocol link given as a Uri.
 */
using System;
using System.Threading.Tasks;

namespace Facebook.Client.Services.Infrastructure
{
    internal interface INavigationService
    {
        Task NavigateToProtocolLink(Uri link);
    }
}
