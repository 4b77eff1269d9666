/*
 * Holds the parameter objects for terrain graph nodes: settings for erosion, wrinkle and diffusion
 * filters, for image, heightmap, mesh, tiled and projection export, and for raw heightmap import.
 * Each value sits in a private field behind a property that reads or writes it directly, with no
 * checking. Each class has a parameterless constructor that writes starting values through the
 * setters, and a copy constructor that passes its argument to imethod_2. The tiled classes extend
 * ExportSettings and HeightmapExportSettings and add a tile width, height and overlap.
 * FileFormatExtensions turns a ChannelKind into a file extension, and RawImportSettingsComparer
 * compares the loading-region overrides of two imports.
 */
using System;

using Core;
using MoreLinq;

namespace TerrainNodes
{
    /// <summary>
    /// Four tuning values for a thermal erosion node. Apart from its constructors it has no logic,
    /// so zero, negative or very large values pass through the setters unchanged.
    /// </summary>
    public sealed class ThermalErosionSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode
    {
        private int iterationsCount = 0;
        private float angleOfRepose = 0f;
        private float initialSediment = 0f;
        private float roughness = 0f;

        /// <summary>
        /// The starting values go through the setters, so the zero field initializers are only seen
        /// on the copy-constructor path. A new instance holds 500 iterations, angle 30, sediment 1
        /// and roughness 50.
        /// </summary>
        public ThermalErosionSettings()
        {
            IterationsCount = 500;
            AngleOfRepose = 30f;
            InitialSediment = 1f;
            Roughness = 50f;
        }

        /// <summary>
        /// No defaults are assigned here. The field initializers leave every value at zero before
        /// imethod_2(other) runs. ParameterBase's parameterless constructor runs first, because no
        /// base initializer is named.
        /// </summary>
        public ThermalErosionSettings(ThermalErosionSettings other)
        {
            imethod_2(other);
        }

        /// <summary>
        /// Spelled IterationsCount here and in RainErosionSettings, but IterationCount in
        /// WrinkleFilterSettings and DiffusionSettings. All four use the connector string
        /// iteration_count, so match on that string rather than on the property name.
        /// </summary>
        [ConnectorName("iteration_count")]
        [DisplayName("IterationsCount")]
        public int IterationsCount
        {
            get
            {
                return iterationsCount;
            }

            set
            {
                iterationsCount = value;
            }
        }

        [ConnectorName("angle_of_repose")]
        [DisplayName("AngleOfRepose")]
        public float AngleOfRepose
        {
            get
            {
                return angleOfRepose;
            }

            set
            {
                angleOfRepose = value;
            }
        }

        [DisplayName("InitialSediment")]
        [ConnectorName("initial_sediment")]
        public float InitialSediment
        {
            get
            {
                return initialSediment;
            }

            set
            {
                initialSediment = value;
            }
        }

        [ConnectorName("roughness")]
        [DisplayName("Roughness")]
        public float Roughness
        {
            get
            {
                return roughness;
            }

            set
            {
                roughness = value;
            }
        }
    }

    /// <summary>
    /// Five values for a wrinkle filter node, made of one int iteration count and four floats. It
    /// follows the same field-behind-property pattern as ThermalErosionSettings.
    /// </summary>
    public sealed class WrinkleFilterSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode
    {
        private int iterationCount = 0;
        private float timeIncrement = 0f;
        private float strength = 0f;
        private float wrinkling = 0f;
        private float smoothness = 0f;

        /// <summary>
        /// A new instance holds 250 iterations, time increment 0.25, strength 0.5, wrinkling 0.4
        /// and smoothness 2.
        /// </summary>
        public WrinkleFilterSettings()
        {
            IterationCount = 250;
            TimeIncrement = 0.25f;
            Strength = 0.5f;
            Wrinkling = 0.4f;
            Smoothness = 2f;
        }

        /// <summary>
        /// Sets nothing itself. Until imethod_2(other) runs, every field holds its zero
        /// initializer.
        /// </summary>
        public WrinkleFilterSettings(WrinkleFilterSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("iteration_count")]
        [DisplayName("IterationCount")]
        public int IterationCount
        {
            get
            {
                return iterationCount;
            }
            set
            {
                iterationCount = value;
            }
        }

        [ConnectorName("time_increment")]
        [DisplayName("TimeIncrement")]
        public float TimeIncrement
        {
            get
            {
                return timeIncrement;
            }
            set
            {
                timeIncrement = value;
            }
        }

        [DisplayName("Strength")]
        [ConnectorName("strength")]
        public float Strength
        {
            get
            {
                return strength;
            }

            set
            {
                strength = value;
            }
        }

        [ConnectorName("wrinkling")]
        [DisplayName("Wrinkling")]
        public float Wrinkling
        {
            get
            {
                return wrinkling;
            }

            set
            {
                wrinkling = value;
            }
        }

        [ConnectorName("smoothness")]
        [DisplayName("Smoothness")]
        public float Smoothness
        {
            get
            {
                return smoothness;
            }

            set
            {
                smoothness = value;
            }
        }
    }

    /// <summary>
    /// Five values for a diffusion node. IterationCount and CycleCount are ints, and TimeIncrement,
    /// Strength and Diffusion are floats.
    /// </summary>
    public sealed class DiffusionSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode
    {
        private int iterationCount = 0;
        private float timeIncrement = 0f;
        private float strength = 0f;
        private float diffusion = 0f;
        private int cycleCount = 0;

        /// <summary>
        /// The defaults share IterationCount 250 and TimeIncrement 0.25 with WrinkleFilterSettings.
        /// They differ in Strength (0.8 here) and add Diffusion 0.25 and CycleCount 3.
        /// </summary>
        public DiffusionSettings()
        {
            IterationCount = 250;
            TimeIncrement = 0.25f;
            Strength = 0.8f;
            Diffusion = 0.25f;
            CycleCount = 3;
        }

        /// <summary>
        /// Hands other to imethod_2, with the fields at their zero initializers beforehand.
        /// </summary>
        public DiffusionSettings(DiffusionSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("iteration_count")]
        [DisplayName("IterationCount")]
        public int IterationCount
        {
            get
            {
                return iterationCount;
            }

            set
            {
                iterationCount = value;
            }
        }

        [ConnectorName("time_increment")]
        [DisplayName("TimeIncrement")]
        public float TimeIncrement
        {
            get
            {
                return timeIncrement;
            }

            set
            {
                timeIncrement = value;
            }
        }

        [DisplayName("Strength")]
        [ConnectorName("strength")]
        public float Strength
        {
            get
            {
                return strength;
            }

            set
            {
                strength = value;
            }
        }

        [ConnectorName("diffusion")]
        [DisplayName("Diffusion")]
        public float Diffusion
        {
            get
            {
                return diffusion;
            }

            set
            {
                diffusion = value;
            }
        }

        /// <summary>
        /// A second iteration-style integer, separate from IterationCount. It starts at 3, and
        /// nothing here ties it to IterationCount.
        /// </summary>
        [DisplayName("CycleCount")]
        [ConnectorName("cycle_count")]
        public int CycleCount
        {
            get
            {
                return cycleCount;
            }
            set
            {
                cycleCount = value;
            }
        }
    }

    /// <summary>
    /// Settings for a rain erosion node: an iteration count, five floats and one flag. The setters
    /// store whatever they are given.
    /// </summary>
    public sealed class RainErosionSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode
    {
        private int iterationsCount = 0;
        private float timeIncrement = 0f;
        private float rainRate = 0f;
        private float pseudoViscosity = 0f;
        private float rainErosionPower = 0f;
        private float hydraulicErosionPower = 0f;

        private bool useAccurateSimulation = false;

        /// <summary>
        /// Each setter touches only its own field, so the order of these assignments does not
        /// matter. A new instance ends with 500 iterations, time increment 0.025, rain rate 2,
        /// erosion powers 0.5 and 1, viscosity 0.05 and the flag set to true.
        /// </summary>
        public RainErosionSettings()
        {
            IterationsCount = 500;
            TimeIncrement = 0.025f;
            RainRate = 2f;
            RainErosionPower = 0.5f;
            HydraulicErosionPower = 1f;
            PseudoViscosity = 0.05f;
            UseAccurateSimulation = true;
        }

        /// <summary>
        /// Starts from the field initializers (zeros and false) before imethod_2(other) runs.
        /// </summary>
        public RainErosionSettings(RainErosionSettings other)
        {
            imethod_2(other);
        }

        [DisplayName("IterationsCount")]
        [ConnectorName("iteration_count")]
        public int IterationsCount
        {
            get
            {
                return iterationsCount;
            }
            set
            {
                iterationsCount = value;
            }
        }

        [DisplayName("TimeIncrement")]
        [ConnectorName("time_increment")]
        public float TimeIncrement
        {
            get
            {
                return timeIncrement;
            }
            set
            {
                timeIncrement = value;
            }
        }

        /// <summary>
        /// The connector string is rain_flux rather than a form of RainRate, so a search by
        /// property name will not find this connector.
        /// </summary>
        [DisplayName("RainRate")]
        [ConnectorName("rain_flux")]
        public float RainRate
        {
            get
            {
                return rainRate;
            }
            set
            {
                rainRate = value;
            }
        }

        [ConnectorName("pseudo_viscosity")]
        [DisplayName("PseudoViscosity")]
        public float PseudoViscosity
        {
            get
            {
                return pseudoViscosity;
            }
            set
            {
                pseudoViscosity = value;
            }
        }

        [DisplayName("RainErosionPower")]
        [ConnectorName("rain_erosion_power")]
        public float RainErosionPower
        {
            get
            {
                return rainErosionPower;
            }
            set
            {
                rainErosionPower = value;
            }
        }

        /// <summary>
        /// Stored separately from RainErosionPower. The defaults give this one 1 and
        /// RainErosionPower 0.5.
        /// </summary>
        [DisplayName("HydraulicErosionPower")]
        [ConnectorName("hydraulic_erosion_power")]
        public float HydraulicErosionPower
        {
            get
            {
                return hydraulicErosionPower;
            }
            set
            {
                hydraulicErosionPower = value;
            }
        }

        [DefaultValue(false)]
        [DisplayName("UseAccurateSimulation")]
        [ConnectorName("use_accurate_simulation")]
        public bool UseAccurateSimulation
        {
            get
            {
                return useAccurateSimulation;
            }

            set
            {
                useAccurateSimulation = value;
            }
        }
    }

    /// <summary>
    /// File name and format for an image export. Not sealed, because TiledExportSettings derives
    /// from it and inherits both values.
    /// </summary>
    public class ExportSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode, IFileSettings
    {
        private string fileName = null;

        private ChannelKind fileFormat;

        /// <summary>
        /// A new instance has an empty file name and format Tiff8, which GetExtension maps to
        /// ".tif".
        /// </summary>
        public ExportSettings()
        {

            FileName = "";
            FileFormat = ChannelKind.Tiff8;
        }

        /// <summary>
        /// Because TiledExportSettings(other) calls no base copy constructor, a tiled copy runs
        /// ExportSettings() rather than this constructor.
        /// </summary>
        public ExportSettings(ExportSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("file_name")]
        [DisplayName("FileName")]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// Carries only a DisplayName, with no ConnectorName. HeightmapExportSettings.FileFormat
        /// carries both.
        /// </summary>
        [DisplayName("FileFormat")]
        public ChannelKind FileFormat
        {
            get
            {
                return fileFormat;
            }

            set
            {
                fileFormat = value;
            }
        }
    }

    /// <summary>
    /// File name, version number, split flag and mesh size for a mesh export.
    /// </summary>
    public sealed class MeshExportSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode, IFileSettings
    {
        public enum SaveVersion
        {
            Version1 = 1,
            Version2 = 2,
            Version2014 = 2014,
            Version2016 = 2016
        }

        private string fileName = null;

        /// <summary>
        /// Held as a plain int. The constructor writes 2016 to it.
        /// </summary>
        private int version = 0;

        private bool splitIntoSeveralMeshes = false;

        private int meshSize = 0;

        /// <summary>
        /// A new instance has an empty file name, version 2016, no splitting and a mesh size of
        /// 128.
        /// </summary>
        public MeshExportSettings()
        {
            FileName = "";
            Version = 2016;
            SplitIntoSeveralMeshes = false;
            MeshSize = 128;
        }

        public MeshExportSettings(MeshExportSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("file_name")]
        [DisplayName("FileName")]
        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }

        [ConnectorName("version")]
        [DisplayName("Version")]
        public int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// This property and MeshSize carry a DisplayName but no ConnectorName, unlike FileName and
        /// Version.
        /// </summary>
        [DisplayName("SplitIntoSeveralMeshes")]
        public bool SplitIntoSeveralMeshes
        {
            get
            {
                return splitIntoSeveralMeshes;
            }

            set
            {
                splitIntoSeveralMeshes = value;
            }
        }

        [DisplayName("MeshSize")]
        public int MeshSize
        {
            get
            {
                return meshSize;
            }
            set
            {
                meshSize = value;
            }
        }
    }

    /// <summary>
    /// Maps export formats to file-name extensions. Several formats share one extension.
    /// </summary>
    public static class FileFormatExtensions
    {
        /// <summary>
        /// Gets its result from a single switch. Raw16 and Raw32 both give ".raw", Png8 and Png16
        /// give ".png", and the three Tiff kinds give ".tif". Bmp, Tga and Exr each have their own
        /// extension.
        /// </summary>
        public static string GetExtension(this ChannelKind format)
        {
            switch (format)
            {
                // A C# switch matches labels by value, not by position, so this default catches
                // only kinds with no case below, even though it is written first. Each such kind
                // gets ".error".
                default:
                    return ".error";

                case ChannelKind.Bmp:
                    return ".bmp";

                case ChannelKind.Tga:
                    return ".tga";

                case ChannelKind.Raw16:
                case ChannelKind.Raw32:
                    return ".raw";

                case ChannelKind.Exr:
                    return ".exr";

                case ChannelKind.Png8:
                case ChannelKind.Png16:
                    return ".png";

                case ChannelKind.Tiff16:
                case ChannelKind.Tiff32:
                    return ".tif";

                // Kept as its own case, but it returns the same string as Tiff16 and Tiff32. A
                // Tiff8 export and a Tiff32 heightmap export therefore both end in ".tif".
                case ChannelKind.Tiff8:
                    return ".tif";
            }
        }

        /// <summary>
        /// Compares the two GetExtension strings with ordinal string equality. Tiff8 against Tiff32
        /// gives true (".tif" both times), and Png8 against Bmp gives false. Any two kinds without
        /// a case also give true, since both map to ".error".
        /// </summary>
        public static bool SameExtension(this ChannelKind format, ChannelKind otherFormat)
        {
            return GetExtension(format) == GetExtension(otherFormat);
        }
    }

    /// <summary>
    /// A heightmap export split into tiles. It inherits file name, format and height range from
    /// HeightmapExportSettings and adds the tile size and overlap.
    /// </summary>
    public sealed class TiledHeightmapExportSettings : HeightmapExportSettings, IBatchInfo, ICopyable, IGraphNode, ITiledSettings
    {
        /// <summary>
        /// Tile dimensions, independent of the heightmap's own size. The setters accept zero or
        /// negative values.
        /// </summary>
        private int fileWidth = 0;
        private int fileHeight = 0;

        private int overlapping = 0;

        /// <summary>
        /// C# runs HeightmapExportSettings() before this body. A new tiled export therefore holds
        /// an empty name, Tiff32 and the 0 to 1000 range, and then 1024 by 1024 tiles with 0
        /// overlap.
        /// </summary>
        public TiledHeightmapExportSettings()
        {
            FileWidth = 1024;
            FileHeight = 1024;
            Overlapping = 0;
        }

        /// <summary>
        /// There is no base initializer, so HeightmapExportSettings() runs first and writes the
        /// base defaults. After that, imethod_2(other) runs, with this class's three fields still
        /// at zero.
        /// </summary>
        public TiledHeightmapExportSettings(TiledHeightmapExportSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("file_width")]
        [DisplayName("FileWidth")]
        public int FileWidth
        {
            get
            {
                return fileWidth;
            }
            set
            {
                fileWidth = value;
            }
        }

        [ConnectorName("file_height")]
        [DisplayName("FileHeight")]
        public int FileHeight
        {
            get
            {
                return fileHeight;
            }
            set
            {
                fileHeight = value;
            }
        }

        /// <summary>
        /// A plain int with nothing here relating it to FileWidth or FileHeight. It starts at 0.
        /// </summary>
        [DisplayName("Overlapping")]
        [ConnectorName("overlapping")]
        public int Overlapping
        {
            get
            {
                return overlapping;
            }
            set
            {
                overlapping = value;
            }
        }
    }

    /// <summary>
    /// An image export split into tiles. File name and format come from ExportSettings, and the
    /// three tile fields mirror those of TiledHeightmapExportSettings.
    /// </summary>
    public sealed class TiledExportSettings : ExportSettings, IBatchInfo, ICopyable, IGraphNode, ITiledSettings
    {
        private int fileWidth = 0;
        private int fileHeight = 0;

        private int overlapping = 0;

        /// <summary>
        /// ExportSettings() runs first, so a new instance holds an empty name and Tiff8 before the
        /// 1024 by 1024 tile size and 0 overlap are set.
        /// </summary>
        public TiledExportSettings()
        {
            FileWidth = 1024;
            FileHeight = 1024;
            Overlapping = 0;
        }

        /// <summary>
        /// ExportSettings() runs before imethod_2(other), because no base constructor is named.
        /// </summary>
        public TiledExportSettings(TiledExportSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("file_width")]
        [DisplayName("FileWidth")]
        public int FileWidth
        {
            get
            {
                return fileWidth;
            }
            set
            {
                fileWidth = value;
            }
        }

        [DisplayName("FileHeight")]
        [ConnectorName("file_height")]
        public int FileHeight
        {
            get
            {
                return fileHeight;
            }
            set
            {
                fileHeight = value;
            }
        }

        [DisplayName("Overlapping")]
        [ConnectorName("overlapping")]
        public int Overlapping
        {
            get
            {
                return overlapping;
            }
            set
            {
                overlapping = value;
            }
        }
    }

    /// <summary>
    /// File name, format and optional height range for a heightmap export. Not sealed, because
    /// TiledHeightmapExportSettings extends it.
    /// </summary>
    public class HeightmapExportSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode, IFileSettings
    {
        private string fileName = null;

        private ChannelKind fileFormat;

        private bool useMinAndMaxHeights = false;

        private float minimumHeight = 0f;

        private float maximumHeight = 0f;

        /// <summary>
        /// A new instance has an empty name, format Tiff32, the range flag off, and a stored range
        /// of 0 to 1000.
        /// </summary>
        public HeightmapExportSettings()
        {
            FileName = "";
            FileFormat = ChannelKind.Tiff32;
            UseMinAndMaxHeights = false;
            MinimumHeight = 0f;
            MaximumHeight = 1000f;
        }

        /// <summary>
        /// Reached directly only when copying a plain HeightmapExportSettings. The tiled subclass's
        /// copy constructor goes through the parameterless one instead.
        /// </summary>
        public HeightmapExportSettings(HeightmapExportSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("file_name")]
        [DisplayName("FileName")]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        [DisplayName("FileFormat")]
        [ConnectorName("file_format")]
        public ChannelKind FileFormat
        {
            get
            {
                return fileFormat;
            }
            set
            {
                fileFormat = value;
            }
        }

        /// <summary>
        /// Exposed as user_defined_range. The flag and the two heights are separate properties, and
        /// nothing here keeps MinimumHeight at or below MaximumHeight or clears them when the flag
        /// is off.
        /// </summary>
        [ConnectorName("user_defined_range")]
        [DisplayName("UseMinAndMaxHeights")]
        public bool UseMinAndMaxHeights
        {
            get
            {
                return useMinAndMaxHeights;
            }
            set
            {
                useMinAndMaxHeights = value;
            }
        }

        [ConnectorName("min_height")]
        [DisplayName("MinimumHeight")]
        public float MinimumHeight
        {
            get
            {
                return minimumHeight;
            }
            set
            {
                minimumHeight = value;
            }
        }

        [ConnectorName("max_height")]
        [DisplayName("MaximumHeight")]
        public float MaximumHeight
        {
            get
            {
                return maximumHeight;
            }
            set
            {
                maximumHeight = value;
            }
        }
    }

    /// <summary>
    /// Settings for a projection export. It is built on GridModifierBase rather than ParameterBase,
    /// and only FileName, Column and Weight hold state of their own.
    /// </summary>
    public sealed class ProjectionExportSettings : GridModifierBase, IBatchInfo, ICopyable, IGraphNode, IImportParameters
    {
        private string fileName = null;

        private int projectionDirection = 0;

        private float fillingValue = 0f;

        /// <summary>
        /// base.Column and base.Row write GridModifierBase's members, which this class hides with
        /// its own Column and Row. The unqualified Column = 0 writes projectionDirection, and
        /// Weight = 0f writes fillingValue, not the base weight.
        /// </summary>
        public ProjectionExportSettings()
        {
            FileName = "";
            base.Column = 1024;
            base.Row = 1024;
            Column = 0;
            Weight = 0f;
        }

        /// <summary>
        /// GridModifierBase's parameterless constructor runs first. The fields here stay at their
        /// initializers until imethod_2(other) runs.
        /// </summary>
        public ProjectionExportSettings(ProjectionExportSettings other)
        {
            imethod_2(other);
        }

        [ConnectorName("file_name")]
        [DisplayName("FileName")]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// From here through LodLevel, each CurveEditor property returns a constant and its setter
        /// stores nothing. A value written through one of them reads back as that constant.
        /// </summary>
        [CurveEditor]
        public float MinHeight
        {
            get
            {
                return 0f;
            }
            set
            {
            }
        }

        [CurveEditor]
        public float HeightSpan
        {
            get
            {
                return 1f;
            }
            set
            {
            }
        }

        [CurveEditor]
        public bool IsInverted
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        [CurveEditor]
        public bool ForceReload
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        [CurveEditor]
        public bool HasExtraFlag
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        [CurveEditor]
        public uint Columns
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        [CurveEditor]
        public uint Rows
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        [CurveEditor]
        public uint BitDepth
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        [CurveEditor]
        public uint HeaderOffset
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        [CurveEditor]
        public bool IsClampEnabled
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Hides the base Row. Reading Row on this type gives -1 even after the constructor has set
        /// base.Row to 1024, because only base.Row holds that value.
        /// </summary>
        [CurveEditor]
        public int Row
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        [CurveEditor]
        public int RowCount
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        [CurveEditor]
        public int SubpartCount
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        [CurveEditor]
        public int LodLevel
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Despite the name, this holds the projection direction under the connector
        /// projection_direction_enum. It is a plain int that starts at 0 and is not checked against
        /// any set of values.
        /// </summary>
        [ConnectorName("projection_direction_enum")]
        [DisplayName("ProjectionDirectionEnum")]
        public int Column
        {
            get
            {
                return projectionDirection;
            }
            set
            {
                projectionDirection = value;
            }
        }

        /// <summary>
        /// The public Weight holds the filling value. Code that reaches Weight through
        /// IImportParameters gets base.Weight instead, so the two can hold different numbers.
        /// </summary>
        [DisplayName("FillingValue")]
        [ConnectorName("filling_value")]
        public float Weight
        {
            get
            {
                return fillingValue;
            }
            set
            {
                fillingValue = value;
            }
        }

        /// <summary>
        /// To the import the weight is the cell size (the base class's), as RawImportSettings' is.
        /// </summary>
        float IImportParameters.Weight
        {
            get => base.Weight;
            set => base.Weight = value;
        }
    }

    /// <summary>
    /// Import settings for a heightmap file. Its property names differ from what they store:
    /// MinHeight is the offset, HeightSpan is the scale, Weight is the cell size, IsInverted flips
    /// Y, ForceReload flips tiles along Y, and HasExtraFlag is the raw flag.
    /// </summary>
    public sealed class RawImportSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode, IImportParameters
    {
        /// <summary>
        /// The starting value for the four overridden-region ints. A fresh instance therefore has
        /// all four equal to it.
        /// </summary>
        public const int UnsetValue = -50;

        private string fileName = null;

        private float offset = 0f;

        private float scale = 0f;

        private float cellSize = 0f;

        private bool flipYAxis = false;

        private bool flipTilesAlongYAxis = false;

        private bool raw = false;

        private uint rawWidth = 0;

        private uint rawHeight = 0;

        private uint rawBitCount = 0;

        private uint rawSkippedByteCount = 0;

        private bool overrideLoadingRegion = false;

        private int overriddenMinX = 0;

        private int overriddenMaxX = 0;

        private int overriddenMinY = 0;

        private int overriddenMaxY = 0;

        /// <summary>
        /// A new instance has cell size 1, offset 0 and scale 400, with Y flipped, tile flipping
        /// off and the region override off. The four region bounds start at UnsetValue, while the
        /// raw width, height, bit count and skipped bytes stay at 0.
        /// </summary>
        public RawImportSettings()
        {
            FileName = "";
            Weight = 1f;
            MinHeight = 0f;
            HeightSpan = 400f;
            IsInverted = true;
            ForceReload = false;
            IsClampEnabled = false;
            Row = UnsetValue;
            RowCount = UnsetValue;
            SubpartCount = UnsetValue;
            LodLevel = UnsetValue;
        }

        /// <summary>
        /// Fields hold their initializers (zeros, false and null) until imethod_2(other) runs.
        /// </summary>
        public RawImportSettings(RawImportSettings other)
        {
            imethod_2(other);
        }

        [DisplayName("FileName")]
        [ConnectorName("file_name")]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// Stores the offset field under the connector offset. Its default of 0 comes from the
        /// constructor.
        /// </summary>
        [DisplayName("Offset")]
        [ConnectorName("offset")]
        public float MinHeight
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        [DisplayName("Scale")]
        [ConnectorName("scale")]
        public float HeightSpan
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        [ConnectorName("quad_size")]
        [DisplayName("CellSize")]
        public float Weight
        {
            get
            {
                return cellSize;
            }
            set
            {
                cellSize = value;
            }
        }

        [ConnectorName("flip_y_axis")]
        [DisplayName("FlipYAxis")]
        public bool IsInverted
        {
            get
            {
                return flipYAxis;
            }
            set
            {
                flipYAxis = value;
            }
        }

        [DisplayName("FlipTilesAlongYAxis")]
        [ConnectorName("flip_tiles_along_y_axis")]
        public bool ForceReload
        {
            get
            {
                return flipTilesAlongYAxis;
            }
            set
            {
                flipTilesAlongYAxis = value;
            }
        }

        [ConnectorName("raw")]
        [DisplayName("Raw")]
        public bool HasExtraFlag
        {
            get
            {
                return raw;
            }
            set
            {
                raw = value;
            }
        }

        /// <summary>
        /// Columns, Rows, BitDepth and HeaderOffset hold the raw width, height, bit count and
        /// skipped byte count. They are unsigned, so none can go negative.
        /// </summary>
        [DisplayName("RawWidth")]
        [ConnectorName("raw_width")]
        public uint Columns
        {
            get
            {
                return rawWidth;
            }
            set
            {
                rawWidth = value;
            }
        }

        [ConnectorName("raw_height")]
        [DisplayName("RawHeight")]
        public uint Rows
        {
            get
            {
                return rawHeight;
            }
            set
            {
                rawHeight = value;
            }
        }

        [ConnectorName("raw_bit_count")]
        [DisplayName("RawBitCount")]
        public uint BitDepth
        {
            get
            {
                return rawBitCount;
            }
            set
            {
                rawBitCount = value;
            }
        }

        [DisplayName("RawSkippedByteCount")]
        [ConnectorName("raw_skipped_byte_count")]
        public uint HeaderOffset
        {
            get
            {
                return rawSkippedByteCount;
            }
            set
            {
                rawSkippedByteCount = value;
            }
        }

        /// <summary>
        /// Holds the override_loading_region flag. The four region ints below keep their values
        /// whether or not this is set.
        /// </summary>
        [ConnectorName("override_loading_region")]
        [DisplayName("OverrideLoadingRegion")]
        public bool IsClampEnabled
        {
            get
            {
                return overrideLoadingRegion;
            }
            set
            {
                overrideLoadingRegion = value;
            }
        }

        /// <summary>
        /// The names do not match what is stored: Row holds min X, RowCount holds max X,
        /// SubpartCount holds min Y, and LodLevel holds max Y. Nothing here keeps each min at or
        /// below its max.
        /// </summary>
        [DisplayName("OverridenMinX")]
        [ConnectorName("overriden_min_x")]
        public int Row
        {
            get
            {
                return overriddenMinX;
            }
            set
            {
                overriddenMinX = value;
            }
        }

        [ConnectorName("overriden_max_x")]
        [DisplayName("OverridenMaxX")]
        public int RowCount
        {
            get
            {
                return overriddenMaxX;
            }
            set
            {
                overriddenMaxX = value;
            }
        }

        [ConnectorName("overriden_min_y")]
        [DisplayName("OverridenMinY")]
        public int SubpartCount
        {
            get
            {
                return overriddenMinY;
            }
            set
            {
                overriddenMinY = value;
            }
        }

        [DisplayName("OverridenMaxY")]
        [ConnectorName("overriden_max_y")]
        public int LodLevel
        {
            get
            {
                return overriddenMaxY;
            }
            set
            {
                overriddenMaxY = value;
            }
        }
    }

    /// <summary>
    /// Compares only the loading-region part of two raw imports.
    /// </summary>
    public static class RawImportSettingsComparer
    {
        /// <summary>
        /// Returns true when both arguments are null and false when exactly one is. Otherwise it
        /// compares the override flag and the four bounds, ignoring the file name, offset, scale
        /// and raw fields. Two fresh instances (flag false, bounds all -50) give true, and changing
        /// one's Row to 0 gives false.
        /// </summary>
        public static bool HasSameLoadingOverrides(RawImportSettings first, RawImportSettings second)
        {
            if (first != null && second != null)
            {
                // The bounds are compared even when IsClampEnabled is false on both, so two
                // imports with the override off can still differ here.
                return first.IsClampEnabled == second.IsClampEnabled &&
                first.Row == second.Row &&
                first.RowCount == second.RowCount &&
                first.SubpartCount == second.SubpartCount &&
                first.LodLevel == second.LodLevel;
            }
            return first == null && second == null;
        }
    }
}
