namespace Selrinor.Clients.Core.Helpers
{
    /// <summary>
    /// Sirve para saber si una página soporta o no cambio de orientación.
    /// </summary>
    public interface ISupportOrientation
    {
        /// <summary>
        /// Obtiene las orientaciones de pantalla soportadas de una página concreta.
        /// </summary>
        /// <value>Una array de <see cref="DeviceOrientation"/> con las orientaciones válidas.</value>
        DeviceOrientation[] SupportedOrientation { get; }
    }
}
