/*
 * Makes the app's contact annotations match the given contacts, keyed by RemoteId. It opens the
 * store for the app's own annotations and uses the first annotation list, or creates one if there
 * is none. For every contact it then saves either its existing annotation or a new one, pointing
 * it at the contact's Id and enabling social feed and profile operations. Annotations whose
 * RemoteId matches no given contact are deleted afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Facebook.Services.ApplicationServices.Interfaces;
using Windows.ApplicationModel.Contacts;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// Annotates the app's contacts with their remote ids for social feeds, which is what makes the
    /// People app ask the app for their feeds and dashboards.
    /// </summary>
    internal class SocialIntegrationSetupService : ISocialIntegrationSetupService
    {
        public async Task RegisterForSocialFeeds(IList<Contact> contacts)
        {
            ContactAnnotationStore store = await ContactManager.RequestAnnotationStoreAsync(ContactAnnotationStoreAccessType.AppAnnotationsReadWrite).ConfigureAwait(false);
            ContactAnnotationList list = (await store.FindAnnotationListsAsync().ConfigureAwait(false)).FirstOrDefault()
                ?? await store.CreateAnnotationListAsync().ConfigureAwait(false);
            IReadOnlyList<ContactAnnotation> existing = await list.FindAnnotationsAsync().ConfigureAwait(false);
            foreach (Contact contact in contacts)
            {
                ContactAnnotation annotation = existing.FirstOrDefault(a => a.RemoteId == contact.RemoteId) ?? new ContactAnnotation { RemoteId = contact.RemoteId };
                annotation.ContactId = contact.Id;
                annotation.SupportedOperations = ContactAnnotationOperations.SocialFeeds | ContactAnnotationOperations.ContactProfile;
                await list.TrySaveAnnotationAsync(annotation).ConfigureAwait(false);
            }

            // existing was read before the saves, so annotations created above are never deleted
            // here; an empty contact list deletes every earlier annotation.
            foreach (ContactAnnotation gone in existing.Where(a => contacts.All(c => c.RemoteId != a.RemoteId)))
            {
                await list.DeleteAnnotationAsync(gone).ConfigureAwait(false);
            }
        }
    }
}
