namespace Selrinor.Clients.Core.Helpers
{
    /// <summary>
    /// Sirve para detectar la orientación del dispositivo.
    /// </summary>
    public enum DeviceOrientation
    {
        /// <summary>
        /// Undefined is first, so default(DeviceOrientation) and unset fields read as Undefined.
        /// </summary>
        Undefined,
        /// <summary>
        /// En horizontal.
        /// </summary>
        Landscape,
        /// <summary>
        /// En vertical.
        /// </summary>
        Portrait
    }
}
