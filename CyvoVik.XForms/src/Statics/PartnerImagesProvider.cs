/*
 * Supplies the app's logo images. For a partner user the logo is read from the file service's
 * images folder. Otherwise, or when that read throws, a bundled file is used. Every get of a
 * property reads again through LoadLogo, and nothing is cached between calls.
 */
using System;
using System.IO;
using System.Threading.Tasks;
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
        /// The big and small partner logos differ only by file name. The size matters only on the
        /// fallback path: MENU picks the menu file, and BIG or SMALL both get the app logo.
        /// </summary>
        private static ImageSource LoadLogo(string imageName, SizeLogo size)
        {
            if (UserInfo.IsPartner())
            {
                try
                {
                    // The file is read here, on a pool thread so that the read's continuation does
                    // not wait for this (main) thread, and Result blocks this thread until it ends.
                    byte[] data;
                    using (var ret = Task.Run(() => FileService.Read("images", imageName)).Result)
                    using (var ms = new MemoryStream())
                    {
                        ret.CopyTo(ms);
                        // The bytes are copied out so the stream factory below can hand back a
                        // fresh MemoryStream each time the ImageSource asks for one.
                        data = ms.ToArray();
                    }
                    return ImageSource.FromStream(() => new MemoryStream(data));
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
