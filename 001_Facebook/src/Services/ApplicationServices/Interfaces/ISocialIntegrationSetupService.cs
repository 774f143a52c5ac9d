using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.ApplicationModel.Contacts;

namespace Facebook.Services.ApplicationServices.Interfaces
{
    internal interface ISocialIntegrationSetupService
    {
        /// <summary>
        /// Takes the contacts whose social feeds are to be registered.
        /// </summary>
        Task RegisterForSocialFeeds(IList<Contact> contacts);
    }
}
