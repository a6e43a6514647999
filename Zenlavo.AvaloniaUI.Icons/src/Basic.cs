using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;


namespace Zenlavo.AvaloniaUI.Icons;
/// <summary>
/// The class is public and non-static but declares only static members, so callers use Basic.Name
/// directly, or x:Static in Avalonia XAML, and never need an instance. Each property name maps to
/// one SVG file by turning underscores into spaces and appending .svg. For example, Arrow_Down_End
/// reads "Arrow Down End.svg". When adding an icon, follow this mapping, because the string
/// literal, not the property name, decides which file is requested.
/// </summary>
public class Basic {
    /// <summary>
    /// A single static instance backs every property below, so all icon reads in the process go
    /// through the same object. The field has no access modifier, so it is private to Basic. It is
    /// assigned once during static initialization, which runs before the first property read, so
    /// the getters never see it as null. Replacing it would change how every icon in the class is
    /// loaded.
    /// </summary>
    static SvgImageCache cache = new();
    /// <summary>
    /// Each getter is expression-bodied with no backing field, so every read evaluates this call
    /// again with the same constant URI. Any reuse of the loaded image has to come from the cache.
    /// In an avares URI, the authority segment after the scheme names the assembly whose embedded
    /// Avalonia resources are searched. The remaining path, here Basic/Access.svg, locates the
    /// asset inside that assembly.
    /// </summary>
    public static IImage Access => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Access.svg");
    public static IImage Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Add.svg");
    /// <summary>
    /// Entries are ordered alphabetically by file name, ignoring case. A name with a suffix sorts
    /// ahead of its bare form because a space sorts before the dot of ".svg". Comparing "Archive
    /// Cloud.svg" with "Archive.svg", the eighth characters are a space and a dot, so Archive_Cloud
    /// comes first. New entries keep this order if inserted by the same rule.
    /// </summary>
    public static IImage Archive_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Archive Cloud.svg");
    public static IImage Archive => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Archive.svg");
    /// <summary>
    /// Related glyphs are separate files with separate properties, not one image with a variant
    /// parameter. Arrow_Down_End and Arrow_Down request two different URIs and can be swapped
    /// independently.
    /// </summary>
    public static IImage Arrow_Down_End => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Down End.svg");
    public static IImage Arrow_Down => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Down.svg");
    public static IImage Arrow_Left_Start => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Left Start.svg");
    public static IImage Arrow_Left => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Left.svg");
    public static IImage Arrow_Right_End => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Right End.svg");
    public static IImage Arrow_Right => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Right.svg");
    public static IImage Arrow_Up_Start => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Up Start.svg");
    public static IImage Arrow_Up => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Arrow Up.svg");
    public static IImage Attach => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Attach.svg");
    public static IImage Ban => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Ban.svg");
    public static IImage Binoculars => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Binoculars.svg");
    public static IImage Calculator => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Calculator.svg");
    /// <summary>
    /// Cancel_Filled is a separate asset from Cancel. Choosing between them is the caller's job,
    /// because nothing in this class relates the two properties.
    /// </summary>
    public static IImage Cancel_Filled => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Cancel Filled.svg");
    public static IImage Cancel => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Cancel.svg");
    public static IImage Check_Indeterminate => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Check Indeterminate.svg");
    public static IImage Check => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Check.svg");
    /// <summary>
    /// The checkbox family pairs each state (True, False, Indeterminate) with an Error variant, one
    /// file per combination. Code that renders a tri-state value with validation picks among six
    /// properties itself, since no helper here maps a bool? or an error flag to an image.
    /// </summary>
    public static IImage Checkbox_False_Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Checkbox False Error.svg");
    public static IImage Checkbox_False => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Checkbox False.svg");
    public static IImage Checkbox_Indeterminate_Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Checkbox Indeterminate Error.svg");
    public static IImage Checkbox_Indeterminate => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Checkbox Indeterminate.svg");
    public static IImage Checkbox_True_Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Checkbox True Error.svg");
    public static IImage Checkbox_True => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Checkbox True.svg");
    public static IImage Chip_Check => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Chip Check.svg");
    public static IImage Chip_Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Chip Error.svg");
    public static IImage Chip_Lock => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Chip Lock.svg");
    public static IImage Chip_Settings => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Chip Settings.svg");
    public static IImage Chip => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Chip.svg");
    public static IImage Cloud_Access => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Cloud Access.svg");
    public static IImage Cloud_Publish => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Cloud Publish.svg");
    public static IImage Cloud_Unpublish => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Cloud Unpublish.svg");
    public static IImage Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Cloud.svg");
    public static IImage Collapse => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Collapse.svg");
    public static IImage Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Copy.svg");
    public static IImage Cut => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Cut.svg");
    public static IImage Day => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Day.svg");
    public static IImage Dipstick => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Dipstick.svg");
    /// <summary>
    /// A file name that starts with a digit after a space still yields a valid identifier, because
    /// the underscore comes first. "Doc 3D.svg" becomes Doc_3D. An identifier cannot begin with a
    /// digit, so a new file named with a leading digit would need its property name adjusted.
    /// </summary>
    public static IImage Doc_3D => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc 3D.svg");
    public static IImage Doc_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Add.svg");
    /// <summary>
    /// Upper-case abbreviations stay exactly as in the file name, both in the identifier and in the
    /// URI. Doc_AMS asks for "Doc AMS.svg". The alphabetical order ignores case here, which is why
    /// Doc_AMS sits between Doc_Add and Doc_Attach.
    /// </summary>
    public static IImage Doc_AMS => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc AMS.svg");
    public static IImage Doc_Attach => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Attach.svg");
    public static IImage Doc_Check => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Check.svg");
    public static IImage Doc_CSV_Export => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc CSV Export.svg");
    public static IImage Doc_CSV_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc CSV Import.svg");
    public static IImage Doc_DRL => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc DRL.svg");
    public static IImage Doc_Edit => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Edit.svg");
    public static IImage Doc_Excel => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Excel.svg");
    public static IImage Doc_Eye => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Eye.svg");
    public static IImage Doc_GBR => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc GBR.svg");
    public static IImage Doc_Glasses => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Glasses.svg");
    public static IImage Doc_HDL => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc HDL.svg");
    public static IImage Doc_Lock => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Lock.svg");
    public static IImage Doc_PDF => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc PDF.svg");
    /// <summary>
    /// The property name keeps the file name's lower-case words, replacing each space with an
    /// underscore and applying no other change. "Doc Positive unate arc.svg" therefore becomes
    /// Doc_Positive_unate_arc, and renaming the property to another casing would leave the
    /// requested file unchanged.
    /// </summary>
    public static IImage Doc_Positive_unate_arc => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Positive unate arc.svg");
    public static IImage Doc_Report => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Report.svg");
    public static IImage Doc_Ruler => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Ruler.svg");
    public static IImage Doc_SDC => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc SDC.svg");
    public static IImage Doc_SDF => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc SDF.svg");
    /// <summary>
    /// Doc_SV comes before Doc_SVF because, after the shared "Doc SV", the dot of ".svg" sorts
    /// before the letter F.
    /// </summary>
    public static IImage Doc_SV => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc SV.svg");
    public static IImage Doc_SVF => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc SVF.svg");
    public static IImage Doc_TXT => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc TXT.svg");
    public static IImage Doc_V => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc V.svg");
    public static IImage Doc_VHD => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc VHD.svg");
    public static IImage Doc_Word => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc Word.svg");
    public static IImage Doc_XML => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc XML.svg");
    /// <summary>
    /// Doc, the bare name, follows every "Doc …" variant and precedes the "Docs …" group. The dot
    /// in "Doc.svg" sorts before both a space-led suffix's later letters and the "s" of "Docs".
    /// </summary>
    public static IImage Doc => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Doc.svg");
    public static IImage Docs_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Docs Add.svg");
    public static IImage Docs_Check => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Docs Check.svg");
    public static IImage Docs_Export => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Docs Export.svg");
    public static IImage Docs_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Docs Import.svg");
    public static IImage Docs_Remove => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Docs Remove.svg");
    public static IImage Docs => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Docs.svg");
    public static IImage Edit => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Edit.svg");
    public static IImage Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Error.svg");
    public static IImage Eye_History => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Eye History.svg");
    public static IImage Eye_Lock => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Eye Lock.svg");
    public static IImage Eye => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Eye.svg");
    /// <summary>
    /// The Favourites set uses False and Indeterminate suffixes, but its true state is the bare
    /// Favourites file, not a Favourites_True entry. Callers mapping a state to an icon must
    /// account for this naming.
    /// </summary>
    public static IImage Favourites_False => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Favourites False.svg");
    public static IImage Favourites_Indeterminate => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Favourites Indeterminate.svg");
    public static IImage Favourites => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Favourites.svg");
    public static IImage Filter => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Filter.svg");
    public static IImage Flag => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Flag.svg");
    public static IImage Folder_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder Add.svg");
    public static IImage Folder_Edit => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder Edit.svg");
    public static IImage Folder_Lock => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder Lock.svg");
    public static IImage Folder_Open_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder Open Cloud.svg");
    public static IImage Folder_Open => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder Open.svg");
    public static IImage Folder_Search => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder Search.svg");
    public static IImage Folder_Settings => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder Settings.svg");
    public static IImage Folder => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Folder.svg");
    public static IImage Font_Bold => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Font Bold.svg");
    public static IImage Font_Italic => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Font Italic.svg");
    public static IImage Font_Strikethrough => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Font Strikethrough.svg");
    public static IImage Font_Underline => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Font Underline.svg");
    public static IImage Glasses => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Glasses.svg");
    public static IImage HDD => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/HDD.svg");
    public static IImage History => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/History.svg");
    public static IImage Horizontal_Doc_Empty => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Horizontal Doc Empty.svg");
    public static IImage Horizontal_Doc_Text => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Horizontal Doc Text.svg");
    public static IImage Info => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Info.svg");
    public static IImage Keyboard_Key_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Keyboard Key Add.svg");
    public static IImage Keyboard_Key => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Keyboard Key.svg");
    public static IImage Large_Images => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Large Images.svg");
    public static IImage Level_Increase => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Level Increase.svg");
    public static IImage Level_Reduce => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Level Reduce.svg");
    public static IImage Link => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Link.svg");
    public static IImage List_Collapse => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/List Collapse.svg");
    public static IImage List_Expand => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/List Expand.svg");
    /// <summary>
    /// The lock icons mix two schemes in one group. Closed and Open describe the lock, while True,
    /// False and Indeterminate follow the tri-state naming used by the checkbox and pin sets. Each
    /// name still maps to its own file.
    /// </summary>
    public static IImage Lock_Closed => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Lock Closed.svg");
    public static IImage Lock_False => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Lock False.svg");
    public static IImage Lock_Indeterminate => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Lock Indeterminate.svg");
    public static IImage Lock_Open => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Lock Open.svg");
    public static IImage Lock_True => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Lock True.svg");
    public static IImage Mechanical_components => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Mechanical components.svg");
    public static IImage Medium_Images => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Medium Images.svg");
    public static IImage Metering_Label => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Metering Label.svg");
    public static IImage Night => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Night.svg");
    public static IImage Parameters => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Parameters.svg");
    public static IImage Paste => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Paste.svg");
    public static IImage Pause => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Pause.svg");
    /// <summary>
    /// The pin set has explicit True, False and Indeterminate files and no bare Pin entry, unlike
    /// Favourites.
    /// </summary>
    public static IImage Pin_False => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Pin False.svg");
    public static IImage Pin_Indeterminate => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Pin Indeterminate.svg");
    public static IImage Pin_True => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Pin True.svg");
    public static IImage Play_All => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Play All.svg");
    public static IImage Play_Clock => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Play Clock.svg");
    public static IImage Play => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Play.svg");
    public static IImage Print => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Print.svg");
    public static IImage Properties => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Properties.svg");
    public static IImage Question => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Question.svg");
    public static IImage Redo => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Redo.svg");
    public static IImage Reduce => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Reduce.svg");
    public static IImage Remove => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Remove.svg");
    public static IImage Rename => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Rename.svg");
    public static IImage Ruler_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Ruler Add.svg");
    public static IImage Rules => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Rules.svg");
    public static IImage Save_All => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Save All.svg");
    public static IImage Save_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Save Cloud.svg");
    public static IImage Save => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Save.svg");
    public static IImage Search => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Search.svg");
    public static IImage Server_Change => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Server Change.svg");
    public static IImage Server_Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Server Error.svg");
    public static IImage Server_Home => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Server Home.svg");
    public static IImage Server => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Server.svg");
    public static IImage Settings => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Settings.svg");
    public static IImage Small_Images => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Small Images.svg");
    /// <summary>
    /// SpinUpDown has no spaces in its file name, so the identifier and the file stem are
    /// identical. The mapping still holds with zero underscores to replace.
    /// </summary>
    public static IImage SpinUpDown => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/SpinUpDown.svg");
    public static IImage Split_Default => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Split Default.svg");
    public static IImage Split_Four_Parts => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Split Four Parts.svg");
    public static IImage Split_Horizontal => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Split Horizontal.svg");
    public static IImage Split_Three_Parts => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Split Three Parts.svg");
    public static IImage Split_Vertical => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Split Vertical.svg");
    /// <summary>
    /// Standards_Cloud_Add_Copy precedes Standards_Cloud_Add because, after "Standards Cloud Add",
    /// a space sorts before the dot of ".svg". This is the same rule that orders every suffixed
    /// name ahead of its shorter form in this listing.
    /// </summary>
    public static IImage Standards_Cloud_Add_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards Cloud Add Copy.svg");
    public static IImage Standards_Cloud_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards Cloud Add.svg");
    public static IImage Standards_Cloud_Change => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards Cloud Change.svg");
    public static IImage Standards_Cloud_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards Cloud Copy.svg");
    public static IImage Standards_Cloud_Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards Cloud Import.svg");
    public static IImage Standards_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards Cloud.svg");
    public static IImage Standards_Copy => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards Copy.svg");
    public static IImage Standards => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Standards.svg");
    public static IImage Stop => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Stop.svg");
    public static IImage Structure => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Structure.svg");
    public static IImage Table_Check => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Check.svg");
    public static IImage Table_Chip => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Chip.svg");
    public static IImage Table_Clear => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Clear.svg");
    public static IImage Table_Columns => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Columns.svg");
    public static IImage Table_Layers => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Layers.svg");
    public static IImage Table_Row_Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Row Add.svg");
    public static IImage Table_Row_Remove => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Row Remove.svg");
    public static IImage Table_Settings => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table Settings.svg");
    /// <summary>
    /// Table, the bare name, comes after all "Table …" variants and before Text_Search. The
    /// comparison "table." against "text" is settled at the second letter, a before e.
    /// </summary>
    public static IImage Table => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Table.svg");
    public static IImage Text_Search => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Text Search.svg");
    public static IImage Tiles => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Tiles.svg");
    public static IImage Tree_Branches => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Tree Branches.svg");
    public static IImage Tree_Root => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Tree Root.svg");
    public static IImage Undo => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Undo.svg");
    public static IImage Update => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Update.svg");
    public static IImage User_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/User Cloud.svg");
    /// <summary>
    /// User precedes Users_Cloud because the dot in "User.svg" sorts before the "s" of "Users".
    /// Users_Cloud precedes Users through the suffix-before-bare rule.
    /// </summary>
    public static IImage User => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/User.svg");
    public static IImage Users_Cloud => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Users Cloud.svg");
    public static IImage Users => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Users.svg");
    public static IImage Warning => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Warning.svg");
    public static IImage Window_Arrow_Right => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Window Arrow Right.svg");
    public static IImage Window_Flash => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Window Flash.svg");
    public static IImage Window_Full_Screen => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Window Full Screen.svg");
    public static IImage Window_Minimize => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Window Minimize.svg");
    /// <summary>
    /// The window icons close the listing, and every entry in the class follows the same
    /// single-line pattern. Adding or removing an icon is a one-line change, with no other registry
    /// to update in this class.
    /// </summary>
    public static IImage Window_Warning => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Basic/Window Warning.svg");
}
