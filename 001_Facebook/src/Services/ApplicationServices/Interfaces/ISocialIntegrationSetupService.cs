namespace Facebook.Services.ApplicationServices.Interfaces
{
    internal interface ISocialIntegrationSetupService
    {
    }
}
