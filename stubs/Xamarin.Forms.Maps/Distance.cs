// Stand-in for Xamarin.Forms.Maps' Distance (package not served here): a length, made from
// metres or kilometres.
namespace Xamarin.Forms.Maps
{
    public struct Distance
    {
        private Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers
        {
            get { return Meters / 1000; }
        }

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }

        public static Distance FromKilometers(double kilometers)
        {
            return new Distance(kilometers * 1000);
        }
    }
}
