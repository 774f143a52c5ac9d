namespace Facebook.Services.FBServices.Interfaces
{
    /// <summary>
    /// Declares no members, so an implementation has nothing to supply.
    /// </summary>
    internal interface ILogoutService
    {
    }
}
