namespace CyvoVik.XForms.Data.Utils
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// List of error constants.
    /// </summary>
    public enum Error
    {
        /// <summary>
        /// The required email address.
        /// </summary>
        REQUIRED_EMAIL = 0,

        /// <summary>
        /// The required name.
        /// </summary>
        REQUIRED_NAME = 1,

        /// <summary>
        /// The required surname.
        /// </summary>
        REQUIRED_SURNAME = 2,

        /// <summary>
        /// The required telephone.
        /// </summary>
        REQUIRED_TELEPHONE = 3,

        /// <summary>
        /// The required nif.
        /// </summary>
        REQUIRED_NIF = 4,

        /// <summary>
        /// The required current password.
        /// </summary>
        REQUIRED_CURRENT_PASSWORD = 5,

        /// <summary>
        /// The required new password.
        /// </summary>
        REQUIRED_NEW_PASSWORD = 6,

        /// <summary>
        /// The e-mail address entered has a wrong format or is not a valid e-mail address.
        /// </summary>
        WRONG_EMAIL = 7,

        /// <summary>
        /// The name entered has not a right format.
        /// </summary>
        WRONG_NAME = 8,

        /// <summary>
        /// The surname entered is not in a right format.
        /// </summary>
        WRONG_SURNAME = 9,

        /// <summary>
        /// The wrong phone number entered.
        /// </summary>
        WRONG_TELEPHONE = 10,

        /// <summary>
        /// The wrong nif entered.
        /// </summary>
        WRONG_NIF = 11,

        /// <summary>
        /// The wrong (current) password entered. It's necessary
        /// to perform a change without it.
        /// </summary>
        WRONG_CURRENT_PASSWORD = 12,

        /// <summary>
        /// The new password entered has not a right format or doesn't pass validation.
        /// </summary>
        WRONG_NEW_PASSWORD = 13,

        /// <summary>
        /// No errors, associated to operations successes.
        /// </summary>
        NO_ERROR = 14,

        /// <summary>
        /// Unknow error.
        /// </summary>
        UNKNOWN = 15,

        /// <summary>
        /// Success of save operation.
        /// </summary>
        SAVE_SUCCES = 16,

        /// <summary>
        /// The new password and its repetition differ.
        /// </summary>
        PASSWORD_DONT_MATCH = 17,

        /// <summary>
        /// The user cancelled the operation.
        /// </summary>
        CANCEL = 18,

        /// <summary>
        /// The server did not accept the data.
        /// </summary>
        SERVER_NOT_VALID = 19
    }

    /// <summary>
    /// Provides constants with regular expressions for validation.
    /// </summary>
    public static class ValidationRegex
    {
        /// <summary>
        /// Any character will match.
        /// </summary>
        public const string ANY = ".*";

        /// <summary>
        /// Any sequence of characters is allowed, but must finish
        /// with '@' and then with a TLD.
        /// </summary>
        public const string EMAIL = @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$";

        /// <summary>
        /// Match that there is a minimum of 8 legal characters in a string.
        /// </summary>
        public const string MIN_LEN_8 = "^.{8,}$";

        /// <summary>
        /// Match that there is a minimum of 8 legal characters and one alphabetical and one numerical, any other values are optional.
        /// </summary>
        public const string PASSWORD_MNL8_1A_1N = "^(?=.*[A-Za-z])(?=.*\\d)[A-Za-z\\d]{8,}$";

        /// <summary>
        /// Match that there is a minimum of 8 legal characters and one alphabetical, one numerical and any special character, all mandatory.
        /// </summary>
        public const string PASSWORD_MNL8_1A_1N_1S = "^(?=.*[A-Za-z])(?=.*\\d)(?=.*[$@$!%*#?&])[A-Za-z\\d$@$!%*#?&]{8,}$";

        /// <summary>
        /// Match that there is a minimum of 8 legal characters and one alphabetical case-sensitive alphabetical, one numerical, all mandatory.
        /// </summary>
        public const string PASSWORD_MNL8_1A_1a_1N = "^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d)[a-zA-Z\\d]{8,}$";

        /// <summary>
        /// Match that there is a minimum of 8 legal characters and one case-sensitive alphabetical, one numerical and any special character, all mandatory.
        /// </summary>
        public const string PASSWORD_MNL8_1A_1a_1N_1S = "^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d)(?=.*[$@$!%*?&])[A-Za-z\\d$@$!%*?&]{8,}";

        /// <summary>
        /// Match that there is a minimum of 8 and a maximum of 10 legal characters and one case-sensitive alphabetical, one numerical and any special character, all mandatory.
        /// </summary>
        public const string PASSWORD_MNL8_MXL10_1A_1a_1N_1S = "^(?=.*[a-z])(?=.*[A-Z])(?=.*\\d)(?=.*[$@$!%*?&])[A-Za-z\\d$@$!%*?&]{8,10}$";


    }
}
