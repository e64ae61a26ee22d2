/*
 * Lists the return button kinds; DEFAULT is zero, so an unset field reads as DEFAULT.
 */
using Xamarin.Forms;


namespace CyvoVik.XForms.Controls {
    public enum CustomReturnButtonEnum {
        DEFAULT,
        SEARCH,
        GO,
        NEXT,
        SEND
    }
}
