/*
 * Rotates the user's photos on the lock screen, keeping the id of the last photo set in a file so
 * that each call moves one photo on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Facebook.Data.Api;
using Facebook.Data.Models;
using Windows.Storage;
using Windows.System.UserProfile;

namespace Facebook.Client.Core.PlatformServices
{
    /// <summary>
    /// Shows the user's photos on the lock screen in turn.
    /// </summary>
    internal class LockScreenHelper
    {
        private const string LastPhotoFile = "lockScreenPhoto";

        private readonly IStorageService storage;
        private readonly PhotosApi photos;

        public LockScreenHelper(IStorageService storage, PhotosApi photos)
        {
            this.storage = storage;
            this.photos = photos;
        }

        /// <summary>
        /// Sets the photo after the one set last time, the first after the last or when none was.
        /// </summary>
        public async Task SetNextLockScreenImage()
        {
            List<Photo> userPhotos = (await this.photos.GetUserPhotos().ConfigureAwait(false)).Response?.Data;
            // A failed request or an empty photo list leaves the lock screen and the stored id as
            // they are.
            if (userPhotos == null || userPhotos.Count == 0)
            {
                return;
            }

            string lastId = await this.storage.FileService.ReadFile<string>(LastPhotoFile).ConfigureAwait(false);
            // With photos A, B, C: a last id of B gives C. A last id of C, or of a photo no longer
            // listed, leaves nothing after the skips, so A is used.
            Photo next = userPhotos.SkipWhile(p => p.Id != lastId).Skip(1).FirstOrDefault() ?? userPhotos[0];
            byte[] image;
            using (HttpClient client = new HttpClient())
            {
                image = await client.GetByteArrayAsync(next.Source).ConfigureAwait(false);
            }

            // The file name carries the photo id, and an existing file of that name is replaced.
            StorageFile file = await ApplicationData.Current.LocalFolder.CreateFileAsync($"lockscreen_{next.Id}.jpg", CreationCollisionOption.ReplaceExisting).ConfigureAwait(false);
            await FileIO.WriteBytesAsync(file, image).ConfigureAwait(false);
            await LockScreen.SetImageFileAsync(file).ConfigureAwait(false);
            // The id is written last, so if an earlier step fails the same photo is tried again
            // next time.
            await this.storage.FileService.WriteFile(LastPhotoFile, next.Id).ConfigureAwait(false);
        }
    }
}
