// Stand-in for Xam.Plugin.Share (package not served here): CrossShare.Current.Share hands the
// message on to the host, here standard output, as one line "[share] <Title>: <Text>", and
// answers true.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static IShare Current { get; } = new ConsoleShare();
    }

    internal class ConsoleShare : IShare
    {
        public Task<bool> Share(ShareMessage message)
        {
            Console.WriteLine($"[share] {message.Title}: {message.Text}");
            return Task.FromResult(true);
        }
    }
}
