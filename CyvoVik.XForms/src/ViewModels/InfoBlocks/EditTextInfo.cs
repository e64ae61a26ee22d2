/*
 * An editable text block whose data-input value is its Text, so reading or writing DataInputValue
 * reads or writes Text; DataInputCode names the field for data input.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Edit text information block.
    /// </summary>
    public class EditTextInfo : InfoBlock, ISupportDataInput
    {
        public virtual string Text { get; set; }

        public bool Editable { get; set; }

        public string DataInputCode { get; set; }

        public string DataInputValue
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }
    }
}
