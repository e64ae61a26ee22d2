// Stand-in for Xamarin.Forms.Maps' MapSpan (package not served here): a region given by its
// centre and its height and width in degrees. On a sphere of the Earth's mean radius one degree
// of latitude is 111.195 km, and one degree of longitude that times the cosine of the latitude.
using System;

namespace Xamarin.Forms.Maps
{
    public class MapSpan
    {
        private const double EarthRadiusKilometers = 6371.0;
        private const double KilometersPerDegree = EarthRadiusKilometers * Math.PI / 180;

        private MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        /// <summary>Height of the region, north to south, in degrees.</summary>
        public double LatitudeDegrees { get; }

        /// <summary>Width of the region, west to east, in degrees.</summary>
        public double LongitudeDegrees { get; }

        /// <summary>Half the shorter side of the region: the largest circle round the centre that fits in it.</summary>
        public Distance Radius
        {
            get
            {
                var heightKilometers = LatitudeDegrees * KilometersPerDegree;
                var widthKilometers = LongitudeDegrees * KilometersPerDegree * Math.Cos(ToRadians(Center.Latitude));
                return Distance.FromKilometers(Math.Min(heightKilometers, widthKilometers) / 2);
            }
        }

        /// <summary>The region that just holds the circle of the given radius round the centre.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Kilometers / KilometersPerDegree;
            var longitudeDegrees = latitudeDegrees / Math.Cos(ToRadians(center.Latitude));
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
