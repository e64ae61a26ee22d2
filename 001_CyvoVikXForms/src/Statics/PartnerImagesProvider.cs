using System;
using Xamarin.Forms;
using static CyvoVik.XForms.Data.Services;


namespace CyvoVik.XForms.Statics
{
    public static class PartnerImagesProvider
    {
        private static ImageSource bigLogo;
        private static ImageSource smallLogo;

        public static ImageSource BigLogo
        {
            get { return LoadLogo("partnerLogoBig", SizeLogo.BIG); }
        }

        public static ImageSource SmallLogo
        {
            get { return LoadLogo("partnerLogoSmall", SizeLogo.SMALL); }
        }

        public static ImageSource MenuLogo
        {
            get { return LoadLogo("partnerLogoSmall", SizeLogo.MENU); }
        }

        /// <summary>
        /// Partners get the logo read from stored files; everyone else, and partners whose read
        /// throws while building the source, get the bundled image, with its own image for the
        /// menu.
        /// </summary>
        private static ImageSource LoadLogo(string imageName, SizeLogo size)
        {
            if (UserInfo.IsPartner())
            {
                try
                {
                    // The file is read when the stream is requested, and Result blocks that thread
                    // until the read ends.
                    return ImageSource.FromStream(() =>
                    {
                        var ret = FileService.Read("images", imageName).Result;
                        return ret;
                    });
                }
                catch (Exception ex)
                {
                }
            }
            if (size == SizeLogo.MENU)
                return ImageSource.FromFile(ImageNames.LOGO_MENU);

            return ImageSource.FromFile(ImageNames.LOGO_APP);
        }
    }
}
