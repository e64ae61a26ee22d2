/*
 * Declares an empty public class with no members or behavior.
 */
namespace CyvoVik.XForms.Data
{
    public class iOSDummyDependencyServiceFixClass
    {
    }
}
