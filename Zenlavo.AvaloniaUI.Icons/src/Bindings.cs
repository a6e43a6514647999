using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;

namespace Zenlavo.AvaloniaUI.Icons
{
    /// <summary>
    /// Icons from the Bindings resource folder, twelve in all. The class holds no instance state,
    /// so callers only ever reach it through its static properties, for example Bindings.Tangent.
    /// </summary>
    public class Bindings
    {
        /// <summary>
        /// One cache per class, held in a static readonly field: the initializer runs once for the
        /// type before any getter here reads it, and readonly stops any later code from swapping
        /// the instance. The other classes create their own instances, so nothing in this file
        /// shares this object with them.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        /// <summary>
        /// Property names follow the file names: "Apparent Intersection.svg" becomes
        /// Apparent_Intersection because an identifier cannot hold a space. Adding an icon means
        /// adding the file as an Avalonia resource and a getter whose string matches that file's
        /// path exactly.
        /// </summary>
        public static IImage Apparent_Intersection
        {
            // This getter has no backing field and calls GetSvgImage on every read. Whether
            // repeated reads return the same IImage object is up to SvgImageCache, not up to this
            // class.
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Apparent Intersection.svg");
            }
        }
        public static IImage Centre
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Centre.svg");
            }
        }
        public static IImage Continuation
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Continuation.svg");
            }
        }
        /// <summary>
        /// Same mapping with two words: "End Point.svg" is returned as End_Point. A getter's result
        /// depends only on its literal string, so reordering or adding properties has no effect on
        /// the existing ones.
        /// </summary>
        public static IImage End_Point
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/End Point.svg");
            }
        }
        public static IImage In_Parallel
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/In Parallel.svg");
            }
        }
        public static IImage Intersection
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Intersection.svg");
            }
        }
        public static IImage Knot
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Knot.svg");
            }
        }
        public static IImage Middle
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Middle.svg");
            }
        }
        public static IImage Nearest
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Nearest.svg");
            }
        }
        public static IImage Normal
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Normal.svg");
            }
        }
        public static IImage Quadrant
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Quadrant.svg");
            }
        }
        public static IImage Tangent
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Bindings/Tangent.svg");
            }
        }
    }
    /// <summary>
    /// Icons from the CAM resource folder. The class follows the same pattern as Bindings but reads
    /// through its own cache instance, so loading a CAM icon does nothing to the Bindings cache.
    /// </summary>
    public class CAM
    {
        /// <summary>
        /// A separate static cache for this class only, created when the CAM type is initialized.
        /// It is not created when another icon class is first used.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        public static IImage Acid_Traps
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Acid Traps.svg");
            }
        }
        /// <summary>
        /// The path keeps the file's own casing, "Cam Attribute", even though the neighbouring
        /// files begin with "CAM". Copy the casing from the resource name rather than from the
        /// pattern of nearby properties.
        /// </summary>
        public static IImage Cam_Attribute
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Cam Attribute.svg");
            }
        }
        public static IImage CAM_Ban
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Ban.svg");
            }
        }
        /// <summary>
        /// CAM_Cloud_Add_Copy and CAM_Cloud_Add point at two different files. A longer name here is
        /// its own resource, not a variant that the cache derives from the shorter one.
        /// </summary>
        public static IImage CAM_Cloud_Add_Copy
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Cloud Add Copy.svg");
            }
        }
        public static IImage CAM_Cloud_Add
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Cloud Add.svg");
            }
        }
        public static IImage CAM_Cloud_Change
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Cloud Change.svg");
            }
        }
        public static IImage CAM_Cloud_Copy
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Cloud Copy.svg");
            }
        }
        public static IImage CAM_Cloud_Import
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Cloud Import.svg");
            }
        }
        public static IImage CAM_Cloud
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Cloud.svg");
            }
        }
        public static IImage CAM_Panelization
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Panelization.svg");
            }
        }
        public static IImage CAM_Settings
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Settings.svg");
            }
        }
        public static IImage CAM_Step
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM Step.svg");
            }
        }
        /// <summary>
        /// Named CAMIcon rather than CAM because C# forbids a member with the same name as its
        /// enclosing type. The file is still CAM.svg, so this is one place where the property name
        /// cannot be turned back into the file name by swapping underscores for spaces.
        /// </summary>
        public static IImage CAMIcon
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/CAM.svg");
            }
        }
        public static IImage Clear_Silkscreen
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Clear Silkscreen.svg");
            }
        }
        public static IImage Combine_Figures
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Combine Figures.svg");
            }
        }
        public static IImage Combined_Graphic_Polygon
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Combined Graphic Polygon.svg");
            }
        }
        public static IImage Copy_To_Layer
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Copy To Layer.svg");
            }
        }
        public static IImage Drill_Contour
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Drill Contour.svg");
            }
        }
        public static IImage Drill_Hole
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Drill Hole.svg");
            }
        }
        public static IImage Drill_Line
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Drill Line.svg");
            }
        }
        public static IImage Drill_Slot
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Drill Slot.svg");
            }
        }
        public static IImage Drill_Text
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Drill Text.svg");
            }
        }
        public static IImage Drilling_Tools
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Drilling Tools.svg");
            }
        }
        public static IImage Fill_Empty
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Fill Empty.svg");
            }
        }
        public static IImage Fill_Eye
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Fill Eye.svg");
            }
        }
        public static IImage Fill
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Fill.svg");
            }
        }
        public static IImage Filter_DCode
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Filter DCode.svg");
            }
        }
        public static IImage Filter_Similar
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Filter Similar.svg");
            }
        }
        public static IImage Flash
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Flash.svg");
            }
        }
        public static IImage Flip_Instance
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Flip Instance.svg");
            }
        }
        public static IImage Graphic_Polygon
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Graphic Polygon.svg");
            }
        }
        public static IImage Join_Traces
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Join Traces.svg");
            }
        }
        /// <summary>
        /// A hyphen in the file name also becomes an underscore: "Macro-apertures.svg" is exposed
        /// as Macro_apertures, with the file's lowercase second word kept.
        /// </summary>
        public static IImage Macro_apertures
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Macro-apertures.svg");
            }
        }
        public static IImage Mill_Circle
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Mill Circle.svg");
            }
        }
        /// <summary>
        /// Three Mill_Gerber* getters and the plain Mill one each name a separate file. No shared
        /// prefix is resolved at run time, because every getter passes its full path as a literal.
        /// </summary>
        public static IImage Mill_Gerber_Contour
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Mill Gerber Contour.svg");
            }
        }
        public static IImage Mill_Gerber_Gap
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Mill Gerber Gap.svg");
            }
        }
        public static IImage Mill_Gerber
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Mill Gerber.svg");
            }
        }
        public static IImage Mill
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Mill.svg");
            }
        }
        public static IImage Resize
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Resize.svg");
            }
        }
        public static IImage Reverse
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Reverse.svg");
            }
        }
        public static IImage Split_Segments
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Split Segments.svg");
            }
        }
        public static IImage Traces_Check
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Traces Check.svg");
            }
        }
        public static IImage Traces_Eye
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Traces Eye.svg");
            }
        }
        public static IImage Transfer_To_Layer
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/Transfer To Layer.svg");
            }
        }
        /// <summary>
        /// The last getter in the CAM class. The pattern is the same for every entry, so a getter
        /// added after it needs only a new property with its own literal path.
        /// </summary>
        public static IImage XY_Scaling
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/CAM/XY Scaling.svg");
            }
        }
    }
    /// <summary>
    /// Icons from the Code resource folder, fourteen in all, reached as Code.Script, Code.Storage
    /// and the like. Only the folder segment of the path differs from the other classes.
    /// </summary>
    public class Code
    {
        /// <summary>
        /// This class's own cache, initialized on first use of the Code type and used only by the
        /// getters below.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        /// <summary>
        /// CSharp_Pause, CSharp_Play and CSharp map one-to-one onto "CSharp Pause.svg", "CSharp
        /// Play.svg" and "CSharp.svg". The shared prefix has no meaning to the cache, which sees
        /// three unrelated URIs.
        /// </summary>
        public static IImage CSharp_Pause
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/CSharp Pause.svg");
            }
        }
        public static IImage CSharp_Play
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/CSharp Play.svg");
            }
        }
        public static IImage CSharp
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/CSharp.svg");
            }
        }
        public static IImage Doc_CSharp
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Doc CSharp.svg");
            }
        }
        public static IImage Folder_CSharp
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Folder CSharp.svg");
            }
        }
        /// <summary>
        /// Reference_Assembly, Reference_Project and Reference follow the same rule: each suffix is
        /// part of a distinct file name, and each getter builds nothing at run time.
        /// </summary>
        public static IImage Reference_Assembly
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Reference Assembly.svg");
            }
        }
        public static IImage Reference_Project
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Reference Project.svg");
            }
        }
        public static IImage Reference
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Reference.svg");
            }
        }
        public static IImage Script_Error
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Script Error.svg");
            }
        }
        public static IImage Script
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Script.svg");
            }
        }
        public static IImage Storage_Add
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Storage Add.svg");
            }
        }
        public static IImage Storage_Clear
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Storage Clear.svg");
            }
        }
        public static IImage Storage_Edit
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Storage Edit.svg");
            }
        }
        /// <summary>
        /// Storage returns "Storage.svg". The three Storage_* getters above it each load their own
        /// file rather than adding a marker to this one.
        /// </summary>
        public static IImage Storage
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Code/Storage.svg");
            }
        }
    }
    /// <summary>
    /// Icons from the "Dimensional lines" folder. The folder name holds a space, so the class is
    /// named Dimensional_lines, while every URI below spells the folder with the space exactly as
    /// on disk.
    /// </summary>
    public class Dimensional_lines
    {
        /// <summary>
        /// The cache for this class alone. Like the others, it is created at most once for the
        /// lifetime of the type.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        /// <summary>
        /// Names pair a base view with a "Linear" form: Baseline_Corner_Linear reads "Baseline
        /// Corner Linear.svg" and Baseline_Corner reads "Baseline Corner.svg". Each is a separate
        /// resource lookup.
        /// </summary>
        public static IImage Baseline_Corner_Linear
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Corner Linear.svg");
            }
        }
        public static IImage Baseline_Corner
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Corner.svg");
            }
        }
        public static IImage Baseline_Diagonal_Linear
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Diagonal Linear.svg");
            }
        }
        public static IImage Baseline_Diagonal
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Diagonal.svg");
            }
        }
        public static IImage Baseline_Horizontal_Linear
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Horizontal Linear.svg");
            }
        }
        public static IImage Baseline_Horizontal
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Horizontal.svg");
            }
        }
        public static IImage Baseline_Vertical_Linear
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Vertical Linear.svg");
            }
        }
        public static IImage Baseline_Vertical
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Baseline Vertical.svg");
            }
        }
        public static IImage Center_Line
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Center Line.svg");
            }
        }
        /// <summary>
        /// Chain_Vertical and Chain are separate files. Vertical further down is a third, unrelated
        /// file in the same folder, so similar names here never share an image.
        /// </summary>
        public static IImage Chain_Vertical
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Chain Vertical.svg");
            }
        }
        public static IImage Chain
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Chain.svg");
            }
        }
        public static IImage Corner_Сommon_Dimensional_lines
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Corner Сommon Dimensional lines.svg");
            }
        }
        public static IImage Corner
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Corner.svg");
            }
        }
        public static IImage Diagonal
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Diagonal.svg");
            }
        }
        public static IImage Horizontal
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Horizontal.svg");
            }
        }
        public static IImage Leader
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Leader.svg");
            }
        }
        public static IImage Radial
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Radial.svg");
            }
        }
        /// <summary>
        /// The file's lowercase "designation" is kept in both the property name and the path. Only
        /// spaces turn into underscores; letter case is never changed.
        /// </summary>
        public static IImage Roughness_designation
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Roughness designation.svg");
            }
        }
        public static IImage Ruler
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Ruler.svg");
            }
        }
        /// <summary>
        /// The last icon in this class. Its path, "Dimensional lines/Vertical.svg", shows that two
        /// classes may use the same property name for different images, because the folder segment
        /// differs.
        /// </summary>
        public static IImage Vertical
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Dimensional lines/Vertical.svg");
            }
        }
    }
    /// <summary>
    /// Icons from the Drawing folder, reached as Drawing.Rotate and the like. Its fourteen getters
    /// follow the same single-call pattern as every other class here.
    /// </summary>
    public class Drawing
    {
        /// <summary>
        /// Drawing's own cache instance, independent of those held by the other classes.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        public static IImage Flip_Horizontal
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Flip Horizontal.svg");
            }
        }
        public static IImage Flip_Vertical
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Flip Vertical.svg");
            }
        }
        /// <summary>
        /// Rotate_Left, Rotate_Right and Rotate each map to their own file. A direction is chosen
        /// by calling a different property, never by passing an argument, since these getters take
        /// none.
        /// </summary>
        public static IImage Rotate_Left
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Rotate Left.svg");
            }
        }
        public static IImage Rotate_Right
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Rotate Right.svg");
            }
        }
        public static IImage Rotate
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Rotate.svg");
            }
        }
        /// <summary>
        /// The Selection_* getters each name one file in the Drawing folder, for example "Selection
        /// Union.svg" for Selection_Union. The spelling in each path must match its resource file
        /// letter for letter.
        /// </summary>
        public static IImage Selection_Detach
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Selection Detach.svg");
            }
        }
        public static IImage Selection_Group
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Selection Group.svg");
            }
        }
        public static IImage Selection_Matrix_Copying
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Selection Matrix Copying.svg");
            }
        }
        public static IImage Selection_Substract
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Selection Substract.svg");
            }
        }
        public static IImage Selection_Ungroup
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Selection Ungroup.svg");
            }
        }
        public static IImage Selection_Union
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Selection Union.svg");
            }
        }
        public static IImage Snap_Settings
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Snap Settings.svg");
            }
        }
        /// <summary>
        /// The lowercase "to" in "Snap to Grid.svg" is kept in the property name Snap_to_Grid.
        /// Names copy the file word for word rather than following one casing style.
        /// </summary>
        public static IImage Snap_to_Grid
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Snap to Grid.svg");
            }
        }
        public static IImage Snap_to_Guides
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Drawing/Snap to Guides.svg");
            }
        }
    }
    /// <summary>
    /// Icons from the Filter folder, twelve in all, whose names read as comparison phrases. Each
    /// getter still only returns an image; nothing in this class does any filtering.
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// The cache for Filter's getters. It is first created when any Filter property is read.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        public static IImage Contains
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Contains.svg");
            }
        }
        /// <summary>
        /// A phrase of three words keeps its original casing: "Does not contain.svg" becomes
        /// Does_not_contain, so the same rule holds for longer names.
        /// </summary>
        public static IImage Does_not_contain
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Does not contain.svg");
            }
        }
        public static IImage Does_not_match_the_mask
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Does not match the mask.svg");
            }
        }
        public static IImage Ends_with
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Ends with.svg");
            }
        }
        public static IImage Equally
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Equally.svg");
            }
        }
        /// <summary>
        /// Larger_than_or_equal_to and Less_than_or_equal_to each load one file, so the pair is
        /// independent of Less and Not_equal_to nearby.
        /// </summary>
        public static IImage Larger_than_or_equal_to
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Larger than or equal to.svg");
            }
        }
        public static IImage Less_than_or_equal_to
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Less than or equal to.svg");
            }
        }
        public static IImage Less
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Less.svg");
            }
        }
        public static IImage Longer
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Longer.svg");
            }
        }
        public static IImage Matches_the_mask
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Matches the mask.svg");
            }
        }
        public static IImage Not_equal_to
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Not equal to.svg");
            }
        }
        public static IImage Starts_with
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Filter/Starts with.svg");
            }
        }
    }
    /// <summary>
    /// Icons from the "FX-Designer" folder. The hyphen cannot appear in an identifier, so the class
    /// is FX_Designer while each URI below keeps "FX-Designer".
    /// </summary>
    public class FX_Designer
    {
        /// <summary>
        /// FX_Designer's own cache, initialized when the type is first used.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        public static IImage Clocks
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/Clocks.svg");
            }
        }
        public static IImage Code_Generation
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/Code Generation.svg");
            }
        }
        public static IImage Expansion_Board
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/Expansion Board.svg");
            }
        }
        /// <summary>
        /// "FX-Anspectro.svg" becomes FX_Anspectro. The name is used as it stands in both the path
        /// and the property.
        /// </summary>
        public static IImage FX_Anspectro
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/FX-Anspectro.svg");
            }
        }
        /// <summary>
        /// The path "FX-Code Studio.svg" mixes a hyphen and a space, and both become underscores in
        /// FX_Code_Studio. Because of this the file name cannot be rebuilt from the property name
        /// alone; the literal string is the only source of truth.
        /// </summary>
        public static IImage FX_Code_Studio
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/FX-Code Studio.svg");
            }
        }
        public static IImage FX_Console
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/FX-Console.svg");
            }
        }
        /// <summary>
        /// The Icon suffix is needed for the same reason as CAMIcon: a property named FX_Designer
        /// would clash with its enclosing class. The file it loads is still "FX-Designer.svg".
        /// </summary>
        public static IImage FX_DesignerIcon
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/FX-Designer.svg");
            }
        }
        public static IImage FX_Flasher
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/FX-Flasher.svg");
            }
        }
        public static IImage FX_Tracer
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/FX-Designer/FX-Tracer.svg");
            }
        }
    }
    /// <summary>
    /// Icons from the Graphics folder, twenty-two in all. The class has the same layout as the
    /// rest: one static cache and one getter per icon.
    /// </summary>
    public class Graphics
    {
        /// <summary>
        /// Graphics keeps its own cache. It is a separate instance from the ones in the other
        /// classes, even though each is created the same way.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();

        public static IImage All_Cursors
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/All Cursors.svg");
            }
        }
        /// <summary>
        /// Curve_Add, Curve_Ruler and Curve load three separate files, as the Histogram pair
        /// further down does.
        /// </summary>
        public static IImage Curve_Add
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Curve Add.svg");
            }
        }
        public static IImage Curve_Ruler
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Curve Ruler.svg");
            }
        }
        public static IImage Curve
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Curve.svg");
            }
        }
        public static IImage Dimension
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Dimension.svg");
            }
        }
        public static IImage Histogram_Add
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Histogram Add.svg");
            }
        }
        public static IImage Histogram
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Histogram.svg");
            }
        }
        public static IImage Interpolation
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Interpolation.svg");
            }
        }
        public static IImage Legend
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Legend.svg");
            }
        }
        public static IImage List
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/List.svg");
            }
        }
        /// <summary>
        /// "Logarithmic X-axis.svg" is reached as Logarithmic_X_axis. Its hyphen and its space both
        /// become underscores, as in FX_Code_Studio.
        /// </summary>
        public static IImage Logarithmic_X_axis
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Logarithmic X-axis.svg");
            }
        }
        public static IImage Logarithmic_Y_axis
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Logarithmic Y-axis.svg");
            }
        }
        public static IImage Maximum
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Maximum.svg");
            }
        }
        public static IImage Minimum
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Minimum.svg");
            }
        }
        public static IImage Peak
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Peak.svg");
            }
        }
        public static IImage Point
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Point.svg");
            }
        }
        public static IImage Points
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Points.svg");
            }
        }
        /// <summary>
        /// Polar_Coordinates and Smith_Diagram follow the plain rule of one space becoming one
        /// underscore, with each word's casing taken from the file.
        /// </summary>
        public static IImage Polar_Coordinates
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Polar Coordinates.svg");
            }
        }
        public static IImage Recess
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Recess.svg");
            }
        }
        public static IImage Smith_Diagram
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Smith Diagram.svg");
            }
        }
        /// <summary>
        /// Callers write Graphics.X, and the getter loads "Graphics/X.svg". The name can be this
        /// short because each property is scoped by its class, so it cannot collide with a member
        /// of the same name in another class.
        /// </summary>
        public static IImage X
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/X.svg");
            }
        }
        /// <summary>
        /// The final getter. It follows the same single call as every other property, with
        /// "Graphics/Y.svg" as its only input.
        /// </summary>
        public static IImage Y
        {
            get
            {
                return cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Graphics/Y.svg");
            }
        }
    }
}
