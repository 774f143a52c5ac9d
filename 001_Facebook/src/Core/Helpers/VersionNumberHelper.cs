/*
 * Reports the version of the assembly holding this class, as a dotted string.
 */
namespace Facebook.Core.Helpers
{
    internal class VersionNumberHelper
    {
        public string AppVersion
        {
            get { return typeof(VersionNumberHelper).Assembly.GetName().Version.ToString(); }
        }
    }
}
