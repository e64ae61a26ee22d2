/*
 * Shapes an administrator report result into titled groups of positions for display. The
 * constructor reads the Vigencia section and then the NoVigencia section, each only when present.
 * Every DIRI entry is mapped to a PositionDetail with company name, CIF, position and province. A
 * null report or missing sections leave PositionGroups empty, and both constructors create the
 * list so it is not null.
 */
using CyvoVik.XForms.Data.Interfaces.Admin.Model;
using CyvoVik.XForms.Data.Interfaces.Advertising;
using CyvoVik.XForms.Data.Interfaces.Browser.AdministratorBrowse.Model;
using CyvoVik.XForms.Data.Interfaces.GenericValueStructure;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Data.Interfaces.Surveillance;
using static CyvoVik.XForms.Data.Services;
using CyvoVik.XForms.Localization;
using CyvoVik.XForms.Pages.Admin;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Base;
using CyvoVik.XForms.ViewModels.InfoBlocks;
using CyvoVik.XForms.ViewModels.Payment;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CyvoVik.XForms.ViewModels.Admin
{
    public class AdminReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Leaves Name null and PositionGroups empty.
        /// </summary>
        public AdminReportViewModel()
        {
            PositionGroups = new List<PositionDetailGroup>();
        }

        public AdminReportViewModel(AdministratorListItem item, AdminReportResult admin)
        {
            // The name comes from the list item, not from the report, so item must not be null
            // even when the report is.
            Name = item.Nombre;
            PositionGroups = new List<PositionDetailGroup>();

            if (admin?.API_APP?.Vigencia != null)
            {
                var group = admin?.API_APP?.Vigencia;

                if (group != null)
                    PositionGroups.Add(ReadPositionGroup(group));
            }

            if (admin?.API_APP?.NoVigencia != null)
            {

                var group = admin?.API_APP?.NoVigencia;

                if (group != null)
                    PositionGroups.Add(ReadPositionGroup(group));
            }
            
        }

        /// <summary>
        /// The group title comes from LITERAL and its positions from DIRIGENTE.
        /// </summary>
        private PositionDetailGroup ReadPositionGroup(AdminReportResult.ApiAppData.VigenceData positionGroup)
        {
            return new PositionDetailGroup()
            {
                Name = positionGroup.LITERAL,
                Positions = ReadPositions(positionGroup.DIRIGENTE)
            };
        }

        /// <summary>
        /// Null positions give a null list, but positions with no DIRI give an empty one, so
        /// bindings can see either.
        /// </summary>
        private IList<PositionDetail> ReadPositions(AdminReportResult.ApiAppData.VigenceData.AdminsData positions)
        {
            List<PositionDetail> ret = null;
            if (positions != null)
            {
                ret = new List<PositionDetail>();
                if (positions.DIRI != null)
                    foreach (AdminReportResult.ApiAppData.VigenceData.AdminsData.AdminData position in positions.DIRI)
                    {
                        ret.Add(ReadPosition(position));
                    }
            }
            return ret;
        }

        private PositionDetail ReadPosition(AdminReportResult.ApiAppData.VigenceData.AdminsData.AdminData position)
        {
            return new PositionDetail()
            {
                CompanyName = position.DENO,
                CifCompany = position.CIF,
                Position = position.CARGO,
                Province = position.PROVINCIA
            };
        }

        public string Name { get; set; }
        
        public IList<PositionDetailGroup> PositionGroups { get; set; }

        /// <summary>
        /// One titled section of the report. Its Positions can be null, as built by ReadPositions.
        /// </summary>
        public class PositionDetailGroup
        {
            public string Name { get; set; }
            public IList<PositionDetail> Positions { get; set; }
        }

        public class PositionDetail
        {
            public string CompanyName { get; set; }
            public string CifCompany { get; set; }
            public string Position { get; set; }
            public string Province { get; set; }
        }
    }
}
