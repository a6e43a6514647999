/*
 * Defines a 32-bit script tag value type and a named constant for each listed script. Every
 * constant except HB_SCRIPT_INVALID is built once by HB_TAG from four characters, with the first
 * character in the high byte, so the hex digits read in the same order as the letters. Instances
 * compare and hash only by their single uint field, which also gives the struct the size of a
 * plain 32-bit unsigned integer. ToString maps a value back to a constant name by scanning the
 * public static properties with reflection.
 */
using System.Reflection;

namespace Zenlavo.Drawing.Linux.Interop {
    /// <summary>
    /// default(hb_script_t) holds zero, the same value as HB_SCRIPT_INVALID. So an unset field or a
    /// fresh array element compares equal to HB_SCRIPT_INVALID and prints as that name, not as any
    /// script.
    /// </summary>
    public struct hb_script_t {
        /// <summary>
        /// Static auto-property initializers run once, in textual order, before any of these
        /// properties is first read. HB_TAG reads no other static state, so moving or adding a
        /// property changes no existing value. 'Z','y','y','y' packs to 0x5A797979.
        /// </summary>
        public static hb_script_t HB_SCRIPT_COMMON {
            get;
        } = HB_TAG('Z', 'y', 'y', 'y');
        /// <summary>
        /// 'Z','i','n','h' packs to 0x5A696E68. It shares the high byte 0x5A with HB_SCRIPT_COMMON,
        /// HB_SCRIPT_UNKNOWN and HB_SCRIPT_MATH, and only the lower three bytes tell them apart.
        /// </summary>
        public static hb_script_t HB_SCRIPT_INHERITED {
            get;
        } = HB_TAG('Z', 'i', 'n', 'h');
        /// <summary>
        /// 'Z','z','z','z' packs to 0x5A7A7A7A, which is nonzero, so HB_SCRIPT_UNKNOWN and
        /// HB_SCRIPT_INVALID are different values. == between them is false, and a test for one
        /// will not catch the other.
        /// </summary>
        public static hb_script_t HB_SCRIPT_UNKNOWN {
            get;
        } = HB_TAG('Z', 'z', 'z', 'z');
        /// <summary>
        /// Each character is cast to byte and placed in its own byte: 'A'=0x41, 'r'=0x72, 'a'=0x61
        /// and 'b'=0x62 give 0x41726162.
        /// </summary>
        public static hb_script_t HB_SCRIPT_ARABIC {
            get;
        } = HB_TAG('A', 'r', 'a', 'b');
        public static hb_script_t HB_SCRIPT_ARMENIAN {
            get;
        } = HB_TAG('A', 'r', 'm', 'n');
        public static hb_script_t HB_SCRIPT_BENGALI {
            get;
        } = HB_TAG('B', 'e', 'n', 'g');
        public static hb_script_t HB_SCRIPT_CYRILLIC {
            get;
        } = HB_TAG('C', 'y', 'r', 'l');
        public static hb_script_t HB_SCRIPT_DEVANAGARI {
            get;
        } = HB_TAG('D', 'e', 'v', 'a');
        public static hb_script_t HB_SCRIPT_GEORGIAN {
            get;
        } = HB_TAG('G', 'e', 'o', 'r');
        public static hb_script_t HB_SCRIPT_GREEK {
            get;
        } = HB_TAG('G', 'r', 'e', 'k');
        public static hb_script_t HB_SCRIPT_GUJARATI {
            get;
        } = HB_TAG('G', 'u', 'j', 'r');
        public static hb_script_t HB_SCRIPT_GURMUKHI {
            get;
        } = HB_TAG('G', 'u', 'r', 'u');
        public static hb_script_t HB_SCRIPT_HANGUL {
            get;
        } = HB_TAG('H', 'a', 'n', 'g');
        /// <summary>
        /// 'H','a','n','i' gives 0x48616E69, while HB_SCRIPT_HANGUL's 'H','a','n','g' gives
        /// 0x48616E67. They differ only in the low byte, and Equals compares the whole uint, so
        /// that one character keeps them distinct.
        /// </summary>
        public static hb_script_t HB_SCRIPT_HAN {
            get;
        } = HB_TAG('H', 'a', 'n', 'i');
        public static hb_script_t HB_SCRIPT_HEBREW {
            get;
        } = HB_TAG('H', 'e', 'b', 'r');
        public static hb_script_t HB_SCRIPT_HIRAGANA {
            get;
        } = HB_TAG('H', 'i', 'r', 'a');
        public static hb_script_t HB_SCRIPT_KANNADA {
            get;
        } = HB_TAG('K', 'n', 'd', 'a');
        public static hb_script_t HB_SCRIPT_KATAKANA {
            get;
        } = HB_TAG('K', 'a', 'n', 'a');
        /// <summary>
        /// Tags always take exactly four characters. Where the name is shorter, the tag repeats a
        /// letter, as in 'Laoo' here and 'Yiii', 'Nkoo', 'Vaii' and 'Mroo' below, and the repeated
        /// letters are part of the value.
        /// </summary>
        public static hb_script_t HB_SCRIPT_LAO {
            get;
        } = HB_TAG('L', 'a', 'o', 'o');
        /// <summary>
        /// Letter case changes the value: 'L','a','t','n' gives 0x4C61746E, while all-lowercase
        /// 'l','a','t','n' would give 0x6C61746E and match no constant here. New tags must keep the
        /// exact capitalization.
        /// </summary>
        public static hb_script_t HB_SCRIPT_LATIN {
            get;
        } = HB_TAG('L', 'a', 't', 'n');
        public static hb_script_t HB_SCRIPT_MALAYALAM {
            get;
        } = HB_TAG('M', 'l', 'y', 'm');
        public static hb_script_t HB_SCRIPT_ORIYA {
            get;
        } = HB_TAG('O', 'r', 'y', 'a');
        public static hb_script_t HB_SCRIPT_TAMIL {
            get;
        } = HB_TAG('T', 'a', 'm', 'l');
        public static hb_script_t HB_SCRIPT_TELUGU {
            get;
        } = HB_TAG('T', 'e', 'l', 'u');
        public static hb_script_t HB_SCRIPT_THAI {
            get;
        } = HB_TAG('T', 'h', 'a', 'i');
        public static hb_script_t HB_SCRIPT_TIBETAN {
            get;
        } = HB_TAG('T', 'i', 'b', 't');
        public static hb_script_t HB_SCRIPT_BOPOMOFO {
            get;
        } = HB_TAG('B', 'o', 'p', 'o');
        public static hb_script_t HB_SCRIPT_BRAILLE {
            get;
        } = HB_TAG('B', 'r', 'a', 'i');
        public static hb_script_t HB_SCRIPT_CANADIAN_SYLLABICS {
            get;
        } = HB_TAG('C', 'a', 'n', 's');
        public static hb_script_t HB_SCRIPT_CHEROKEE {
            get;
        } = HB_TAG('C', 'h', 'e', 'r');
        public static hb_script_t HB_SCRIPT_ETHIOPIC {
            get;
        } = HB_TAG('E', 't', 'h', 'i');
        public static hb_script_t HB_SCRIPT_KHMER {
            get;
        } = HB_TAG('K', 'h', 'm', 'r');
        public static hb_script_t HB_SCRIPT_MONGOLIAN {
            get;
        } = HB_TAG('M', 'o', 'n', 'g');
        public static hb_script_t HB_SCRIPT_MYANMAR {
            get;
        } = HB_TAG('M', 'y', 'm', 'r');
        public static hb_script_t HB_SCRIPT_OGHAM {
            get;
        } = HB_TAG('O', 'g', 'a', 'm');
        public static hb_script_t HB_SCRIPT_RUNIC {
            get;
        } = HB_TAG('R', 'u', 'n', 'r');
        public static hb_script_t HB_SCRIPT_SINHALA {
            get;
        } = HB_TAG('S', 'i', 'n', 'h');
        public static hb_script_t HB_SCRIPT_SYRIAC {
            get;
        } = HB_TAG('S', 'y', 'r', 'c');
        public static hb_script_t HB_SCRIPT_THAANA {
            get;
        } = HB_TAG('T', 'h', 'a', 'a');
        public static hb_script_t HB_SCRIPT_YI {
            get;
        } = HB_TAG('Y', 'i', 'i', 'i');
        public static hb_script_t HB_SCRIPT_DESERET {
            get;
        } = HB_TAG('D', 's', 'r', 't');
        public static hb_script_t HB_SCRIPT_GOTHIC {
            get;
        } = HB_TAG('G', 'o', 't', 'h');
        /// <summary>
        /// The tag letters need not spell the property name: this one is 'Ital', HB_SCRIPT_TAI_THAM
        /// uses 'Lana', HB_SCRIPT_MIAO 'Plrd' and HB_SCRIPT_KHUDAWADI 'Sind'. Matching is always by
        /// packed value, never by name.
        /// </summary>
        public static hb_script_t HB_SCRIPT_OLD_ITALIC {
            get;
        } = HB_TAG('I', 't', 'a', 'l');
        public static hb_script_t HB_SCRIPT_BUHID {
            get;
        } = HB_TAG('B', 'u', 'h', 'd');
        public static hb_script_t HB_SCRIPT_HANUNOO {
            get;
        } = HB_TAG('H', 'a', 'n', 'o');
        public static hb_script_t HB_SCRIPT_TAGALOG {
            get;
        } = HB_TAG('T', 'g', 'l', 'g');
        public static hb_script_t HB_SCRIPT_TAGBANWA {
            get;
        } = HB_TAG('T', 'a', 'g', 'b');
        public static hb_script_t HB_SCRIPT_CYPRIOT {
            get;
        } = HB_TAG('C', 'p', 'r', 't');
        public static hb_script_t HB_SCRIPT_LIMBU {
            get;
        } = HB_TAG('L', 'i', 'm', 'b');
        public static hb_script_t HB_SCRIPT_LINEAR_B {
            get;
        } = HB_TAG('L', 'i', 'n', 'b');
        public static hb_script_t HB_SCRIPT_OSMANYA {
            get;
        } = HB_TAG('O', 's', 'm', 'a');
        public static hb_script_t HB_SCRIPT_SHAVIAN {
            get;
        } = HB_TAG('S', 'h', 'a', 'w');
        public static hb_script_t HB_SCRIPT_TAI_LE {
            get;
        } = HB_TAG('T', 'a', 'l', 'e');
        public static hb_script_t HB_SCRIPT_UGARITIC {
            get;
        } = HB_TAG('U', 'g', 'a', 'r');
        public static hb_script_t HB_SCRIPT_BUGINESE {
            get;
        } = HB_TAG('B', 'u', 'g', 'i');
        public static hb_script_t HB_SCRIPT_COPTIC {
            get;
        } = HB_TAG('C', 'o', 'p', 't');
        public static hb_script_t HB_SCRIPT_GLAGOLITIC {
            get;
        } = HB_TAG('G', 'l', 'a', 'g');
        public static hb_script_t HB_SCRIPT_KHAROSHTHI {
            get;
        } = HB_TAG('K', 'h', 'a', 'r');
        public static hb_script_t HB_SCRIPT_NEW_TAI_LUE {
            get;
        } = HB_TAG('T', 'a', 'l', 'u');
        /// <summary>
        /// 'X','p','e','o' gives 0x5870656F. HB_SCRIPT_CUNEIFORM below also starts with 'X', so
        /// both share the high byte 0x58.
        /// </summary>
        public static hb_script_t HB_SCRIPT_OLD_PERSIAN {
            get;
        } = HB_TAG('X', 'p', 'e', 'o');
        public static hb_script_t HB_SCRIPT_SYLOTI_NAGRI {
            get;
        } = HB_TAG('S', 'y', 'l', 'o');
        public static hb_script_t HB_SCRIPT_TIFINAGH {
            get;
        } = HB_TAG('T', 'f', 'n', 'g');
        public static hb_script_t HB_SCRIPT_BALINESE {
            get;
        } = HB_TAG('B', 'a', 'l', 'i');
        public static hb_script_t HB_SCRIPT_CUNEIFORM {
            get;
        } = HB_TAG('X', 's', 'u', 'x');
        public static hb_script_t HB_SCRIPT_NKO {
            get;
        } = HB_TAG('N', 'k', 'o', 'o');
        public static hb_script_t HB_SCRIPT_PHAGS_PA {
            get;
        } = HB_TAG('P', 'h', 'a', 'g');
        public static hb_script_t HB_SCRIPT_PHOENICIAN {
            get;
        } = HB_TAG('P', 'h', 'n', 'x');
        public static hb_script_t HB_SCRIPT_CARIAN {
            get;
        } = HB_TAG('C', 'a', 'r', 'i');
        public static hb_script_t HB_SCRIPT_CHAM {
            get;
        } = HB_TAG('C', 'h', 'a', 'm');
        public static hb_script_t HB_SCRIPT_KAYAH_LI {
            get;
        } = HB_TAG('K', 'a', 'l', 'i');
        public static hb_script_t HB_SCRIPT_LEPCHA {
            get;
        } = HB_TAG('L', 'e', 'p', 'c');
        public static hb_script_t HB_SCRIPT_LYCIAN {
            get;
        } = HB_TAG('L', 'y', 'c', 'i');
        public static hb_script_t HB_SCRIPT_LYDIAN {
            get;
        } = HB_TAG('L', 'y', 'd', 'i');
        public static hb_script_t HB_SCRIPT_OL_CHIKI {
            get;
        } = HB_TAG('O', 'l', 'c', 'k');
        public static hb_script_t HB_SCRIPT_REJANG {
            get;
        } = HB_TAG('R', 'j', 'n', 'g');
        public static hb_script_t HB_SCRIPT_SAURASHTRA {
            get;
        } = HB_TAG('S', 'a', 'u', 'r');
        public static hb_script_t HB_SCRIPT_SUNDANESE {
            get;
        } = HB_TAG('S', 'u', 'n', 'd');
        public static hb_script_t HB_SCRIPT_VAI {
            get;
        } = HB_TAG('V', 'a', 'i', 'i');
        public static hb_script_t HB_SCRIPT_AVESTAN {
            get;
        } = HB_TAG('A', 'v', 's', 't');
        public static hb_script_t HB_SCRIPT_BAMUM {
            get;
        } = HB_TAG('B', 'a', 'm', 'u');
        public static hb_script_t HB_SCRIPT_EGYPTIAN_HIEROGLYPHS {
            get;
        } = HB_TAG('E', 'g', 'y', 'p');
        public static hb_script_t HB_SCRIPT_IMPERIAL_ARAMAIC {
            get;
        } = HB_TAG('A', 'r', 'm', 'i');
        public static hb_script_t HB_SCRIPT_INSCRIPTIONAL_PAHLAVI {
            get;
        } = HB_TAG('P', 'h', 'l', 'i');
        public static hb_script_t HB_SCRIPT_INSCRIPTIONAL_PARTHIAN {
            get;
        } = HB_TAG('P', 'r', 't', 'i');
        public static hb_script_t HB_SCRIPT_JAVANESE {
            get;
        } = HB_TAG('J', 'a', 'v', 'a');
        public static hb_script_t HB_SCRIPT_KAITHI {
            get;
        } = HB_TAG('K', 't', 'h', 'i');
        public static hb_script_t HB_SCRIPT_LISU {
            get;
        } = HB_TAG('L', 'i', 's', 'u');
        public static hb_script_t HB_SCRIPT_MEETEI_MAYEK {
            get;
        } = HB_TAG('M', 't', 'e', 'i');
        public static hb_script_t HB_SCRIPT_OLD_SOUTH_ARABIAN {
            get;
        } = HB_TAG('S', 'a', 'r', 'b');
        public static hb_script_t HB_SCRIPT_OLD_TURKIC {
            get;
        } = HB_TAG('O', 'r', 'k', 'h');
        public static hb_script_t HB_SCRIPT_SAMARITAN {
            get;
        } = HB_TAG('S', 'a', 'm', 'r');
        public static hb_script_t HB_SCRIPT_TAI_THAM {
            get;
        } = HB_TAG('L', 'a', 'n', 'a');
        public static hb_script_t HB_SCRIPT_TAI_VIET {
            get;
        } = HB_TAG('T', 'a', 'v', 't');
        public static hb_script_t HB_SCRIPT_BATAK {
            get;
        } = HB_TAG('B', 'a', 't', 'k');
        public static hb_script_t HB_SCRIPT_BRAHMI {
            get;
        } = HB_TAG('B', 'r', 'a', 'h');
        public static hb_script_t HB_SCRIPT_MANDAIC {
            get;
        } = HB_TAG('M', 'a', 'n', 'd');
        public static hb_script_t HB_SCRIPT_CHAKMA {
            get;
        } = HB_TAG('C', 'a', 'k', 'm');
        public static hb_script_t HB_SCRIPT_MEROITIC_CURSIVE {
            get;
        } = HB_TAG('M', 'e', 'r', 'c');
        public static hb_script_t HB_SCRIPT_MEROITIC_HIEROGLYPHS {
            get;
        } = HB_TAG('M', 'e', 'r', 'o');
        /// <summary>
        /// 'P','l','r','d' packs to 0x506C7264. ToString on this value returns "HB_SCRIPT_MIAO",
        /// the property name, not the tag text.
        /// </summary>
        public static hb_script_t HB_SCRIPT_MIAO {
            get;
        } = HB_TAG('P', 'l', 'r', 'd');
        public static hb_script_t HB_SCRIPT_SHARADA {
            get;
        } = HB_TAG('S', 'h', 'r', 'd');
        public static hb_script_t HB_SCRIPT_SORA_SOMPENG {
            get;
        } = HB_TAG('S', 'o', 'r', 'a');
        public static hb_script_t HB_SCRIPT_TAKRI {
            get;
        } = HB_TAG('T', 'a', 'k', 'r');
        public static hb_script_t HB_SCRIPT_BASSA_VAH {
            get;
        } = HB_TAG('B', 'a', 's', 's');
        public static hb_script_t HB_SCRIPT_CAUCASIAN_ALBANIAN {
            get;
        } = HB_TAG('A', 'g', 'h', 'b');
        public static hb_script_t HB_SCRIPT_DUPLOYAN {
            get;
        } = HB_TAG('D', 'u', 'p', 'l');
        public static hb_script_t HB_SCRIPT_ELBASAN {
            get;
        } = HB_TAG('E', 'l', 'b', 'a');
        public static hb_script_t HB_SCRIPT_GRANTHA {
            get;
        } = HB_TAG('G', 'r', 'a', 'n');
        public static hb_script_t HB_SCRIPT_KHOJKI {
            get;
        } = HB_TAG('K', 'h', 'o', 'j');
        public static hb_script_t HB_SCRIPT_KHUDAWADI {
            get;
        } = HB_TAG('S', 'i', 'n', 'd');
        public static hb_script_t HB_SCRIPT_LINEAR_A {
            get;
        } = HB_TAG('L', 'i', 'n', 'a');
        public static hb_script_t HB_SCRIPT_MAHAJANI {
            get;
        } = HB_TAG('M', 'a', 'h', 'j');
        public static hb_script_t HB_SCRIPT_MANICHAEAN {
            get;
        } = HB_TAG('M', 'a', 'n', 'i');
        public static hb_script_t HB_SCRIPT_MENDE_KIKAKUI {
            get;
        } = HB_TAG('M', 'e', 'n', 'd');
        public static hb_script_t HB_SCRIPT_MODI {
            get;
        } = HB_TAG('M', 'o', 'd', 'i');
        public static hb_script_t HB_SCRIPT_MRO {
            get;
        } = HB_TAG('M', 'r', 'o', 'o');
        public static hb_script_t HB_SCRIPT_NABATAEAN {
            get;
        } = HB_TAG('N', 'b', 'a', 't');
        public static hb_script_t HB_SCRIPT_OLD_NORTH_ARABIAN {
            get;
        } = HB_TAG('N', 'a', 'r', 'b');
        public static hb_script_t HB_SCRIPT_OLD_PERMIC {
            get;
        } = HB_TAG('P', 'e', 'r', 'm');
        public static hb_script_t HB_SCRIPT_PAHAWH_HMONG {
            get;
        } = HB_TAG('H', 'm', 'n', 'g');
        public static hb_script_t HB_SCRIPT_PALMYRENE {
            get;
        } = HB_TAG('P', 'a', 'l', 'm');
        public static hb_script_t HB_SCRIPT_PAU_CIN_HAU {
            get;
        } = HB_TAG('P', 'a', 'u', 'c');
        public static hb_script_t HB_SCRIPT_PSALTER_PAHLAVI {
            get;
        } = HB_TAG('P', 'h', 'l', 'p');
        public static hb_script_t HB_SCRIPT_SIDDHAM {
            get;
        } = HB_TAG('S', 'i', 'd', 'd');
        public static hb_script_t HB_SCRIPT_TIRHUTA {
            get;
        } = HB_TAG('T', 'i', 'r', 'h');
        public static hb_script_t HB_SCRIPT_WARANG_CITI {
            get;
        } = HB_TAG('W', 'a', 'r', 'a');
        public static hb_script_t HB_SCRIPT_AHOM {
            get;
        } = HB_TAG('A', 'h', 'o', 'm');
        public static hb_script_t HB_SCRIPT_ANATOLIAN_HIEROGLYPHS {
            get;
        } = HB_TAG('H', 'l', 'u', 'w');
        public static hb_script_t HB_SCRIPT_HATRAN {
            get;
        } = HB_TAG('H', 'a', 't', 'r');
        public static hb_script_t HB_SCRIPT_MULTANI {
            get;
        } = HB_TAG('M', 'u', 'l', 't');
        public static hb_script_t HB_SCRIPT_OLD_HUNGARIAN {
            get;
        } = HB_TAG('H', 'u', 'n', 'g');
        public static hb_script_t HB_SCRIPT_SIGNWRITING {
            get;
        } = HB_TAG('S', 'g', 'n', 'w');
        public static hb_script_t HB_SCRIPT_ADLAM {
            get;
        } = HB_TAG('A', 'd', 'l', 'm');
        public static hb_script_t HB_SCRIPT_BHAIKSUKI {
            get;
        } = HB_TAG('B', 'h', 'k', 's');
        public static hb_script_t HB_SCRIPT_MARCHEN {
            get;
        } = HB_TAG('M', 'a', 'r', 'c');
        public static hb_script_t HB_SCRIPT_OSAGE {
            get;
        } = HB_TAG('O', 's', 'g', 'e');
        public static hb_script_t HB_SCRIPT_TANGUT {
            get;
        } = HB_TAG('T', 'a', 'n', 'g');
        public static hb_script_t HB_SCRIPT_NEWA {
            get;
        } = HB_TAG('N', 'e', 'w', 'a');
        public static hb_script_t HB_SCRIPT_MASARAM_GONDI {
            get;
        } = HB_TAG('G', 'o', 'n', 'm');
        public static hb_script_t HB_SCRIPT_NUSHU {
            get;
        } = HB_TAG('N', 's', 'h', 'u');
        public static hb_script_t HB_SCRIPT_SOYOMBO {
            get;
        } = HB_TAG('S', 'o', 'y', 'o');
        public static hb_script_t HB_SCRIPT_ZANABAZAR_SQUARE {
            get;
        } = HB_TAG('Z', 'a', 'n', 'b');
        public static hb_script_t HB_SCRIPT_DOGRA {
            get;
        } = HB_TAG('D', 'o', 'g', 'r');
        /// <summary>
        /// 'G','o','n','g' gives 0x476F6E67, which differs from HB_SCRIPT_MASARAM_GONDI's
        /// 'G','o','n','m' (0x476F6E6D) only in the low byte, so the two constants stay unequal.
        /// </summary>
        public static hb_script_t HB_SCRIPT_GUNJALA_GONDI {
            get;
        } = HB_TAG('G', 'o', 'n', 'g');
        public static hb_script_t HB_SCRIPT_HANIFI_ROHINGYA {
            get;
        } = HB_TAG('R', 'o', 'h', 'g');
        public static hb_script_t HB_SCRIPT_MAKASAR {
            get;
        } = HB_TAG('M', 'a', 'k', 'a');
        public static hb_script_t HB_SCRIPT_MEDEFAIDRIN {
            get;
        } = HB_TAG('M', 'e', 'd', 'f');
        public static hb_script_t HB_SCRIPT_OLD_SOGDIAN {
            get;
        } = HB_TAG('S', 'o', 'g', 'o');
        public static hb_script_t HB_SCRIPT_SOGDIAN {
            get;
        } = HB_TAG('S', 'o', 'g', 'd');
        public static hb_script_t HB_SCRIPT_ELYMAIC {
            get;
        } = HB_TAG('E', 'l', 'y', 'm');
        public static hb_script_t HB_SCRIPT_NANDINAGARI {
            get;
        } = HB_TAG('N', 'a', 'n', 'd');
        public static hb_script_t HB_SCRIPT_NYIAKENG_PUACHUE_HMONG {
            get;
        } = HB_TAG('H', 'm', 'n', 'p');
        public static hb_script_t HB_SCRIPT_WANCHO {
            get;
        } = HB_TAG('W', 'c', 'h', 'o');
        public static hb_script_t HB_SCRIPT_CHORASMIAN {
            get;
        } = HB_TAG('C', 'h', 'r', 's');
        public static hb_script_t HB_SCRIPT_DIVES_AKURU {
            get;
        } = HB_TAG('D', 'i', 'a', 'k');
        public static hb_script_t HB_SCRIPT_KHITAN_SMALL_SCRIPT {
            get;
        } = HB_TAG('K', 'i', 't', 's');
        public static hb_script_t HB_SCRIPT_YEZIDI {
            get;
        } = HB_TAG('Y', 'e', 'z', 'i');
        public static hb_script_t HB_SCRIPT_CYPRO_MINOAN {
            get;
        } = HB_TAG('C', 'p', 'm', 'n');
        public static hb_script_t HB_SCRIPT_OLD_UYGHUR {
            get;
        } = HB_TAG('O', 'u', 'g', 'r');
        public static hb_script_t HB_SCRIPT_TANGSA {
            get;
        } = HB_TAG('T', 'n', 's', 'a');
        public static hb_script_t HB_SCRIPT_TOTO {
            get;
        } = HB_TAG('T', 'o', 't', 'o');
        public static hb_script_t HB_SCRIPT_VITHKUQI {
            get;
        } = HB_TAG('V', 'i', 't', 'h');
        /// <summary>
        /// 'Z','m','t','h' packs to 0x5A6D7468. HB_TAG never yields zero for letters, since every
        /// byte of a letter is nonzero.
        /// </summary>
        public static hb_script_t HB_SCRIPT_MATH {
            get;
        } = HB_TAG('Z', 'm', 't', 'h');
        /// <summary>
        /// Built directly from zero instead of through HB_TAG. Any tag made of four letters has
        /// four nonzero bytes, so no other constant here can equal this one.
        /// </summary>
        public static hb_script_t HB_SCRIPT_INVALID {
            get;
        } = new hb_script_t(0);
        /// <summary>
        /// The only state, compared by Equals and hashed by GetHashCode. It is assigned only in the
        /// private constructor, and every member reads it without changing it.
        /// </summary>
        private uint value;
        /// <summary>
        /// Forwards to Equals(object), which boxes the right operand and compares the two uint
        /// values. Two separately built instances of the same tag are therefore equal.
        /// </summary>
        public static bool operator ==(hb_script_t left, hb_script_t right) {
            return left.Equals(right);
        }
        public static bool operator !=(hb_script_t left, hb_script_t right) {
            return !(left == right);
        }
        /// <summary>
        /// Packs four characters high end first: c1 into bits 24-31 and c4 into bits 0-7. Each
        /// (byte) cast keeps only the low eight bits of the char, so a character above U+00FF would
        /// lose its upper bits. The shifts run on int; a first character at or above 0x80 would set
        /// the sign bit, and the (uint) cast in the default unchecked context keeps the same 32
        /// bits. Example: 'T','h','a','i' gives 0x54686169.
        /// </summary>
        static hb_script_t HB_TAG(char c1, char c2, char c3, char c4) {
            return new hb_script_t((uint)(((byte)c1 << 24) | ((byte)c2 << 16) | ((byte)c3 << 8) | ((byte)c4)));
        }
        /// <summary>
        /// Private, so other code cannot call it; new tags are added as properties built through
        /// HB_TAG.
        /// </summary>
        hb_script_t(uint value) {
            this.value = value;
        }
        /// <summary>
        /// Returns false for null and for any object that is not a boxed hb_script_t, even a boxed
        /// uint holding the same number. Otherwise it unboxes and compares the raw values.
        /// </summary>
        public override bool Equals(object obj) {
            if(obj is hb_script_t) {
                var tag = (hb_script_t)obj;
                return value == tag.value;
            }
            return false;
        }
        /// <summary>
        /// Uses the raw bits as the hash, so equal tags hash equally, as Equals requires. For
        /// HB_SCRIPT_LATIN, 0x4C61746E becomes 1281455214. A value with the high bit set would come
        /// out negative rather than throwing, because of unchecked.
        /// </summary>
        public override int GetHashCode() {
            return unchecked((int)value);
        }
        /// <summary>
        /// Scans every public static property on each call and returns the name of the first whose
        /// value matches. For example, it returns "HB_SCRIPT_LATIN" for the 'Latn' tag and
        /// "HB_SCRIPT_INVALID" for default(hb_script_t). Reflection does not promise an order, so
        /// if two properties ever held the same value, the returned name could be either. A value
        /// with no matching property falls back to ValueType.ToString, which yields the full type
        /// name rather than the tag.
        /// </summary>
        public override string ToString() {
            foreach(var property in typeof(hb_script_t).GetProperties(BindingFlags.Static | BindingFlags.Public)) {
                // The null target is right for static properties. GetValue runs the getter and
                // returns the struct boxed, which the type test below unboxes.
                var value = property.GetValue(null);
                // Skips any public static property of another type, so adding such a member does
                // not break the lookup.
                if(value is hb_script_t) {
                    var tag = (hb_script_t)value;
                    // The local named value shadows the field, so this.value is needed to reach
                    // the instance's tag.
                    if(tag.value == this.value) {
                        return property.Name;
                    }
                }
            }
            return base.ToString();
        }
    }
}
