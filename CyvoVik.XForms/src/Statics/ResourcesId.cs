/*
 * Collects string identifiers in groups: a few codes, three kind codes, numbered ids for colors
 * and placeholders, and text keys for messages and view labels. The numbered ids restart in each
 * group, so one value can stand for different things. The text keys mostly mirror their constant
 * names, with the exceptions noted below.
 */
namespace CyvoVik.XForms.Statics
{
    public class ResourcesId
    {
        /// <summary>
        /// The values 1 to 3 here reappear below as color and placeholder ids. An id alone does not
        /// say which of these is meant.
        /// </summary>
        public const string TEST_CODIGO = "1";
        public const string ERROR_INFORMA_FORM = "2";
        public const string ERROR_VALIDACION = "3";

        //Resources
        public const string COLOR = "05";
        /// <summary>
        /// The kind codes are strings that keep a leading zero. Compare them exactly as written: 06
        /// is a different string from 6.
        /// </summary>
        public const string STRING = "06";
        public const string IMAGE = "07";

        // Colors
        public const string WHITE_COLOR = "1";
        /// <summary>
        /// Color ids run from 1 to 4 and overlap the other numbered ids. For example, 2 is also
        /// ERROR_INFORMA_FORM and PASSWORD_PLACEHOLDER.
        /// </summary>
        public const string BRAND_GREEN = "2";
        public const string ORANGE_COLOR = "3";
        public const string BLUE_COLOR = "4";

        //Strings - Constants
        public const string PASSWORD_PLACEHOLDER = "2";
        /// <summary>
        /// Placeholder ids run from 2 to 13, with no 1 in this group. The 5 used here is a
        /// different string from the kind code 05.
        /// </summary>
        public const string USER_PLACEHOLDER = "3";
        public const string EMAIL_PLACEHOLDER = "4";
        public const string NAME_PLACEHOLDER = "5";
        public const string SURNAME_PLACEHOLDER = "6";
        public const string SURNAME2_PLACEHOLDER = "7";
        public const string SEX_PLACEHOLDER = "8";
        public const string DATE_PLACEHOLDER = "9";
        public const string IDCIVIL_PLACEHOLDER = "10";
        public const string COUNTRY_PLACEHOLDER = "11";
        public const string REGION_PLACEHOLDER = "12";
        public const string COUNTY_PLACEHOLDER = "13";
        /// <summary>
        /// From here on the values are text keys, not numbers. Most are the constant name prefixed
        /// with STRING_, but this key is STRING_CHAT rather than STRING_SHOW_PAGE_TITLE.
        /// </summary>
        public const string SHOW_PAGE_TITLE = "STRING_CHAT";
        public const string SHOW_PAGE_MESSAGE = "STRING_SHOW_PAGE_MESSAGE";
        public const string SHOW_PAGE_OPEN = "STRING_SHOW_PAGE_OPEN";
        public const string ACEPTAR = "STRING_ACEPTAR";
        public const string CANCELAR = "STRING_CANCELAR";
        public const string ERROR_VALIDACION_MESSAGE = "STRING_ERROR_VALIDACION_MESSAGE";
        public const string ERROR_VALIDACION_TITLE = "STRING_ERROR_VALIDACION_TITLE";
        public const string DEFAULT_MESSAGE = "STRING_DEFAULT_MESSAGE";
        public const string PAGE_WITHOUT_INFORMATION = "STRING_PAGE_WITHOUT_INFORMATION";
        public const string TITLE_INFORMA_FORM_ERROR = "STRING_TITLE_INFORMA_FORM_ERROR";
        public const string MESSAGE_LAST_EDIT_DATE = "STRING_MESSAGE_LAST_EDIT_DATE";
        /// <summary>
        /// Unlike its neighbours, this key has no STRING_ prefix.
        /// </summary>
        public const string EXPIRED_SESSION = "EXPIRED_SESSION";
        
        //Strings - Views
        public const string NEW_CHAT_ENTRY = "NEW_CHAT_ENTRY";
        /// <summary>
        /// In the view group, every value is identical to its constant name.
        /// </summary>
        public const string CANCEL_BUTTON = "CANCEL_BUTTON";
        public const string NEW_CHAT = "NEW_CHAT";
        public const string NEW_QUESTION = "NEW_QUESTION";
        public const string CHAT_ENTRY_OUT_ELEMENT_TEXT = "CHAT_ENTRY_OUT_ELEMENT_TEXT";
        public const string FAQ_BUTTON_TITLE = "FAQ_BUTTON_TITLE";
        public const string NO_CONNECTION_LABEL = "NO_CONNECTION_LABEL";
        public const string INFO_USER = "INFO_USER";
        public const string PASSWORD_CHANGE = "PASSWORD_CHANGE";
        public const string CODE_MAIL_CHANGE = "CODE_MAIL_CHANGE";
        public const string CHANGED_PASSWORD_MESSAGE = "CHANGED_PASSWORD_MESSAGE";
        public const string CHANGED_PASSWORD_TITLE = "CHANGED_PASSWORD_TITLE";
        public const string MAIL_TITLE_MESSAGE = "MAIL_TITLE_MESSAGE";
        public const string MAIL_MESSAGE = "MAIL_MESSAGE";
        public const string MAIL_MESSAGE_CONTINUE = "MAIL_MESSAGE_CONTINUE";
        public const string MAIL_TITLE_VALIDATED_MESSAGE = "MAIL_TITLE_VALIDATED_MESSAGE";
        public const string MAIL_VALIDATED_MESSAGE = "MAIL_VALIDATED_MESSAGE";
        public const string HELP_DELETE_ACCOUNT = "HELP_DELETE_ACCOUNT";
        public const string REMEMBER_ACCOUNT = "REMEMBER_ACCOUNT";
        public const string HELP_CHANGE_PASSWORD = "HELP_CHANGE_PASSWORD";
        public const string REGISTER_INFO_FIRST = "REGISTER_INFO_FIRST";
        public const string REGISTER_INFO_TWO = "REGISTER_INFO_TWO";
        public const string REMEMBER_INFORMATION = "REMEMBER_INFORMATION";
    }
}
