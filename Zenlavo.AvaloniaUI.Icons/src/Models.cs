/*
 * Exposes each SVG in the Models resource folder as a static IImage property of Models. Each
 * getter passes a fixed avares URI to GetSvgImage on a static SvgImageCache owned by Models and
 * returns the result. Most file names have the form "group - item". The property name is the file
 * name with every space and hyphen turned into an underscore, so the " - " separator becomes three
 * underscores. Members follow the ordinal order of the full file names, group included.
 */
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons {
    /// <summary>
    /// Models has no instance members and serves only as the home of the static properties and
    /// their cache.
    /// </summary>
    public class Models {
        /// <summary>
        /// The static field initializer builds this before the first getter reads it. It belongs to
        /// Models alone, since the other icon classes each create their own.
        /// </summary>
        static SvgImageCache cache = new SvgImageCache();
        /// <summary>
        /// As an example of the naming rule, "Aktivnye komponenty - arsenid-gallievyj polevoj
        /// tranzistor.svg" gives Aktivnye_komponenty___arsenid_gallievyj_polevoj_tranzistor. The
        /// space-hyphen-space becomes three underscores, and the hyphen inside the word becomes
        /// one.
        /// </summary>
        public static Avalonia.Media.IImage Aktivnye_komponenty___arsenid_gallievyj_polevoj_tranzistor {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - arsenid-gallievyj polevoj tranzistor.svg");
            }
        }
        /// <summary>
        /// The s podlozhkoj variant sorts before the plain n-tipa file because its name continues
        /// with a space (0x20) where the other file name has a dot (0x2E).
        /// </summary>
        public static Avalonia.Media.IImage Aktivnye_komponenty___bipoljarnyj_tranzistor_n_tipa_s_podlozhkoj {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - bipoljarnyj tranzistor n-tipa s podlozhkoj.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___bipoljarnyj_tranzistor_n_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - bipoljarnyj tranzistor n-tipa.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___bipoljarnyj_tranzistor_p_tipa_s_podlozhkoj {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - bipoljarnyj tranzistor p-tipa s podlozhkoj.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___bipoljarnyj_tranzistor_p_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - bipoljarnyj tranzistor p-tipa.svg");
            }
        }
        /// <summary>
        /// The DN, DP, N and P variants are in ordinal order. D (0x44) puts DN and DP ahead of N
        /// (0x4E), which comes before P (0x50).
        /// </summary>
        public static Avalonia.Media.IImage Aktivnye_komponenty___mop_tranzistor_DN_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - mop tranzistor DN-tipa.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___mop_tranzistor_DP_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - mop tranzistor DP-tipa.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___mop_tranzistor_N_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - mop tranzistor N-tipa.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___mop_tranzistor_P_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - mop tranzistor P-tipa.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___operacionnyj_usilitel {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - operacionnyj usilitel.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___polevoj_tranzistor_n_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - polevoj tranzistor n-tipa.svg");
            }
        }
        public static Avalonia.Media.IImage Aktivnye_komponenty___polevoj_tranzistor_p_tipa {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Aktivnye komponenty - polevoj tranzistor p-tipa.svg");
            }
        }
        /// <summary>
        /// The two Funkcionalnye_istochniki entries differ only in their final words. Both sort
        /// ahead of Load because F (0x46) comes before L (0x4C).
        /// </summary>
        public static Avalonia.Media.IImage Funkcionalnye_istochniki___funkcionalnyj_istochnik_naprjazhenija {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Funkcionalnye istochniki - funkcionalnyj istochnik naprjazhenija.svg");
            }
        }
        public static Avalonia.Media.IImage Funkcionalnye_istochniki___funkcionalnyj_istochnik_toka {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Funkcionalnye istochniki - funkcionalnyj istochnik toka.svg");
            }
        }
        /// <summary>
        /// Load and Source have no group prefix, so their property names equal their file names.
        /// They still sit at their ordinal places among the grouped entries: Load after the
        /// Funkcionalnye entries and before the Mnogopolosniki ones.
        /// </summary>
        public static Avalonia.Media.IImage Load {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Load.svg");
            }
        }
        /// <summary>
        /// Within Mnogopolosniki the entries are ordered by the first letter of the item part, c,
        /// d, s, v, as ordinal comparison requires.
        /// </summary>
        public static Avalonia.Media.IImage Mnogopolosniki___chetyrehpolosnik {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Mnogopolosniki - chetyrehpolosnik.svg");
            }
        }
        public static Avalonia.Media.IImage Mnogopolosniki___dvuhpolosnik {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Mnogopolosniki - dvuhpolosnik.svg");
            }
        }
        public static Avalonia.Media.IImage Mnogopolosniki___shestipolosnik {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Mnogopolosniki - shestipolosnik.svg");
            }
        }
        public static Avalonia.Media.IImage Mnogopolosniki___vosmipolosnik {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Mnogopolosniki - vosmipolosnik.svg");
            }
        }
        public static Avalonia.Media.IImage Nezavisimye_istochniki___batareja {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Nezavisimye istochniki - batareja.svg");
            }
        }
        public static Avalonia.Media.IImage Nezavisimye_istochniki___istochnik_naprjazhenija {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Nezavisimye istochniki - istochnik naprjazhenija.svg");
            }
        }
        public static Avalonia.Media.IImage Nezavisimye_istochniki___istochnik_toka {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Nezavisimye istochniki - istochnik toka.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___diod {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - diod.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___dlinnaja_linija {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - dlinnaja linija.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___dvuhobmotochnyj_transformator {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - dvuhobmotochnyj transformator.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___induktivnost {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - induktivnost.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___kondensator {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - kondensator.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___magnitnyj_serdechnik {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - magnitnyj serdechnik.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___perekljuchatel_upravljaemyj_naprjazheniem {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - perekljuchatel upravljaemyj naprjazheniem.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___perekljuchatel_upravljaemyj_tokom {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - perekljuchatel upravljaemyj tokom.svg");
            }
        }
        /// <summary>
        /// rezistor-potenciometr comes before rezistor.svg because a hyphen (0x2D) sorts before a
        /// dot (0x2E). Once both become property names, that hyphen is an underscore, so the order
        /// is only explained by the file names.
        /// </summary>
        public static Avalonia.Media.IImage Passivnye_elementy___rezistor_potenciometr {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - rezistor-potenciometr.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___rezistor {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - rezistor.svg");
            }
        }
        public static Avalonia.Media.IImage Passivnye_elementy___vzaimnaja_induktivnost {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Passivnye elementy - vzaimnaja induktivnost.svg");
            }
        }
        public static Avalonia.Media.IImage Source {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Source.svg");
            }
        }
        /// <summary>
        /// Names this long are legal C# identifiers and follow the same rule. The four
        /// Upravljaemye_istochniki entries differ only in their last words, so a copied getter
        /// needs both its property name and its path changed together, or two names will load the
        /// same file.
        /// </summary>
        public static Avalonia.Media.IImage Upravljaemye_istochniki___istochnik_naprjazhenija_upravljaemyj_naprjazheniem {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Upravljaemye istochniki - istochnik naprjazhenija upravljaemyj naprjazheniem.svg");
            }
        }
        public static Avalonia.Media.IImage Upravljaemye_istochniki___istochnik_naprjazhenija_upravljaemyj_tokom {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Upravljaemye istochniki - istochnik naprjazhenija upravljaemyj tokom.svg");
            }
        }
        public static Avalonia.Media.IImage Upravljaemye_istochniki___istochnik_toka_upravljaemyj_naprjazheniem {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Upravljaemye istochniki - istochnik toka upravljaemyj naprjazheniem.svg");
            }
        }
        public static Avalonia.Media.IImage Upravljaemye_istochniki___istochnik_toka_upravljaemyj_tokom {
            get {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Models/Upravljaemye istochniki - istochnik toka upravljaemyj tokom.svg");
            }
        }
    }
}
