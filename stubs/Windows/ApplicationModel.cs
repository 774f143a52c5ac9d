// Stands in for Windows.ApplicationModel of the Windows Runtime: the app package's identity.
namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        private Package()
        {
        }

        public static Package Current { get; } = new Package();

        public string DisplayName { get; set; } = "Facebook";
    }
}
