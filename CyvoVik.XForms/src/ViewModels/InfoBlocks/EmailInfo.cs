/*
 * An email block whose inherited Text is mapped onto Email, so both names read and write one
 * value.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Email information block.
    /// </summary>

    public class EmailInfo : TextInfo
    {
        public string Email { get; set; }

        public override string Text
        {
            get
            {
                return Email;
            }
            set
            {
                Email = value;
            }
        }

    }
}
