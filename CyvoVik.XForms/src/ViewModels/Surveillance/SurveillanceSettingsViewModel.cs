/*
 * Holds the e-mail notification switch for surveillance and saves it through SurveillanceService.
 * Turning the switch on first checks device notification permission. When permission cannot be
 * obtained, it shows a pop-up and turns the switch back off.
 */
using System.Threading.Tasks;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;

namespace CyvoVik.XForms.ViewModels.Surveillance
{
    public class SurveillanceSettingsViewModel : BaseViewModel
    {
        bool mEmailNotification;
        public SurveillanceSettingsViewModel()
            : base()
        {
        }

        public bool EmailNotification
        {
            get { return mEmailNotification; }
            set
            {
                // Started without awaiting, so SetProperty stores the value first. Any later reset
                // to false comes back through this setter, where the false value skips the check.
                VerifyIfCanBeEnabled(value);
                SetProperty(ref mEmailNotification, value);
            }
        }

        private async Task VerifyIfCanBeEnabled(bool newStatus)
        {
            if (newStatus && !NotificationService.AreNotificationsEnabled)
            {
                await NotificationService.TryToEnableNotifications();
                if (!NotificationService.AreNotificationsEnabled)
                {
                    Toast.ShowPopUp("Las notificaciones no pueden activarse si no hay permiso en el dispositivo.", false);
                     EmailNotification=false;
                }
            }
        }

        public async Task<bool> SaveSettings()
        {
            IsBusy = true;
            try
            {
                return await SurveillanceService.EditNotifications(EmailNotification);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

            // Reached only when the save throws.
            return false;
        }
    }
}
