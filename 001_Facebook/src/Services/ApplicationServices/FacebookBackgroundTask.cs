/*
 * Names the background tasks; BackgroundTaskService keys each status setting by the member's name,
 * as in "UploadStatus".
 */
namespace Facebook.Services.ApplicationServices
{
    internal enum FacebookBackgroundTask
    {
        RoamingDualSync,
        Upload
    }
}
