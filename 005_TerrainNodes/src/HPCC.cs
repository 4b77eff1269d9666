/*
 * Holds the editable settings of terrain graph nodes as property bags, with attributes giving each
 * property its display and connector name. Parameter nodes derive from NodeBase4, which gives each
 * new node a Guid and empty title, caption and code strings. Each parameter node works in three
 * steps: Apply copies its default into the current value, Connect writes that current value to a
 * DataWriter, and Disconnect reads it back, so each Connect and Disconnect pair must match. The
 * noise nodes share OctaveNoise, which adds a per-octave amplitude list to the base serialization
 * in a section that may be absent when reading. MaskReference ties a node to a native grid and a
 * mask id held in shared services, fills the grid through a loader callback and frees both in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Export parameter whose current value is a file name: Apply resets FileName to the default
    /// name in Caption, and Connect and Disconnect move only FileName as one string. Its Title and
    /// Caption declare new properties over the base ones of the same names, backed by the extension
    /// and default-name fields, so code holding a NodeBase4 reference reads and writes the base
    /// title and caption instead.
    /// </summary>
    public sealed class ExportSettings2 : NodeBase4
    {
        private ExportFormat exportFormat;

        private string customFileExtensions;

        private string defaultFileName;

        private string fileName;

        /// <summary>
        /// Starts with any export format, "*" as the extension text and empty default and current
        /// names; the NodeBase4 constructor runs first and gives the node its Guid.
        /// </summary>
        public ExportSettings2()
        {
            ExportFormat = ExportFormat.Any;
            Title = "*";
            Caption = "";
            FileName = "";
        }

        /// <summary>
        /// The implicit NodeBase4 constructor runs before CopyFrom, so the copy first gets a new
        /// Guid and empty base strings, and keeps them unless CopyFrom overwrites them.
        /// </summary>
        public ExportSettings2(ExportSettings2 source)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// Discards whatever FileName held; with Caption "terrain", FileName becomes "terrain".
        /// </summary>
        public override void Apply()
        {
            FileName = Caption;
        }

        /// <summary>
        /// Writes only FileName, so Disconnect must read exactly one string back.
        /// </summary>
        public override void Connect(DataWriter writer)
        {
            writer.WriteString(FileName);
        }

        public override void Disconnect(DataReader reader)
        {
            FileName = reader.ReadString();
        }

        [DisplayName("FileExtensions")]
        public ExportFormat ExportFormat
        {
            get
            {
                return exportFormat;
            }
            set
            {
                exportFormat = value;
            }
        }

        /// <summary>
        /// Assignments through an ExportSettings2 reference go to customFileExtensions; through a
        /// NodeBase4 reference they go to the base title field.
        /// </summary>
        [ConnectorName("custom_file_extensions")]
        [DisplayName("CustomFileExtensions")]
        public string Title
        {
            get
            {
                return customFileExtensions;
            }
            set
            {
                customFileExtensions = value;
            }
        }

        [DisplayName("DefaultFileName")]
        public string Caption
        {
            get
            {
                return defaultFileName;
            }
            set
            {
                defaultFileName = value;
            }
        }

        /// <summary>
        /// The only value Connect and Disconnect move for this node.
        /// </summary>
        [CurveEditor]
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
    }
    /// <summary>
    /// Base for parameter nodes carrying a name, a description and a code string besides the value
    /// each subclass defines. Connect and Disconnect handle only that value, not the name or
    /// description, so each override pair must write and read the same fields in the same order.
    /// </summary>
    public abstract class NodeBase4 : SecondaryNodeBase, IBatchInfo, ICopyable, IGraphNode, IConnectorLink, INodeEditor
    {
        private string title;

        private string caption;

        private string code;

        /// <summary>
        /// Gives every node built this way a new Guid as Identifier and empty strings rather than
        /// null for the three text properties.
        /// </summary>
        public NodeBase4()
        {
            Title = "";
            Caption = "";
            Identifier = Guid.NewGuid();
            Code = "";
        }

        /// <summary>
        /// This constructor does not chain to the parameterless one, so Identifier and the text
        /// fields hold only what CopyFrom sets.
        /// </summary>
        public NodeBase4(FloatRangeSetting source)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// Resets the node's current value to its default.
        /// </summary>
        public abstract void Apply();

        /// <summary>
        /// Writes the current value only; the matching Disconnect must read the same data.
        /// </summary>
        public abstract void Connect(DataWriter writer);

        /// <summary>
        /// Reads back what Connect wrote and replaces the current value with it.
        /// </summary>
        public abstract void Disconnect(DataReader reader);

        [ConnectorName("name")]
        [DisplayName("Name")]
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        [DisplayName("Description")]
        [ConnectorName("description")]
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        [CurveEditor]
        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }
    }
    /// <summary>
    /// Enumeration parameter described by three parallel lists, Names, Descriptions and Values,
    /// with an int current value and default. Nothing in the shown code keeps the three lists the
    /// same length; each is written and read with its own count.
    /// </summary>
    public class EnumParameter : NodeBase4
    {
        private EditionKind editionKind;

        private List<string> names;

        private List<string> descriptions;

        private List<float> values;

        private int defaultValue;

        private int value;

        /// <summary>
        /// Starts as a list edit with one entry: a name made by filling the display-name format
        /// with the number 1, the value 1f and an empty description.
        /// </summary>
        public EnumParameter()
        {
            EditionKind = EditionKind.List;
            Names = new List<string>();
            Descriptions = new List<string>();
            Values = new List<float>();
            Names.Add(string.Format(ColorNodeDisplayNames.ComponentEnumParameter_DefaultValueName, 1));
            Values.Add(1f);
            Descriptions.Add("");
        }

        public EnumParameter(EnumParameter source)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// After the base data, writes three keyed sections in the order Names, Descriptions,
        /// Values, each as an Int32 count followed by the items; ReadData expects the same order.
        /// Names ["Low", "High"] is written as 2, "Low", "High".
        /// </summary>
        public override void WriteData(DataWriter writer)
        {
            base.WriteData(writer);
            using (SerializationScope.BeginWrite<int>(writer, KeyRegistry.GetKey("Names")))
            {
                writer.WriteInt32(Names.Count);
                Names.ForEach(writer.WriteString);
            }
            using (SerializationScope.BeginWrite<int>(writer, KeyRegistry.GetKey("Descriptions")))
            {
                writer.WriteInt32(Descriptions.Count);
                Descriptions.ForEach(writer.WriteString);
            }
            using (SerializationScope.BeginWrite<int>(writer, KeyRegistry.GetKey("Values")))
            {
                writer.WriteInt32(Values.Count);
                Values.ForEach(writer.WriteSingle);
            }
        }

        /// <summary>
        /// Reads the three sections back in the order WriteData wrote them. Each list is cleared
        /// first, so the read entries replace the constructor's default entry rather than appending
        /// to it, and a stored count of zero leaves that list empty. The sections are opened with
        /// BeginRead, not as optional reads, so all three are expected in the data.
        /// </summary>
        public override void ReadData(DataReader reader)
        {
            base.ReadData(reader);
            Names.Clear();
            using (SerializationScope.BeginRead<int>(reader, KeyRegistry.GetKey("Names")))
            {
                int num = reader.ReadInt32();
                for (int i = 0; i < num; i++)
                {
                    Names.Add(reader.ReadString());
                }
            }
            Descriptions.Clear();
            using (SerializationScope.BeginRead<int>(reader, KeyRegistry.GetKey("Descriptions")))
            {
                int num = reader.ReadInt32();
                for (int i = 0; i < num; i++)
                {
                    Descriptions.Add(reader.ReadString());
                }
            }
            Values.Clear();
            using (SerializationScope.BeginRead<int>(reader, KeyRegistry.GetKey("Values")))
            {
                int num = reader.ReadInt32();
                for (int i = 0; i < num; i++)
                {
                    Values.Add(reader.ReadSingle());
                }
            }
        }

        /// <summary>
        /// Only the int Value changes; the lists are left as they are.
        /// </summary>
        public override void Apply()
        {
            Value = DefaultValue;
        }

        /// <summary>
        /// Only the int Value crosses the connector; the lists and the default travel through
        /// WriteData and ReadData instead.
        /// </summary>
        public override void Connect(DataWriter writer)
        {
            writer.WriteInt32(Value);
        }

        public override void Disconnect(DataReader reader)
        {
            Value = reader.ReadInt32();
        }

        [DisplayName("EditionType")]
        public EditionKind EditionKind
        {
            get
            {
                return editionKind;
            }
            set
            {
                editionKind = value;
            }
        }

        [CurveEditor]
        public List<string> Names
        {
            get
            {
                return names;
            }
            set
            {
                names = value;
            }
        }

        [CurveEditor]
        public List<string> Descriptions
        {
            get
            {
                return descriptions;
            }
            set
            {
                descriptions = value;
            }
        }

        [CurveEditor]
        public List<float> Values
        {
            get
            {
                return values;
            }
            set
            {
                values = value;
            }
        }

        [DisplayName("DefaultValue")]
        public int DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        [CurveEditor]
        [ConnectorName("value")]
        public int Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
    }
    /// <summary>
    /// FloatRangeSetting that also carries a manipulator description: its kind, an id, a centring
    /// flag and an enabled flag. Value, range and the Apply, Connect and Disconnect behaviour are
    /// inherited unchanged.
    /// </summary>
    public class Manipulator : FloatRangeSetting
    {
        private ManipulatorKind manipulatorKind;

        private int manipulatorId;

        private bool stayInTheCenter;

        private bool isEnabled;

        /// <summary>
        /// Runs after the FloatRangeSetting defaults, range 0 to 100, and adds no kind, id 0 and
        /// both flags off.
        /// </summary>
        public Manipulator()
        {
            ManipulatorKind = ManipulatorKind.None;
            ManipulatorId = 0;
            StayInTheCenter = false;
            IsEnabled = false;
        }

        /// <summary>
        /// The FloatRangeSetting parameterless constructor runs first, so the range defaults stay
        /// in place unless CopyFrom replaces them.
        /// </summary>
        public Manipulator(Manipulator source)
        {
            CopyFrom(source);
        }

        // The names the component builders and controllers give the members below.
        public ManipulatorKind Kind => ManipulatorKind;

        /// <summary>
        /// A value edited as an angle in degrees is the rotation handle's.
        /// </summary>
        public bool IsAngle { get => ManipulatorKind == ManipulatorKind.Rotation; set => ManipulatorKind = value ? ManipulatorKind.Rotation : ManipulatorKind.None; }

        /// <summary>
        /// Also read through Kind and read and written through IsAngle; writing IsAngle false sets
        /// None even when the kind was something other than Rotation.
        /// </summary>
        [DisplayName("ManipulatorType")]
        public ManipulatorKind ManipulatorKind
        {
            get
            {
                return manipulatorKind;
            }
            set
            {
                manipulatorKind = value;
            }
        }

        [DisplayName("ManipulatorId")]
        public int ManipulatorId
        {
            get
            {
                return manipulatorId;
            }
            set
            {
                manipulatorId = value;
            }
        }

        [DisplayName("StayInTheCenter")]
        public bool StayInTheCenter
        {
            get
            {
                return stayInTheCenter;
            }
            set
            {
                stayInTheCenter = value;
            }
        }

        [CurveEditor]
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }
    }
    /// <summary>
    /// Numeric parameter with a range, a count of decimal places, a default and a current float
    /// value. The setters store values as given: nothing shown clamps Value or DefaultValue to
    /// MinimumValue..MaximumValue, checks that the minimum is below the maximum, or rounds to
    /// DecimalPlaces.
    /// </summary>
    public class FloatRangeSetting : NodeBase4
    {
        private float minimumValue;

        private float maximumValue;

        private int decimalPlaces;

        private float defaultValue;

        private float value;

        /// <summary>
        /// Defaults to a range of 0 to 100, 0 decimal places, and 0 for both the default and the
        /// current value.
        /// </summary>
        public FloatRangeSetting()
        {
            MinimumValue = 0f;
            MaximumValue = 100f;
            DecimalPlaces = 0;
            DefaultValue = 0f;
            Value = 0f;
        }

        public FloatRangeSetting(FloatRangeSetting source)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// With DefaultValue 25 and Value 80, Value becomes 25.
        /// </summary>
        public override void Apply()
        {
            Value = DefaultValue;
        }

        /// <summary>
        /// Writes Value as one Single; Disconnect reads one Single back.
        /// </summary>
        public override void Connect(DataWriter writer)
        {
            writer.WriteSingle(Value);
        }

        public override void Disconnect(DataReader reader)
        {
            Value = reader.ReadSingle();
        }

        [ConnectorName("minimum_value")]
        [DisplayName("MinimumValue")]
        public float MinimumValue
        {
            get
            {
                return minimumValue;
            }
            set
            {
                minimumValue = value;
            }
        }

        [ConnectorName("maximum_value")]
        [DisplayName("MaximumValue")]
        public float MaximumValue
        {
            get
            {
                return maximumValue;
            }
            set
            {
                maximumValue = value;
            }
        }

        [ConnectorName("decimal_places")]
        [DisplayName("DecimalPlaces")]
        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                decimalPlaces = value;
            }
        }

        [DisplayName("DefaultValue")]
        public float DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        [CurveEditor]
        [ConnectorName("value")]
        public float Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }
    }
    /// <summary>
    /// Base for layered noise generators: alongside frequency, amplitude, persistence, octave
    /// count, offsets, rotation and seed, it keeps a list of per-octave amplitudes that it
    /// serializes itself. The properties X, Y, Z, Index, Red, Green and Blue store those fields, as
    /// their connector names show. The list length and Index are independent: the list starts with
    /// DefaultOctaveCount entries whatever Index is set to.
    /// </summary>
    public abstract class OctaveNoise : GridModifierBase, IBatchInfo, ICopyable, IGraphNode, IColorSource, IPathSegment
    {
        /// <summary>
        /// Length of the amplitude list a new node starts with.
        /// </summary>
        public const int DefaultOctaveCount = 10;

        private float frequency;

        private float amplitude;

        private float persistence;

        private int octavesCount;

        private float offsetX;

        private float offsetY;

        private float rotationAngle;

        private uint seed;

        private List<float> octaveAmplitudes;

        /// <summary>
        /// Fills Samples with ten 1f entries; every other field keeps its zero default until a
        /// derived constructor sets it.
        /// </summary>
        public OctaveNoise()
        {
            Samples = Enumerable.ToList(Enumerable.Repeat(1f, DefaultOctaveCount));
        }

        /// <summary>
        /// After the base data, writes the amplitude list in its own keyed section as an Int32
        /// count followed by each Single.
        /// </summary>
        public override void WriteData(DataWriter writer)
        {
            base.WriteData(writer);
            using (SerializationScope.BeginWrite<int>(writer, KeyRegistry.GetKey("OctaveAmplitudes")))
            {
                writer.WriteInt32(Samples.Count);
                Samples.ForEach(writer.WriteSingle);
            }
        }

        /// <summary>
        /// Reads the section only when it is present, since it is opened as optional. When it is
        /// absent the list keeps its current contents, such as the ten 1f entries a new node starts
        /// with. When it is present the list is cleared and refilled, so a stored count of 3 gives
        /// exactly three amplitudes. EndSection is called only inside the branch, where a section
        /// was opened.
        /// </summary>
        public override void ReadData(DataReader reader)
        {
            base.ReadData(reader);
            int key = KeyRegistry.GetKey("OctaveAmplitudes");
            if (reader.TryBeginSection<int>(key, ReadFlags.Optional))
            {
                Samples.Clear();
                int num = reader.ReadInt32();
                for (int i = 0; i < num; i++)
                {
                    Samples.Add(reader.ReadSingle());
                }
                reader.EndSection<int>(key);
            }
        }

        [ConnectorName("frequency")]
        [DisplayName("Frequency")]
        public float X
        {
            get
            {
                return frequency;
            }
            set
            {
                frequency = value;
            }
        }

        [ConnectorName("amplitude")]
        [DisplayName("Amplitude")]
        public float Y
        {
            get
            {
                return amplitude;
            }
            set
            {
                amplitude = value;
            }
        }

        [ConnectorName("persistence")]
        [DisplayName("Persistence")]
        public float Z
        {
            get
            {
                return persistence;
            }
            set
            {
                persistence = value;
            }
        }

        /// <summary>
        /// Octave count; Perlin and gradient nodes set it to 8 while Samples still holds 10
        /// amplitudes.
        /// </summary>
        [ConnectorName("level_count")]
        [DisplayName("OctavesCount")]
        public int Index
        {
            get
            {
                return octavesCount;
            }
            set
            {
                octavesCount = value;
            }
        }

        [ConnectorName("offset_x")]
        [DisplayName("OffsetX")]
        public float Red
        {
            get
            {
                return offsetX;
            }
            set
            {
                offsetX = value;
            }
        }

        [ConnectorName("offset_y")]
        [DisplayName("OffsetY")]
        public float Green
        {
            get
            {
                return offsetY;
            }
            set
            {
                offsetY = value;
            }
        }

        [DisplayName("RotationAngle")]
        [ConnectorName("rotation_angle")]
        public float Blue
        {
            get
            {
                return rotationAngle;
            }
            set
            {
                rotationAngle = value;
            }
        }

        [ConnectorName("seed")]
        [DisplayName("Seed")]
        public uint Seed
        {
            get
            {
                return seed;
            }
            set
            {
                seed = value;
            }
        }

        /// <summary>
        /// Setting this replaces the list reference. WriteData and ReadData use whatever list is
        /// current and call Count, Clear and Add on it, so it must not be null when they run.
        /// </summary>
        [CurveEditor]
        public List<float> Samples
        {
            get
            {
                return octaveAmplitudes;
            }
            set
            {
                octaveAmplitudes = value;
            }
        }
    }
    /// <summary>
    /// Octave noise with a smooth-noise flag kept in IsEnabled.
    /// </summary>
    public sealed class PerlinNoise : OctaveNoise, IBatchInfo, ICopyable, IGraphNode, IToggleable
    {
        private bool useSmoothNoise;

        /// <summary>
        /// Sets frequency 0.01, amplitude 100, persistence 0.5, 8 octaves, zero offsets and
        /// rotation, seed 0 and the smooth-noise flag on; the OctaveNoise constructor has already
        /// filled the ten amplitudes.
        /// </summary>
        public PerlinNoise()
        {
            X = 0.01f;
            Y = 100f;
            Z = 0.5f;
            Index = 8;
            Red = 0f;
            Green = 0f;
            Blue = 0f;
            Seed = 0u;
            IsEnabled = true;
        }

        /// <summary>
        /// OctaveNoise's constructor still runs first, so Samples holds ten 1f entries unless
        /// CopyFrom replaces them.
        /// </summary>
        public PerlinNoise(PerlinNoise source)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// Backs the use_smooth_noise connector.
        /// </summary>
        [DefaultValue(false)]
        [ConnectorName("use_smooth_noise")]
        [DisplayName("UseSmoothNoise")]
        public bool IsEnabled
        {
            get
            {
                return useSmoothNoise;
            }
            set
            {
                useSmoothNoise = value;
            }
        }
    }

    /// <summary>
    /// Octave noise that adds clustering, a computation type and a distance type, stored in
    /// Opacity, Width and Height.
    /// </summary>
    public sealed class VoronoiNoise : OctaveNoise, IBatchInfo, ICopyable, IGraphNode, ISizeLimits
    {
        private float clustering;

        private int computationType;

        private int distanceType;

        /// <summary>
        /// Uses the same frequency, amplitude and persistence as the Perlin node but a single
        /// octave, clustering 1, distance type 1 and computation type 0.
        /// </summary>
        public VoronoiNoise()
        {
            X = 0.01f;
            Y = 100f;
            Z = 0.5f;
            Index = 1;
            Red = 0f;
            Green = 0f;
            Blue = 0f;
            Seed = 0u;
            Opacity = 1f;
            Height = 1;
            Width = 0;
        }

        public VoronoiNoise(VoronoiNoise source)
        {
            CopyFrom(source);
        }

        [ConnectorName("clustering")]
        [DisplayName("Clustering")]
        public float Opacity
        {
            get
            {
                return clustering;
            }
            set
            {
                clustering = value;
            }
        }

        /// <summary>
        /// Stored as a plain int, with no range check here; the same holds for Height.
        /// </summary>
        [ConnectorName("computation_type")]
        [DisplayName("ComputationType")]
        public int Width
        {
            get
            {
                return computationType;
            }
            set
            {
                computationType = value;
            }
        }

        [ConnectorName("distance_type")]
        [DisplayName("DistanceType")]
        public int Height
        {
            get
            {
                return distanceType;
            }
            set
            {
                distanceType = value;
            }
        }
    }
    /// <summary>
    /// Grid modifier with one elevation setting, held in Weight and starting at 0.
    /// </summary>
    public sealed class ElevationModifier : GridModifierBase, IBatchInfo, ICopyable, IGraphNode
    {
        private float elevation;

        public ElevationModifier()
        {
            Weight = 0f;
        }

        public ElevationModifier(ElevationModifier source)
        {
            CopyFrom(source);
        }

        [ConnectorName("elevation")]
        [DisplayName("Elevation")]
        public float Weight
        {
            get
            {
                return elevation;
            }
            set
            {
                elevation = value;
            }
        }
    }
    /// <summary>
    /// Angle parameter with an absolute or relative mode, a horizontal and a vertical angle, and a
    /// minimum and maximum angle.
    /// </summary>
    public sealed class AngleLimits : ParameterBase, IBatchInfo, ICopyable, IGraphNode
    {
        public enum AngleMode
        {
            Absolute,

            Relative
        }

        private AngleMode mode;

        private float horizontalAngle;

        private float verticalAngle;

        private float minimumAngle;

        private float maximumAngle;

        public AngleLimits()
        {
            Mode = AngleMode.Relative;
            HorizontalAngle = 0f;
            VerticalAngle = 0f;
            MinimumAngle = 0f;
            // Angles are held in radians: 90 degrees is converted once here, so MaximumAngle
            // starts near 1.5708, not 90. Values assigned later are stored as given, with no
            // conversion.
            MaximumAngle = AngleConverter.ToRadians(90f);
        }

        public AngleLimits(AngleLimits source)
        {
            CopyFrom(source);
        }

        [DisplayName("Mode")]
        public AngleMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        [ConnectorName("horizontal_angle")]
        [DisplayName("HorizontalAngle")]
        public float HorizontalAngle
        {
            get
            {
                return horizontalAngle;
            }
            set
            {
                horizontalAngle = value;
            }
        }

        [ConnectorName("vertical_angle")]
        [DisplayName("VerticalAngle")]
        public float VerticalAngle
        {
            get
            {
                return verticalAngle;
            }
            set
            {
                verticalAngle = value;
            }
        }

        [ConnectorName("minimum_angle")]
        [DisplayName("MinAngle")]
        public float MinimumAngle
        {
            get
            {
                return minimumAngle;
            }
            set
            {
                minimumAngle = value;
            }
        }

        [ConnectorName("maximum_angle")]
        [DisplayName("MaxAngle")]
        public float MaximumAngle
        {
            get
            {
                return maximumAngle;
            }
            set
            {
                maximumAngle = value;
            }
        }
    }

    /// <summary>
    /// Curvature parameter with a linear or curved mode and a range that starts symmetric around
    /// zero, -0.01 to 0.01; no check keeps the minimum below the maximum.
    /// </summary>
    public sealed class CurvatureRange : ParameterBase, IBatchInfo, ICopyable, IGraphNode
    {
        public enum CurvatureMode
        {
            Linear,

            Curved
        }

        private CurvatureMode mode;

        private float minimumCurvature;

        private float maximumCurvature;

        public CurvatureRange()
        {
            Mode = CurvatureMode.Curved;
            MinimumCurvature = -0.01f;
            MaximumCurvature = 0.01f;
        }

        public CurvatureRange(CurvatureRange source)
        {
            CopyFrom(source);
        }

        [DisplayName("Mode")]
        public CurvatureMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        [ConnectorName("minimum_curvature")]
        [DisplayName("MinCurvature")]
        public float MinimumCurvature
        {
            get
            {
                return minimumCurvature;
            }
            set
            {
                minimumCurvature = value;
            }
        }

        [ConnectorName("maximum_curvature")]
        [DisplayName("MaxCurvature")]
        public float MaximumCurvature
        {
            get
            {
                return maximumCurvature;
            }
            set
            {
                maximumCurvature = value;
            }
        }
    }
    /// <summary>
    /// Grid modifier that refers to a mask by an integer id, kept in Column, and holds a native
    /// grid handle, kept in Grid. Id -1, the NoMaskId value, means no id is held. The cache, loader
    /// and collector services are looked up through ServiceLocator on every access rather than
    /// stored.
    /// </summary>
    public sealed class MaskReference : GridModifierBase, IDisposable, IBatchInfo, ICopyable, IGraphNode
    {
        public const int NoMaskId = -1;

        private int maskId;

        private GridHandle grid;

        /// <summary>
        /// With no id and a null grid, Dispose on a fresh instance frees nothing.
        /// </summary>
        public MaskReference()
        {
            Column = -1;
            Grid = GridHandle.Null;
        }

        /// <summary>
        /// This class's parameterless constructor is not run, so Column starts at 0 rather than -1
        /// and Grid at the type's default unless CopyFrom sets them.
        /// </summary>
        public MaskReference(MaskReference source)
        {
            CopyFrom(source);
        }

        /// <summary>
        /// Deletes the native grid before releasing the mask id to the cache. Each step resets its
        /// field afterwards, Grid to Null and Column to -1, so a second Dispose finds nothing to
        /// free and neither deletes nor releases twice.
        /// </summary>
        public void Dispose()
        {
            if (Grid.IsValid)
            {
                GridOperations.DeleteGrid(Grid);
                Grid = GridHandle.Null;
            }
            if (Column != -1)
            {
                MaskCache.Release(Column);
                Column = -1;
            }
        }

        /// <summary>
        /// After the base data, the collector service receives the grid, the mask id and the
        /// writer.
        /// </summary>
        public override void WriteData(DataWriter writer)
        {
            base.WriteData(writer);
            MaskCollector.CollectMask(Grid, Column, writer);
        }

        /// <summary>
        /// After the base data, in Open mode the mask id as it stands after the base read is
        /// reserved in the cache for this node. The mask is then queued with the loader, with
        /// OnMaskLoaded as the callback, so Grid is set when the loader calls back rather than by
        /// this method's own code.
        /// </summary>
        public override void ReadData(DataReader reader)
        {
            base.ReadData(reader);
            if (MaskLoader.Mode == LoadMode.Open)
            {
                MaskCache.Reserve(Column);
            }
            MaskLoader.QueueMask(Column, reader, OnMaskLoaded);
        }

        /// <summary>
        /// Stores the loaded grid. In Import mode the node then takes a newly acquired id from the
        /// cache in place of the stored one; in Open mode the id reserved in ReadData stays.
        /// </summary>
        private void OnMaskLoaded(GridHandle loadedGrid)
        {
            Grid = loadedGrid;
            if (MaskLoader.Mode == LoadMode.Import)
            {
                Column = MaskCache.Acquire();
            }
        }

        /// <summary>
        /// Resolved anew on each use, so whichever instance is registered at call time is used; the
        /// loader and collector work the same way.
        /// </summary>
        private IMaskCache MaskCache
        {
            get
            {
                return ServiceLocator.Resolve<IMaskCache>();
            }
        }

        private IMaskLoader MaskLoader
        {
            get
            {
                return ServiceLocator.Resolve<IMaskLoader>();
            }
        }

        private IMaskCollector MaskCollector
        {
            get
            {
                return ServiceLocator.Resolve<IMaskCollector>();
            }
        }

        /// <summary>
        /// The mask id; -1 means none is held.
        /// </summary>
        [DisplayName("MaskId")]
        public int Column
        {
            get
            {
                return maskId;
            }
            set
            {
                maskId = value;
            }
        }

        [CurveEditor]
        public GridHandle Grid
        {
            get
            {
                return grid;
            }
            set
            {
                grid = value;
            }
        }
        // The names the mask-edit commands give the grid and CopyFrom, no settings of the editor.
        [System.ComponentModel.Browsable(false)]
        public GridHandle GStruct0_0 { get => Grid; set => Grid = value; }

        /// <summary>
        /// Another alias for Grid, hidden from property browsers like GStruct0_0.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public GridHandle Mask { get => Grid; set => Grid = value; }

        /// <summary>
        /// Forwards the given source to CopyFrom.
        /// </summary>
        public void imethod_2(ICopyable source) => CopyFrom(source);
    }
    /// <summary>
    /// Octave noise with the same fields and constructor defaults as PerlinNoise: frequency 0.01,
    /// amplitude 100, persistence 0.5, 8 octaves and the smooth-noise flag on.
    /// </summary>
    public sealed class GradientNoise : OctaveNoise, IBatchInfo, ICopyable, IGraphNode, IToggleable
    {
        private bool useSmoothNoise;

        public GradientNoise()
        {
            X = 0.01f;
            Y = 100f;
            Z = 0.5f;
            Index = 8;
            Red = 0f;
            Green = 0f;
            Blue = 0f;
            Seed = 0u;
            IsEnabled = true;
        }

        /// <summary>
        /// OctaveNoise's constructor runs first here too, so Samples holds ten 1f entries unless
        /// CopyFrom replaces them.
        /// </summary>
        public GradientNoise(GradientNoise source)
        {
            CopyFrom(source);
        }

        [DefaultValue(false)]
        [ConnectorName("use_smooth_noise")]
        [DisplayName("UseSmoothNoise")]
        public bool IsEnabled
        {
            get
            {
                return useSmoothNoise;
            }
            set
            {
                useSmoothNoise = value;
            }
        }
    }
}
