/*
 * Maps icon codes from data to IconImage values and then to UI elements. Recognize turns a code
 * string into an IconImage and falls back to NONE. GetImageResource picks a resource name for that
 * icon. GetImageForIcon then builds a plain Image from that name or, when the name is empty, a
 * small filled CircleImage whose colour comes from GetColor.
 */
using CyvoVik.XForms.Statics;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    public class IconImageRecognizer {
        /// <summary>
        /// Report's icons code
        /// </summary>
        public const string
	        ICON_UP = "ICO_UP",
	        ICON_SAME = "ICO_SAME",
	        ICON_DOWN = "ICO_DOWN",
	        ICON_STATUS = "ICO_SITUACION",
	        ICON_RED = "ICO_PELOTA_ROJA",
	        ICON_YELLOW = "ICO_PELOTA_AMARILLA",
	        ICON_GREEN = "ICO_PELOTA_VERDE";

        /// <summary>
        /// Recognize the image annotation.
        /// </summary>
        /// <param name="iconName">Icon name.</param>
        /// <returns>The image.</returns>
        public static IconImage Recognize(string iconName)
        {
            // Codes are matched exactly and case-sensitively; null or any unknown code gives NONE.
            switch (iconName)
            {
                case ICON_UP:
                    return IconImage.UP;
                case ICON_SAME:
                    return IconImage.SAME;
                case ICON_DOWN:
                    return IconImage.DOWN;
                case ICON_RED:
                    return IconImage.RED;
                case ICON_YELLOW:
                    return IconImage.YELLOW;
                case ICON_GREEN:
                    return IconImage.GREEN;
                case ICON_STATUS:
                    return IconImage.STATUS;
                default:
                    return IconImage.NONE;
            }
	    }

        public static string GetImageResource(IconImage icon)
        {
            // An empty string marks icons that are drawn as coloured circles instead of images;
            // NONE is among them, so it becomes a transparent circle.
            switch (icon)
            {
                case IconImage.UP:
                    return ImageNames.UP_GREEN;
                case IconImage.DOWN:
                    return ImageNames.DOWN_RED;
                case IconImage.SAME:
                    return "Same";
	            case IconImage.GREEN:
	            case IconImage.RED:
	            case IconImage.YELLOW:
	            case IconImage.NONE:
		            return "";
	            case IconImage.STATUS:
		            return "Status";
                default:
                    // Reached only by an IconImage value not listed above.
                    throw new System.ArgumentException("IconImage is invalid");
            }
		}

	    public static Image GetImageForIcon(IconImage icon)
	    {
		    var iconImageName = GetImageResource(icon);
		    // Empty names (GREEN, RED, YELLOW, NONE) give a 20 by 20 circle with zero border
		    // thickness; any other name is used directly as the image source.
		    if (string.IsNullOrEmpty(iconImageName))
		    {
			    var image = new CircleImage
			    {
				    FillColor = GetColor(icon),
				    VerticalOptions = LayoutOptions.CenterAndExpand,
				    HorizontalOptions = LayoutOptions.CenterAndExpand,
				    BorderThickness = 0,
				    BorderColor = Color.Black,
				    WidthRequest = 20,
				    HeightRequest = 20,
			    };

			    return image;
		    }
		    else
		    {
			    var image = new Image
			    {
				    Source = iconImageName,
				    HorizontalOptions = LayoutOptions.CenterAndExpand
			    };

			    return image;
		    }
	    }

	    /// <summary>
	    /// Only GREEN, RED and YELLOW have a fill colour; any other icon, NONE included, is
	    /// transparent.
	    /// </summary>
	    private static Color GetColor(IconImage icon)
	    {
		    switch (icon)
		    {
			    case IconImage.GREEN:	return Color.FromRgb(128, 165, 27);
			    case IconImage.RED:		return Color.FromRgb(226, 73, 26);
			    case IconImage.YELLOW:	return Color.FromRgb(218, 203, 30);

				default:
				    return Color.Transparent;
			}
	    }
    }
}
