/*
 * Lists the And, Or and Xor operators; And is zero and so the default.
 */
namespace CyvoVik.XForms.Markup {
    public enum BooleanOperator {
        And,
        Or,
        Xor,
    }
}
