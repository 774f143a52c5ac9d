// Stands in for Windows.ApplicationModel.Contacts of the Windows Runtime: the app's contact lists
// and contacts (System store Contacts) and its contact annotations (ContactAnnotations).
namespace Windows.ApplicationModel.Contacts
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using Windows.Storage.Streams;

    public enum ContactStoreAccessType
    {
        AppContactsReadWrite = 0,
    }

    public enum ContactAnnotationStoreAccessType
    {
        AppAnnotationsReadWrite = 0,
    }

    public enum ContactDateKind
    {
        Birthday = 0,
    }

    [Flags]
    public enum ContactAnnotationOperations
    {
        ContactProfile = 1,
        SocialFeeds = 16,
    }

    public sealed class ContactDate
    {
        public ContactDateKind Kind { get; set; }

        public uint? Day { get; set; }

        public uint? Month { get; set; }

        public int? Year { get; set; }
    }

    public sealed class Contact
    {
        public string Id { get; set; }

        public string ContactListId { get; set; }

        public string RemoteId { get; set; }

        public string Name { get; set; }

        public RandomAccessStreamReference SourceDisplayPicture { get; set; }

        public IList<ContactDate> ImportantDates { get; set; } = new List<ContactDate>();
    }

    public sealed class ContactList
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }

        public Task SaveContactAsync(Contact contact)
        {
            contact.Id = contact.Id ?? Guid.NewGuid().ToString();
            contact.ContactListId = this.Id;
            ContactStore.Update(state =>
            {
                state.Contacts.RemoveAll(c => c.Id == contact.Id);
                state.Contacts.Add(contact);
            });
            return Task.CompletedTask;
        }

        public Task DeleteContactAsync(Contact contact)
        {
            ContactStore.Update(state => state.Contacts.RemoveAll(c => c.Id == contact.Id));
            return Task.CompletedTask;
        }
    }

    public sealed class ContactStore
    {
        internal ContactStore()
        {
        }

        public Task<IReadOnlyList<ContactList>> FindContactListsAsync()
        {
            return Task.FromResult<IReadOnlyList<ContactList>>(SystemStore.Read<State>("Contacts").Lists);
        }

        public Task<ContactList> CreateContactListAsync(string displayName)
        {
            ContactList list = new ContactList { Id = Guid.NewGuid().ToString(), DisplayName = displayName };
            Update(state => state.Lists.Add(list));
            return Task.FromResult(list);
        }

        public Task<IReadOnlyList<Contact>> FindContactsAsync()
        {
            return Task.FromResult<IReadOnlyList<Contact>>(SystemStore.Read<State>("Contacts").Contacts);
        }

        internal static void Update(Action<State> change)
        {
            SystemStore.Update("Contacts", change);
        }

        internal sealed class State
        {
            public List<ContactList> Lists { get; set; } = new List<ContactList>();

            public List<Contact> Contacts { get; set; } = new List<Contact>();
        }
    }

    public sealed class ContactAnnotation
    {
        public string Id { get; set; }

        public string AnnotationListId { get; set; }

        public string ContactId { get; set; }

        public string RemoteId { get; set; }

        public ContactAnnotationOperations SupportedOperations { get; set; }
    }

    public sealed class ContactAnnotationList
    {
        public string Id { get; set; }

        /// <summary>
        /// This stub stores the annotation and always reports true; Windows returns false when the
        /// annotation could not be saved.
        /// </summary>
        public Task<bool> TrySaveAnnotationAsync(ContactAnnotation annotation)
        {
            annotation.Id = annotation.Id ?? Guid.NewGuid().ToString();
            annotation.AnnotationListId = this.Id;
            ContactAnnotationStore.Update(state =>
            {
                state.Annotations.RemoveAll(a => a.Id == annotation.Id);
                state.Annotations.Add(annotation);
            });
            return Task.FromResult(true);
        }

        public Task DeleteAnnotationAsync(ContactAnnotation annotation)
        {
            ContactAnnotationStore.Update(state => state.Annotations.RemoveAll(a => a.Id == annotation.Id));
            return Task.CompletedTask;
        }

        public Task<IReadOnlyList<ContactAnnotation>> FindAnnotationsAsync()
        {
            return Task.FromResult<IReadOnlyList<ContactAnnotation>>(SystemStore.Read<ContactAnnotationStore.State>("ContactAnnotations").Annotations.Where(a => a.AnnotationListId == this.Id).ToList());
        }
    }

    public sealed class ContactAnnotationStore
    {
        internal ContactAnnotationStore()
        {
        }

        public Task<IReadOnlyList<ContactAnnotationList>> FindAnnotationListsAsync()
        {
            return Task.FromResult<IReadOnlyList<ContactAnnotationList>>(SystemStore.Read<State>("ContactAnnotations").Lists);
        }

        public Task<ContactAnnotationList> CreateAnnotationListAsync()
        {
            ContactAnnotationList list = new ContactAnnotationList { Id = Guid.NewGuid().ToString() };
            Update(state => state.Lists.Add(list));
            return Task.FromResult(list);
        }

        internal static void Update(Action<State> change)
        {
            SystemStore.Update("ContactAnnotations", change);
        }

        internal sealed class State
        {
            public List<ContactAnnotationList> Lists { get; set; } = new List<ContactAnnotationList>();

            public List<ContactAnnotation> Annotations { get; set; } = new List<ContactAnnotation>();
        }
    }

    public static class ContactManager
    {
        public static Task<ContactStore> RequestStoreAsync(ContactStoreAccessType accessType)
        {
            return Task.FromResult(new ContactStore());
        }

        public static Task<ContactAnnotationStore> RequestAnnotationStoreAsync(ContactAnnotationStoreAccessType accessType)
        {
            return Task.FromResult(new ContactAnnotationStore());
        }
    }
}
