// Stand-in for SlideOverKit's MenuOrientation (package not served here): the side a menu slides
// in from.
namespace SlideOverKit
{
    public enum MenuOrientation
    {
        TopToBottom,
        RightToLeft
    }
}
