/*
 * Stores objects as JSON text files in the app's local folder. WriteFile creates or replaces the
 * named file and serializes the value into it, and ReadFile looks up the named item and, if it is
 * a file, deserializes its text back into T. Both methods share one serializer settings object,
 * which drops null values and is built on first use through a Lazy field. A failed read gives
 * default(T) instead of an exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Facebook.Core;
using Facebook.Core.Logging;
using Newtonsoft.Json;
using Windows.Storage;

namespace Facebook.SocialIntegration
{
    internal class FileService
    {
        /// <summary>
        /// GetSettings builds this the first time a read or write needs it, and the same instance
        /// is reused after that.
        /// </summary>
        private Lazy<JsonSerializerSettings> jsonSerializerSettings;

        public FileService()
        {
            this.jsonSerializerSettings = new Lazy<JsonSerializerSettings>(this.GetSettings);
        }

        public async Task<T> ReadFile<T>(string file)
        {
            T result = default(T);
            try
            {
                // TryGetItemAsync returns null instead of throwing when nothing has this name. A
                // folder with this name is not a StorageFile, so both cases leave result as
                // default(T).
                var gottenData = await ApplicationData.Current.LocalFolder.TryGetItemAsync(file);
                if (gottenData != null)
                {
                    var dataFile = gottenData as StorageFile;
                    if (dataFile != null)
                    {
                        result = await this.ReadJsonFromTextFile<T>(dataFile, LogArea.Application);
                    }
                }
            }
            catch (FileNotFoundException)
            {
            }
            catch (Exception)
            {
            }

            return result;
        }

        public async Task WriteFile<T>(string file, T data)
        {
            // ReplaceExisting empties any earlier file first. If serialization below then fails,
            // the error is only logged and an empty file remains. Errors from creating the file
            // are not caught here.
            var tryGotFile = await ApplicationData.Current.LocalFolder.CreateFileAsync(file, CreationCollisionOption.ReplaceExisting);
            await this.WriteJsonToTextFile(tryGotFile, data);
        }

        private async Task<T> ReadJsonFromTextFile<T>(StorageFile readFile, LogArea logArea)
        {
            T result = default(T);
            try
            {
                string textFromFile = await FileIO.ReadTextAsync(readFile);
                result = JsonConvert.DeserializeObject<T>(textFromFile, this.jsonSerializerSettings.Value);
            }
            catch (Exception ex)
            {
                Log.HandledException(logArea, ex, $"Failed to read file: {readFile.DisplayName}", "ReadJsonFromTextFile");
            }

            return result;
        }

        private async Task WriteJsonToTextFile(StorageFile fileToWrite, object value)
        {
            try
            {
                string serializedValue = JsonConvert.SerializeObject(value, this.jsonSerializerSettings.Value);
                await FileIO
                    .WriteTextAsync(fileToWrite, serializedValue);
            }
            catch (Exception ex)
            {
                Log.HandledException(LogArea.Application, ex, $"Failed to write file: {fileToWrite.DisplayName}", "WriteJsonToTextFile");
            }
        }

        private JsonSerializerSettings GetSettings()
        {
            JsonSerializerSettings result = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new ReadWritePropertiesContractResolver(),
                Error = (_, args) =>
                {
                    // do nothing
                }
            };

            return result;
        }
    }
}
