namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    using System.Threading.Tasks;

    /// <summary>
    /// Interfaz para evaluar si se tienen notificaciones activadas en el dispositivo.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Gets whether notifications are enabled or not
        /// </summary>
        bool AreNotificationsEnabled { get; }

        /// <summary>
        /// Asks the user to active notifications in case they're disabled
        /// </summary>
        /// <returns></returns>
        Task TryToEnableNotifications();
    }
}
