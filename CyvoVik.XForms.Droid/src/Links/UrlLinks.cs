/*
 * Link kinds whose enum names LinkActivity passes to MainActivity as the type extra.
 */
namespace CyvoVik.XForms.Droid.Links
{
    public enum UrlLinks {COMPANY, LOGIN}
}
