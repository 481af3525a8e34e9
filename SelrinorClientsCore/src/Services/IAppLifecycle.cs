/*
 * Callbacks for the app moving to the foreground or the background.
 */
namespace Selrinor.Clients.Core.Services
{
    public interface IAppLifecycle
    {
        void OnForeground();
        void OnBackground();
    }
}
