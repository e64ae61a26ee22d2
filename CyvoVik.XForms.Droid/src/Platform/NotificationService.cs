/*
 * Reports notifications as always enabled. The request to enable them does nothing and completes
 * at once.
 */
using System.Threading.Tasks;
using CyvoVik.XForms.Data.Interfaces.Platform;

namespace CyvoVik.XForms.Droid.Platform
{
    public class NotificationService : INotificationService
    {
        public NotificationService()
        {
        }       

        #region INotificationService implementation

        public bool AreNotificationsEnabled => true;

        public async Task TryToEnableNotifications()
        {
        }
        #endregion
    }
}
