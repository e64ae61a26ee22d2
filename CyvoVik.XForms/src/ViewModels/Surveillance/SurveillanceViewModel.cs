/*
 * Parent view model that owns one administrator and one company surveillance view model for a
 * combined screen.
 */
using System.Runtime.CompilerServices;


using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse;
using CyvoVik.XForms.Data.Interfaces.Browser.CompanyBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Common.Model;

using CyvoVik.XForms.Utils.Enum;

namespace CyvoVik.XForms.ViewModels.Surveillance
{
    /// <summary>
    /// Surveillance view model.
    /// </summary>
    public class SurveillanceViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only in the constructor and never replaced.
        /// </summary>
        public AdministratorSurveillanceViewModel AdministratorSurveillanceViewModel { get; private set; }
        public CompanySurveillanceViewModel CompanySurveillanceViewModel { get; private set; }

        public SurveillanceViewModel(): base ()
          {
              // Construction differs: the company view model starts loading in its own
              // constructor, while the administrator one stays empty until its Load is called.
              AdministratorSurveillanceViewModel = new AdministratorSurveillanceViewModel();
              CompanySurveillanceViewModel = new CompanySurveillanceViewModel();
          } // End constructor
        
	
} // end SurveillanceViewModel
} // End namespace CyvoVik.XForms.ViewModels.Surveillance
