/*
 * Defines shared colors as static fields, built from hex strings, 0–255 RGB values or 0–1 RGBA
 * fractions; every color except StatusBarTextColor is readonly.
 */
using Xamarin.Forms;

namespace CyvoVik.XForms.Statics
{
	public static class Palette
	{
		public static readonly Color NavigationBarColor = Color.FromHex("20457C");
		public static readonly Color FrameColor = Color.White;
		public static readonly Color MenuColor = Color.FromHex("e5ebf4");
		public static readonly Color TextMenuColor = Color.FromHex("3e75d0");
		public static readonly Color MapTabButtonColorActive = Color.FromHex("0346AF");
		public static readonly Color MapTabButtonColor = Color.FromHex("3e75d0");
		/// <summary>
		/// 51,51,51 is #333333, the same value as GroupTitlesTextColor.
		/// </summary>
		public static readonly Color MenuDataColor = Color.FromRgb(51, 51, 51);
		public static readonly Color DarkGray = Color.FromHex("959595");
		public static readonly Color _002 = Color.FromHex("42947D");
		public static readonly Color NavigationBarTextColor = Color.White;
		public static readonly Color AccentColor = Color.FromHex("8DE2D5");
		public static readonly Color Facebook = Color.FromHex("2B78E4");
		public static readonly Color LinkedIn = Color.FromHex("073763");
		public static readonly Color TextColor = Color.Black;
		public static readonly Color Google = Color.FromHex("CC0000");
        public static readonly Color Mustard = Color.FromHex("FFD966");
        /// <summary>
        /// FromHex accepts a leading #, so this parses like the unprefixed values above.
        /// </summary>
        public static readonly Color LinkColor = Color.FromHex("#0446af");

		/// <summary>
		/// 237,237,237 equals EDEDED, the same gray as BackgroundGrayMap.
		/// </summary>
		public static readonly Color GroupTitlesBackgroundColor = Color.FromRgb(237, 237, 237);
		public static readonly Color GroupTitlesTextColor = Color.FromRgb(51, 51, 51);
		public static readonly Color BackgroundColor = Color.White;
		public static readonly Color ButtonBlue = Color.FromHex("4A7AB4");
		public static readonly Color ButtonGreen = Color.FromHex("93C62D");

        public static readonly Color BackgroundGray = Color.FromHex("AEAEAE");
        public static readonly Color BackgroundGrayMap = Color.FromHex("EDEDED");
        public static readonly Color TextGrayMap = Color.FromHex("9D9D9D");
        /// <summary>
        /// FromRgba takes fractions: 0.93 × 255 ≈ 237, so this is about BackgroundGrayMap at 85%
        /// opacity.
        /// </summary>
        public static readonly Color BackgroundGrayMapTranslucid = Color.FromRgba(0.93, 0.93, 0.93, 0.85);
        /// <summary>
        /// White at 85% opacity.
        /// </summary>
        public static readonly Color BackgroundColorTranslucid = Color.FromRgba(1, 1, 1, 0.85);

		public static readonly Color Gray = Color.FromRgb(205, 203, 203);

		/// <summary>
		/// Not readonly, so code can reassign it at run time and readers get whatever value was
		/// last stored.
		/// </summary>
		public static Color StatusBarTextColor = Color.FromRgb(255, 255, 255);
	}
}
