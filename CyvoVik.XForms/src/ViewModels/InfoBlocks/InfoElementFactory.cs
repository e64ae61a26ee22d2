using CyvoVik.XForms.Controls.InfoBlocks;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using CyvoVik.XForms.Statics;
using CyvoVik.XForms.Utils.Enum;
using CyvoVik.XForms.ViewModels.Browser;
using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
    /// <summary>
    /// Picks the view for an info element by its runtime type.
    /// </summary>
    public class InfoElementFactory
    {
        /// <summary>
        /// Order matters: subclasses must be tested before their bases, or the base control is
        /// chosen.
        /// </summary>
        public static View GetInfoBlockControl(IInfoElement infoElement, bool IsCarousel = false)
        {
            // An element that is an InfoBlock never reaches the group tests below, even when none
            // of its own branches match, so it goes straight to the exception. Within this branch
            // a type that passes several checks gets the control of the earliest one. For example,
            // a ScrollIconInfo with an empty Subtitulo gets IconControl, while one with a
            // Subtitulo gets IconWithSubtitleControl.
            if (infoElement is InfoBlock)
            {
                // Address is opened in the maps link without an empty check.
                if (infoElement is AddressInfo)
                    return new BlockTextWithActionImageControl<AddressInfo>((AddressInfo)infoElement,
                        async (address) => { await Linker.FollowLink(Lint.TO_MAP_ADDR, address.Address); },
                        ImageNames.DIRECTION_ICON);
                else if (infoElement is PhoneInfo && !String.IsNullOrEmpty(((PhoneInfo)infoElement).PhoneNumber))
                    return new BlockTextWithActionImageControl<PhoneInfo>((PhoneInfo)infoElement,
                        (phone) => { Device.OpenUri(new Uri("tel:" + phone.PhoneNumber)); },
                        ImageNames.PHONE_ICON);
                else if (infoElement is UrlInfo && !String.IsNullOrEmpty(((UrlInfo)infoElement).Url))
                    return new BlockTextWithActionImageControl<UrlInfo>((UrlInfo)infoElement,
                        (web) => { Device.OpenUri(new Uri("http://" + web.Url)); },
                        ImageNames.WEBLINK_ICON);
                else if (infoElement is EmailInfo && !String.IsNullOrEmpty(((EmailInfo)infoElement).Email))
                    return new BlockTextWithActionImageControl<EmailInfo>((EmailInfo)infoElement,
                        (mail) => { Device.OpenUri(new Uri("mailto:" + mail.Email)); },
                        ImageNames.EMAIL_ICON);
                else if(infoElement is HelpInfo)
                    return new HelpDisplay((HelpInfo)infoElement);

                else if (infoElement is IconWithSubtitleInfo)
                    return new IconWithSubtitleControl((IconWithSubtitleInfo)infoElement);

                else if (infoElement is ScrollIconInfo)
                {
                    // ScrollIconInfo without Subtitulo falls back to the plain icon control.
                    if (String.IsNullOrEmpty(((ScrollIconInfo)infoElement).Subtitulo))
                        return new IconControl((ScrollIconInfo)infoElement);
                    else
                        return new IconWithSubtitleControl((ScrollIconInfo)infoElement);
                }

                else if (infoElement is IconInfo)
                    return new OldIconControl((IconInfo)infoElement);
                else if (infoElement is RestrictedInfo)
                    return new RestrictedInfoControl((RestrictedInfo)infoElement);

                else if (infoElement is TextInfo)
                    return new TextInfoControl((TextInfo)infoElement, true, true, 20, 15, true);

                else if (infoElement is AreaChartInfo)
                    return new AreaChartControl((AreaChartInfo)infoElement, IsCarousel);

                else if (infoElement is PersonInfo)
                    return new LinkDisplayElement((PersonInfo)infoElement);

                else if (infoElement is LabelBlock)
                    return new LabelInfoControl((LabelBlock)infoElement);
                else if (infoElement is ActionBlock)
                    return new ButtonBlockControl((ActionBlock)infoElement);
                else if (infoElement is EditTextInfo)
                    return new EditTextInfoControl((EditTextInfo)infoElement);
                else if (infoElement is PasswordInfo)
                    return new PasswordInfoControl((PasswordInfo)infoElement);
                else if (infoElement is PasswordEntriesController)
                    return new DisplayPasswordsControl((PasswordEntriesController)infoElement);
            }
            else if (infoElement is InfoGroup)
            {
                // Specific group types come first because each derives from TitledInfoGroup.
                if (infoElement is ListInfoGroup)
                    return new ListBlockControl((ListInfoGroup)infoElement);
                else if (infoElement is HorizontalSlideInfoGroup)
                    return new HorizontalScrollControl((HorizontalSlideInfoGroup)infoElement);
                else if (infoElement is CarouselSlideInfoGroup)
                    return new CarouselControl((CarouselSlideInfoGroup)infoElement);
                else if (infoElement is TitledInfoGroup)
                    return new TitledInfoGroupControl((TitledInfoGroup)infoElement);
            }

            // Also reached by phone, URL or email blocks with an empty value, since no later
            // branch takes them.
            throw new NotSupportedException("This InfoBlock Type is not supported.");
        }
    }
}
