// Stand-in for Xam.Plugin.Share's abstractions (package not served here): the share service
// and the message it shares.
using System.Threading.Tasks;

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> Share(ShareMessage message);
    }

    public class ShareMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
