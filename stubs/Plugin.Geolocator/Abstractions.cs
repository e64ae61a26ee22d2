// Stand-in for Xam.Plugin.Geolocator's abstractions (package not served here): the locator and
// the position it answers.
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        Task<Position> GetPositionAsync(int timeoutMilliseconds);
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
