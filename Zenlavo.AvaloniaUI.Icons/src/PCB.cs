using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons {
    /// <summary>
    /// Holds only static members, so callers read icons as PCB.Track and so on; an instance of the
    /// class carries no state of its own.
    /// </summary>
    public class PCB {
        /// <summary>
        /// Created by the static field initializer, which C# runs before any static member of the
        /// class is first used, so the getters below always find it set; readonly keeps it from
        /// being replaced afterwards, though its own contents may still change.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();
        public static Avalonia.Media.IImage Angle_45  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Angle 45.svg"); } }
        public static Avalonia.Media.IImage Angle_Any  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Angle Any.svg"); } }
        public static Avalonia.Media.IImage Angle_Arcs  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Angle Arcs.svg"); } }
        /// <summary>
        /// The three case border entries differ only in the shape word at the end of the file name,
        /// so each shape is a separate resource and a separate call into the cache.
        /// </summary>
        public static Avalonia.Media.IImage Case_border_Circle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Case border Circle.svg"); } }
        public static Avalonia.Media.IImage Case_border_Polygon  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Case border Polygon.svg"); } }
        public static Avalonia.Media.IImage Case_border_Rectangle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Case border Rectangle.svg"); } }
        /// <summary>
        /// Variants of one subject share a prefix and come before the bare form: Component_Add,
        /// Component_Error_Lock and the rest all precede Component, because the file names are
        /// ordered ignoring case with a space sorting before the dot, so 'Component Add.svg' comes
        /// before 'Component.svg'.
        /// </summary>
        public static Avalonia.Media.IImage Component_Add  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Component Add.svg"); } }
        /// <summary>
        /// Worked example of the naming rule: the file 'Component Error Lock.svg' gives the
        /// property Component_Error_Lock, and under the ordering above it sits before
        /// Component_Error because 'Component Error ' has a space where 'Component Error.svg' has
        /// its dot.
        /// </summary>
        public static Avalonia.Media.IImage Component_Error_Lock  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Component Error Lock.svg"); } }
        public static Avalonia.Media.IImage Component_Error  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Component Error.svg"); } }
        public static Avalonia.Media.IImage Component_Instance  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Component Instance.svg"); } }
        public static Avalonia.Media.IImage Component_Lock  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Component Lock.svg"); } }
        public static Avalonia.Media.IImage Component  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Component.svg"); } }
        public static Avalonia.Media.IImage Differential_Pair  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Differential Pair.svg"); } }
        public static Avalonia.Media.IImage Doc_Component  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Doc Component.svg"); } }
        public static Avalonia.Media.IImage Doc_Footprint  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Doc Footprint.svg"); } }
        public static Avalonia.Media.IImage Doc_Pad  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Doc Pad.svg"); } }
        /// <summary>
        /// DRC is placed after the Doc entries even though an uppercase R would sort before a
        /// lowercase o by character code, which shows that the file ordering ignores case.
        /// </summary>
        public static Avalonia.Media.IImage DRC  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/DRC.svg"); } }
        public static Avalonia.Media.IImage Drilling_Hole  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Drilling Hole.svg"); } }
        /// <summary>
        /// Same ordering rule again: 'Fanouts Remove.svg' precedes 'Fanouts.svg', so a new variant
        /// of an existing icon belongs directly above the bare entry.
        /// </summary>
        public static Avalonia.Media.IImage Fanouts_Remove  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Fanouts Remove.svg"); } }
        public static Avalonia.Media.IImage Fanouts  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Fanouts.svg"); } }
        /// <summary>
        /// 'Fold line' comes before the Folder entries because after the shared letters 'Fold' its
        /// space sorts below the e of 'Folder'.
        /// </summary>
        public static Avalonia.Media.IImage Fold_line  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Fold line.svg"); } }
        public static Avalonia.Media.IImage Folder_Footprint  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Folder Footprint.svg"); } }
        public static Avalonia.Media.IImage Folder_PCB  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Folder PCB.svg"); } }
        public static Avalonia.Media.IImage Folder_Symbol  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Folder Symbol.svg"); } }
        public static Avalonia.Media.IImage Footprint_3D  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Footprint 3D.svg"); } }
        public static Avalonia.Media.IImage Footprint_Error_Lock  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Footprint Error Lock.svg"); } }
        public static Avalonia.Media.IImage Footprint_Error  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Footprint Error.svg"); } }
        public static Avalonia.Media.IImage Footprint_Lock  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Footprint Lock.svg"); } }
        public static Avalonia.Media.IImage Footprint_Magic  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Footprint Magic.svg"); } }
        public static Avalonia.Media.IImage Footprint_Reference  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Footprint Reference.svg"); } }
        public static Avalonia.Media.IImage Footprint  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Footprint.svg"); } }
        public static Avalonia.Media.IImage Glue  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Glue.svg"); } }
        public static Avalonia.Media.IImage Hand_Component  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Hand Component.svg"); } }
        public static Avalonia.Media.IImage Hand_Track  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Hand Track.svg"); } }
        public static Avalonia.Media.IImage Hand  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Hand.svg"); } }
        /// <summary>
        /// Layer and Layers are separate groups: every 'Layer ...' file comes before 'Layer.svg',
        /// which in turn precedes 'Layers Add.svg' because the dot sorts below the s.
        /// </summary>
        public static Avalonia.Media.IImage Layer_Add  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer Add.svg"); } }
        public static Avalonia.Media.IImage Layer_Classes  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer Classes.svg"); } }
        public static Avalonia.Media.IImage Layer_Lock  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer Lock.svg"); } }
        public static Avalonia.Media.IImage Layer_Remove  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer Remove.svg"); } }
        /// <summary>
        /// The three Layer_Support entries are separate files whose names end in False,
        /// Indeterminate and True; they are not one icon chosen by a value.
        /// </summary>
        public static Avalonia.Media.IImage Layer_Support_False  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer Support False.svg"); } }
        public static Avalonia.Media.IImage Layer_Support_Indeterminate  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer Support Indeterminate.svg"); } }
        public static Avalonia.Media.IImage Layer_Support_True  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer Support True.svg"); } }
        public static Avalonia.Media.IImage Layer  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layer.svg"); } }
        public static Avalonia.Media.IImage Layers_Add  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layers Add.svg"); } }
        public static Avalonia.Media.IImage Layers_Lock  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layers Lock.svg"); } }
        public static Avalonia.Media.IImage Layers_Remove  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layers Remove.svg"); } }
        public static Avalonia.Media.IImage Layers_Transition  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layers Transition.svg"); } }
        public static Avalonia.Media.IImage Layers  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Layers.svg"); } }
        public static Avalonia.Media.IImage Mask_and_Paste  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Mask and Paste.svg"); } }
        public static Avalonia.Media.IImage Materials  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Materials.svg"); } }
        public static Avalonia.Media.IImage Meander  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Meander.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Circle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Circle.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Cut_Circle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Cut Circle.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Cut_Polygon  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Cut Polygon.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Cut_Rectangle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Cut Rectangle.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Filled_Filling  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Filled Filling.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Filled_Layers  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Filled Layers.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Filled_Remove  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Filled Remove.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Filled_Update  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Filled Update.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Filled  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Filled.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Island  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Island.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Polygon  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Polygon.svg"); } }
        public static Avalonia.Media.IImage Metallization_Area_Settings  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area Settings.svg"); } }
        /// <summary>
        /// Bare form of the group, placed last after Metallization_Area_Settings because
        /// 'Metallization Area.svg' has a dot where the variants have a space.
        /// </summary>
        public static Avalonia.Media.IImage Metallization_Area  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Metallization Area.svg"); } }
        public static Avalonia.Media.IImage Mounting_Hole_Eye  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Mounting Hole Eye.svg"); } }
        /// <summary>
        /// Mounting_Hole is the bare form and follows Mounting_Hole_Eye by the same rule.
        /// </summary>
        public static Avalonia.Media.IImage Mounting_Hole  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Mounting Hole.svg"); } }
        public static Avalonia.Media.IImage Pad_Array  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Pad Array.svg"); } }
        public static Avalonia.Media.IImage Pad_Eye  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Pad Eye.svg"); } }
        public static Avalonia.Media.IImage Pad_Highlight  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Pad Highlight.svg"); } }
        public static Avalonia.Media.IImage Pad_Link  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Pad Link.svg"); } }
        public static Avalonia.Media.IImage Pad_Lock  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Pad Lock.svg"); } }
        public static Avalonia.Media.IImage Pad_Number  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Pad Number.svg"); } }
        public static Avalonia.Media.IImage Pad  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Pad.svg"); } }
        public static Avalonia.Media.IImage PCB_3D  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB 3D.svg"); } }
        public static Avalonia.Media.IImage PCB_Add  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Add.svg"); } }
        /// <summary>
        /// PCB_Cloud_Add_Copy precedes PCB_Cloud_Add because 'PCB Cloud Add Copy.svg' has a space
        /// where 'PCB Cloud Add.svg' has its dot.
        /// </summary>
        public static Avalonia.Media.IImage PCB_Cloud_Add_Copy  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Cloud Add Copy.svg"); } }
        public static Avalonia.Media.IImage PCB_Cloud_Add  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Cloud Add.svg"); } }
        public static Avalonia.Media.IImage PCB_Cloud_Change  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Cloud Change.svg"); } }
        public static Avalonia.Media.IImage PCB_Cloud_Copy  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Cloud Copy.svg"); } }
        public static Avalonia.Media.IImage PCB_Cloud_Import  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Cloud Import.svg"); } }
        public static Avalonia.Media.IImage PCB_Cloud  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Cloud.svg"); } }
        public static Avalonia.Media.IImage PCB_Footprint  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Footprint.svg"); } }
        public static Avalonia.Media.IImage PCB_Ruler  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Ruler.svg"); } }
        public static Avalonia.Media.IImage PCB_Templates  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB Templates.svg"); } }
        /// <summary>
        /// Reads 'PCB.svg', but the property cannot be named PCB because C# forbids a member with
        /// the same name as its enclosing type, so it breaks the usual file-name rule and carries
        /// the suffix Icon.
        /// </summary>
        public static Avalonia.Media.IImage PCBIcon  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/PCB.svg"); } }
        public static Avalonia.Media.IImage Planar_Contacts_Directly  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Planar Contacts Directly.svg"); } }
        public static Avalonia.Media.IImage Play_Component  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Play Component.svg"); } }
        public static Avalonia.Media.IImage Play_Track  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Play Track.svg"); } }
        public static Avalonia.Media.IImage Play_Via  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Play Via.svg"); } }
        public static Avalonia.Media.IImage Polygon_Contour  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Polygon Contour.svg"); } }
        public static Avalonia.Media.IImage Reference_Point  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Reference Point.svg"); } }
        public static Avalonia.Media.IImage Region_Circle  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Region Circle.svg"); } }
        public static Avalonia.Media.IImage Region_Polygon  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Region Polygon.svg"); } }
        public static Avalonia.Media.IImage Region  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Region.svg"); } }
        /// <summary>
        /// Unlike its neighbours this file name has no space, so RightPCB matches it exactly with
        /// no underscores.
        /// </summary>
        public static Avalonia.Media.IImage RightPCB  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/RightPCB.svg"); } }
        /// <summary>
        /// Shares its name with Painting.Rounding, but the two read different folders (PCB/ here,
        /// Painting/ there) through different cache instances, so they are unrelated resources.
        /// </summary>
        public static Avalonia.Media.IImage Rounding  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Rounding.svg"); } }
        /// <summary>
        /// The lowercase 'stacks' is kept in both file name and property, so property names follow
        /// the file's capitalization rather than a fixed style.
        /// </summary>
        public static Avalonia.Media.IImage Show_stacks  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Show stacks.svg"); } }
        public static Avalonia.Media.IImage Sketch_Tracing_Auto  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Sketch Tracing Auto.svg"); } }
        public static Avalonia.Media.IImage Sketch_Tracing_Manual  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Sketch Tracing Manual.svg"); } }
        public static Avalonia.Media.IImage Sketch_Tracing  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Sketch Tracing.svg"); } }
        public static Avalonia.Media.IImage Specctra  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Specctra.svg"); } }
        public static Avalonia.Media.IImage Starting_Point_of_Manipulator  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Starting Point of Manipulator.svg"); } }
        public static Avalonia.Media.IImage Stretch_Track  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Stretch Track.svg"); } }
        public static Avalonia.Media.IImage Symbol_Footprint_Matching  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Symbol Footprint Matching.svg"); } }
        public static Avalonia.Media.IImage Table_Component  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Table Component.svg"); } }
        public static Avalonia.Media.IImage Table_Drilling_Hole  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Table Drilling Hole.svg"); } }
        public static Avalonia.Media.IImage Thermal_Barrier  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Thermal Barrier.svg"); } }
        /// <summary>
        /// Keeps the file's mixed capitals exactly, as TopoR, in line with the naming rule.
        /// </summary>
        public static Avalonia.Media.IImage TopoR  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/TopoR.svg"); } }
        /// <summary>
        /// Last entry of the class; a new icon goes at the place its file name takes under the
        /// case-insensitive, space-before-dot ordering, and its URI must match the resource path
        /// character for character, spaces included.
        /// </summary>
        public static Avalonia.Media.IImage Track  { get { return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/PCB/Track.svg"); } }
    }
}
