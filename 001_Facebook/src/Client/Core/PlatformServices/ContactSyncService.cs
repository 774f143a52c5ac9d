/*
 * Mirrors the user's friends into an app contact list. It reads the friends from the API and
 * matches each to a contact of that list by RemoteId. It rewrites each contact's name, picture and
 * birthday and saves it, then deletes list contacts no friend matched. Afterwards it updates the
 * birthday calendar from the same friends and registers the saved contacts for social feeds. A
 * failed friend request or a cancellation ends the run before any later step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Facebook.Client.Services.Infrastructure;
using Facebook.Core.Logging;
using Facebook.Data;
using Facebook.Data.Api;
using Facebook.Data.Models;
using Facebook.Services.ApplicationServices.Interfaces;
using Windows.ApplicationModel.Contacts;
using Windows.Storage.Streams;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// Keeps the user's friends as contacts in the app's own contact list, matched by their remote
    /// id, with their birthdays and their social feeds.
    /// </summary>
    internal class ContactSyncService : SyncServiceBase, IContactSyncService
    {
        private const string ContactListName = "Facebook";

        /// <summary>
        /// Static with one slot, so every instance hands the same semaphore to the base class.
        /// </summary>
        private static readonly SemaphoreSlim ContactSyncLock = new SemaphoreSlim(1, 1);

        private readonly ProfileApi profileApi;
        private readonly BirthdaySyncService birthdaySync;
        private readonly Lazy<ISocialIntegrationSetupService> socialIntegrationSetup;
        private readonly IProgress<int> progress;

        public ContactSyncService(bool isBackground, ICurrentUser currentUser, IUIOperations uiOperations, RestApiLite restApi, ProfileApi profileApi, BirthdaySyncService birthdaySync, IStorageService storage, SettingsService settings, Lazy<ISocialIntegrationSetupService> socialIntegrationSetup, IProgress<int> progress)
            : base(ContactSyncLock, settings, "ContactSyncEnabled")
        {
            this.profileApi = profileApi;
            this.birthdaySync = birthdaySync;
            this.socialIntegrationSetup = socialIntegrationSetup;
            this.progress = progress;
        }

        protected override async Task Sync(CancellationToken cancellationToken)
        {
            ApiResponse<DataResponse<Friend>> friends = await this.profileApi.GetFriends().ConfigureAwait(false);
            if (!friends.HasResponse)
            {
                Log.HandledException(LogArea.Sync, friends.Exception, "Friends could not be read", nameof(this.Sync));
                return;
            }

            ContactStore store = await ContactManager.RequestStoreAsync(ContactStoreAccessType.AppContactsReadWrite).ConfigureAwait(false);
            ContactList list = (await store.FindContactListsAsync().ConfigureAwait(false)).FirstOrDefault(l => l.DisplayName == ContactListName)
                ?? await store.CreateContactListAsync(ContactListName).ConfigureAwait(false);
            // The store's contacts are narrowed to this list by its id, so contacts of other lists
            // are never matched or deleted.
            List<Contact> existing = (await store.FindContactsAsync().ConfigureAwait(false)).Where(c => c.ContactListId == list.Id).ToList();
            List<Contact> synced = new List<Contact>();
            foreach (Friend friend in friends.Response.Data)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                Contact contact = existing.FirstOrDefault(c => c.RemoteId == friend.Id) ?? new Contact { RemoteId = friend.Id };
                contact.Name = friend.Name;
                Uri picture = friend.PictureUri();
                contact.SourceDisplayPicture = picture != null ? RandomAccessStreamReference.CreateFromUri(picture) : null;
                // The dates are cleared first, so a birthday the friend no longer shares is
                // removed rather than kept from an earlier run. The year stays null when it is
                // unknown.
                contact.ImportantDates.Clear();
                if (friend.TryGetBirthday(out int month, out int day, out int? year))
                {
                    contact.ImportantDates.Add(new ContactDate { Kind = ContactDateKind.Birthday, Month = (uint)month, Day = (uint)day, Year = year });
                }

                await list.SaveContactAsync(contact).ConfigureAwait(false);
                synced.Add(contact);
                // Reports the running count: 1 after the first saved contact, 2 after the second,
                // and so on.
                this.progress?.Report(synced.Count);
            }

            // Existing contacts are compared by Id with those saved in this run, and every one not
            // saved again, such as a former friend's, is deleted.
            foreach (Contact gone in existing.Where(c => synced.All(s => s.Id != c.Id)))
            {
                await list.DeleteContactAsync(gone).ConfigureAwait(false);
            }

            // Passes the full friend list, including friends without a birthday, so the birthday
            // sync can remove their appointments.
            await this.birthdaySync.UpdateBirthdays(friends.Response.Data).ConfigureAwait(false);
            // The Lazy creates the setup service on first use here, after all contacts are saved.
            await this.socialIntegrationSetup.Value.RegisterForSocialFeeds(synced).ConfigureAwait(false);
        }
    }
}
