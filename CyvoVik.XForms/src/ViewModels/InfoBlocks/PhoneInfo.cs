/*
 * A phone block whose inherited Text is mapped onto PhoneNumber, so both names read and write one
 * value.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Phone information block.
    /// </summary>
    public class PhoneInfo : TextInfo
    {
        public string PhoneNumber { get; set; }

        public override string Text
        {
            get
            {
                return PhoneNumber;
            }
            set
            {
                PhoneNumber = value;
            }
        }

    }
}
