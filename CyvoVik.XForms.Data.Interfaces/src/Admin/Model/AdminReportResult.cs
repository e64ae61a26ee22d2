namespace CyvoVik.XForms.Data.Interfaces.Admin.Model
{
    using CyvoVik.XForms.Data.Interfaces.Common.Model;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the model returned by the Report
    /// </summary>
    public class AdminReportResult : BaseResult
    {
        #region Properties
        
        /// <summary>
        /// Gets or sets the report data
        /// </summary>
        public ApiAppData API_APP { get; set; }
        #endregion

        #region Classes

        /// <summary>
        /// Represents the result of the Report API call
        /// </summary>
        public class ApiAppData
        {
            #region Properties
        
            /// <summary>
            /// Gets or sets the current positions data
            /// </summary>
            public VigenceData Vigencia { get; set; }

            /// <summary>
            /// Gets or sets the former positions data
            /// </summary>
            public VigenceData NoVigencia { get; set; }

            #endregion

            #region Classes

            /// <summary>
            /// Represents the result of the administrator validity or not
            /// </summary>
            public class VigenceData
            {
                #region Properties

                /// <summary>
                /// Gets or sets the text that displays if the administrator is valid or not
                /// </summary>
                public string LITERAL { get; set; }

                /// <summary>
                /// Gets or sets the list of Administrators and all its validities
                /// </summary>
                public AdminsData DIRIGENTE { get; set; }

                #endregion

                #region Classes

                /// <summary>
                /// Represents the list of companies where the queried administrator works
                /// </summary>
                public class AdminsData
                {
                    #region Properties

                    /// <summary>
                    /// Gets or sets the individual information of each administrator
                    /// </summary>
                    public List<AdminData> DIRI { get; set; }

                    #endregion

                    #region Classes

                    /// <summary>
                    /// Represents each administrator and the company where it works
                    /// </summary>
                    public class AdminData
                    {
                        #region Properties

                        /// <summary>
                        /// Gets or sets the company Cif
                        /// </summary>
                        public string CIF { get; set; }

                        /// <summary>
                        /// Gets or sets the position in the company of the queried administrator
                        /// </summary>
                        public string CARGO { get; set; }

                        /// <summary>
                        /// Gets or sets the province where the company is setted
                        /// </summary>
                        public string PROVINCIA { get; set; }

                        /// <summary>
                        /// Gets or sets the company name
                        /// </summary>
                        public string DENO { get; set; }

                        #endregion
                    }

                    #endregion
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }
}
