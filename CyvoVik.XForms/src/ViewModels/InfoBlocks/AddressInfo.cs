/*
 * An address block that keeps both a link and a shown address; its inherited Text reads and writes
 * the link, not the address.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Adress information block.
    /// </summary>
    public class AddressInfo : TextInfo
    {
        public string Url { get; set; }

        public string Address { get; set; }

        public override string Text
        {
            get
            {
                return Url;
            }
            set
            {
                Url = value;
            }
        }

    }
}
