namespace Selrinor.Clients.Core.Helpers
{
    /// <summary>
    /// Sirve para pedirle al S.O. del dispositivo que cambie la orientación.
    /// </summary>
    public interface IOrientationHandler
    {
        /// <summary>
        /// Fuerza la orientación en horizontal.
        /// </summary>
        void ForceLandscape();

        /// <summary>
        /// Fuerza la orientación en vertical.
        /// </summary>
        void ForcePortrait();
    }
}
