/*
 * Holds the info blocks of a purchased company report. CompanyViewModel.BuildReportModel adds one
 * block per value group of the report, in the report's order. The list starts empty, so a failed
 * or empty report gives a model with no elements, not null.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Company;
using CyvoVik.XForms.ViewModels.Browser;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Data.Interfaces.Company.Model;
using Plugin.Share.Abstractions;
using Plugin.Share;
using CyvoVik.XForms.Data.Interfaces.Bookmark;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.Platform;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.ViewModels.Payment;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.Pages.Company;
using CyvoVik.XForms.Data.Interfaces;
using CyvoVik.XForms.Data.Interfaces.Browser.LocationBrowse;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Data.Interfaces.Advertising;

namespace CyvoVik.XForms.ViewModels.Company
{
    public class CompanyReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Created at construction so BuildReportModel can Add to it without a null check.
        /// </summary>
        public IList<IInfoElement> InfoElements { get; set; } = new List<IInfoElement>();
    }
}
