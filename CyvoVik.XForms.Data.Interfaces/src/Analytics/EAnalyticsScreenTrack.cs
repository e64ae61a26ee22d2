namespace CyvoVik.XForms.Data.Interfaces.Analytics
{
    /// <summary>
    /// Enum containing each section of the view for analytics
    /// </summary>
    public enum EAnalyticsScreenTrack
    {
        /// <summary>
        /// Login with cyvoVik user and pass
        /// </summary>
        Login = 0,
        /// <summary>
        /// Login with Facebook account
        /// </summary>
        FacebookLogin = 1,
        /// <summary>
        /// Login with Google account
        /// </summary>
        GoogleLogin = 2,
        /// <summary>
        /// Login with LinkedIN account
        /// </summary>
        LinkedInLogin = 3,
        /// <summary>
        /// Company searching section
        /// </summary>
        CompanySearch = 4,
        /// <summary>
        /// Company card
        /// </summary>
        CompanyCard = 5,
        /// <summary>
        /// Company report
        /// </summary>
        CompanyReport = 6,
        /// <summary>
        /// Tracking Company purchase
        /// </summary>
        CompanyReportPurchase = 7,
        /// <summary>
        /// Administrator searching
        /// </summary>
        AdministratorSearch = 8,
        /// <summary>
        /// Administrator card
        /// </summary>
        AdministratorCard = 9,
        /// <summary>
        /// Administrator report
        /// </summary>
        AdministratorReport = 10,
        /// <summary>
        /// Tracking Administrator purchase
        /// </summary>
        AdministratorReportPurchase = 11,
        /// <summary>
        /// User data edition
        /// </summary>
        UserData = 12,
        /// <summary>
        /// Request the email for reset password
        /// </summary>
        ResetPassword = 13,
        /// <summary>
        /// User billing info edition
        /// </summary>
        BillingInfo = 14,
        /// <summary>
        /// User password edition
        /// </summary>
        ChangePassword = 15,
        /// <summary>
        /// Go to bookmarks section
        /// </summary>
        Bookmark = 16,
        /// <summary>
        /// Go to lookingfortwins section
        /// </summary>
        LookingForTwins = 17,
        /// <summary>
        /// Go to sign up section
        /// </summary>
        Register = 18,
        /// <summary>
        /// Go to surveillance section
        /// </summary>
        Surveillance = 19,
        /// <summary>
        /// Go to about section
        /// </summary>
        About = 20,
        /// <summary>
        /// Go to location searching section
        /// </summary>
        LocationSearch = 21,
        /// <summary>
        /// Go to location map section
        /// </summary>
        LocationMap = 22,
        /// <summary>
        /// Go to location tabular section
        /// </summary>
        LocationList = 23,
        /// <summary>
        /// Go to web section
        /// </summary>
        Web = 24,
        /// <summary>
        /// Go to login page
        /// </summary>
        Welcome = 25,
        /// <summary>
        /// MicroBD searching
        /// </summary>
        MicroBD = 26,
        /// <summary>
        /// Track MicroBD purchase
        /// </summary>
        MicroBDPurchase = 27,
        /// <summary>
        /// Tracking Twins tab
        /// </summary>
        Twins = 28
    }
}
