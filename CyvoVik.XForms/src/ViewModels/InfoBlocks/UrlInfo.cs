/*
 * A link block whose inherited Text maps onto Url; the builder creates one per semicolon-separated
 * link in a value.
 */
namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// URL information block.
    /// </summary>
    public class UrlInfo : TextInfo
    {
        public string Url { get; set; }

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
