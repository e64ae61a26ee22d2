/*
 * Declares three enums; SocialMedia starts at one, so its default value zero matches no named
 * member.
 */
using System;

namespace CyvoVik.XForms.Utils.Enum {
    public enum LocationTabbedEnum {
        MAPA,
        LISTA
    }

    public enum SocialMedia {
        Google = 1,Facebook = 2,LinkedIn = 3
    }

    public enum TipoPinEnum {
        SIMPLE,
        MULTIPLE
    }
}
