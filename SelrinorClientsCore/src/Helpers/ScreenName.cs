namespace Selrinor.Clients.Core.Helpers
{
    /// <summary>
    /// All screens in the app should be enumarated in this enum 
    /// that way we can reference them as a type safe constant everywhere
    /// </summary>
    public enum ScreenName
    {
        /// <summary>
        /// Values are implicit from 0; add new screens at the end.
        /// </summary>
        Login,
        Main
    }
}
