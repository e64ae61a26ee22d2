/*
 * Describes a map location as text, latitude, longitude and a zoom level, with value equality over
 * the description and the coordinates.
 */
namespace CyvoVik.XForms.Data.Interfaces.Platform
{
	public class Location
	{
		public Location ()
		{
			this.Description = string.Empty;
			this.Latitude = 0d;
			this.Longitude = 0d;
			this.Zoom = ZoomType.NONE;
		}

        public Location(string description, double latitude, double longitude, ZoomType zoom =  ZoomType.NONE)
        {
            this.Description = description;
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Zoom = zoom;
        }

        public ZoomType Zoom
        {
            get;
            set;
        }

		public string Description { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		/// <summary>
		/// Zoom takes no part in equality, so two locations that differ only in zoom are equal;
		/// coordinates compare with exact double equality.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (obj is Location) {
				var other = (Location)obj;
				return this.Description == other.Description && this.Latitude == other.Latitude && this.Longitude == other.Longitude;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Combines the same three fields as Equals. Description must not be null or this throws;
		/// the parameterless constructor starts it as an empty string.
		/// </summary>
		public override int GetHashCode ()
		{
			return this.Description.GetHashCode () ^ this.Latitude.GetHashCode () ^ this.Longitude.GetHashCode ();
		}
	}
}
