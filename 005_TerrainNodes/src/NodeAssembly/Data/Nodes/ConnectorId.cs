/*
 * Lists connector identifiers grouped into numeric blocks by the kind of data they carry:
 * terrains, masks, bitmaps, color ramps, named float settings, generic floats, float-or-mask,
 * generic values, color maps, vector maps, component slots and file names. Each block begins at a
 * multiple of a thousand (or 8500), marked by a First* member, and most members carry a
 * ConnectorName attribute holding a snake_case string. Every value is written out explicitly, so
 * moving members around changes nothing, while editing a number changes the value that member
 * stands for.
 */
using TerrainNodes;

namespace NodeAssembly.Data.Nodes
{
    public enum ConnectorId
    {
        /// <summary>
        /// None is zero, the default of any ConnectorId field or array element that was never
        /// assigned.
        /// </summary>
        None,
        /// <summary>
        /// Block markers such as FirstInputTerrain have no ConnectorName attribute; the actual
        /// input terrains follow at 1001 to 1003.
        /// </summary>
        FirstInputTerrain = 1000,
        [ConnectorName("input_terrain_1")]
        PrimaryInputTerrain = 1001,
        [ConnectorName("input_terrain_2")]
        SecondaryInputTerrain = 1002,
        [ConnectorName("input_terrain_3")]
        TertiaryInputTerrain = 1003,
        /// <summary>
        /// Output terrains occupy 2001 to 2011, but their numbers do not track their name strings.
        /// OutputTerrainUpToWater takes 2003 without a ConnectorName, so output_terrain_3 is 2004
        /// and output_terrain_4 is 2005.
        /// </summary>
        FirstOutputTerrain = 2000,
        [ConnectorName("output_terrain_1")]
        PrimaryOutputTerrain = 2001,
        [ConnectorName("output_terrain_2")]
        SecondaryOutputTerrain = 2002,
        OutputTerrainUpToWater = 2003,
        [ConnectorName("output_terrain_3")]
        ThirdOutputTerrain = 2004,
        [ConnectorName("output_terrain_4")]
        FourthOutputTerrain = 2005,
        [ConnectorName("water_elevation")]
        WaterElevation = 2006,
        [ConnectorName("erosion_deposition")]
        ErosionDepositionTerrain = 2007,
        [ConnectorName("sediment_elevation")]
        SedimentElevation = 2008,
        /// <summary>
        /// OutputTerrainWithoutLayers, like OutputTerrainUpToWater, carries no ConnectorName
        /// attribute.
        /// </summary>
        OutputTerrainWithoutLayers = 2009,
        [ConnectorName("water_accumulation")]
        WaterAccumulation = 2010,
        [ConnectorName("flow_map_type")]
        FlowMap = 2011,
        /// <summary>
        /// Input masks run from 3001. The last two, sediment_removal_mask and input_mask, leave the
        /// numbered input_mask_N pattern.
        /// </summary>
        FirstInputMask = 3000,
        [ConnectorName("input_mask_1")]
        PrimaryInputMask = 3001,
        [ConnectorName("input_mask_2")]
        SecondaryInputMask = 3002,
        [ConnectorName("input_mask_3")]
        TertiaryInputMask = 3003,
        [ConnectorName("sediment_removal_mask")]
        SedimentRemovalMask = 3004,
        [ConnectorName("input_mask")]
        InputMaskToStartFrom = 3005,
        /// <summary>
        /// Output masks 4001 to 4004 map in order to output_mask_1 through output_mask_4.
        /// </summary>
        FirstOutputMask = 4000,
        [ConnectorName("output_mask_1")]
        PrimaryOutputMask = 4001,
        [ConnectorName("output_mask_2")]
        SecondaryOutputMask = 4002,
        [ConnectorName("output_mask_3")]
        TertiaryOutputMask = 4003,
        [ConnectorName("output_mask_4")]
        FourthOutputMask = 4004,
        /// <summary>
        /// None of the bitmap members carries a ConnectorName attribute.
        /// </summary>
        FirstBitmap = 5000,
        PrimaryInputBitmap = 5001,
        PrimaryOutputBitmap = 5002,
        /// <summary>
        /// The color ramp block holds one input at 6001 and one output at 6002.
        /// </summary>
        FirstColorRamp = 6000,
        [ConnectorName("input_color_ramp_1")]
        PrimaryInputColorRamp = 6001,
        [ConnectorName("output_color_ramp_1")]
        PrimaryOutputColorRamp = 6002,
        /// <summary>
        /// Named numeric settings fill 7001 to 7089 without gaps. Several strings differ from their
        /// member names, so search by the string when matching a name from outside.
        /// </summary>
        FirstSpecificFloatValue = 7000,
        [ConnectorName("terrain_width")]
        TerrainWidth = 7001,
        [ConnectorName("terrain_height")]
        TerrainHeight = 7002,
        /// <summary>
        /// Cell sizes use the word quad in their strings. TerrainCellSize, MaskCellSize and
        /// GridCellSize map to terrain_quad_size, mask_quad_size and quad_size.
        /// </summary>
        [ConnectorName("terrain_quad_size")]
        TerrainCellSize = 7003,
        [ConnectorName("scale")]
        Scale = 7004,
        [ConnectorName("offset")]
        Offset = 7005,
        [ConnectorName("height")]
        Height = 7006,
        /// <summary>
        /// DetailLevelCount and DetailAttenuation use the plural prefix details_ in their strings.
        /// </summary>
        [ConnectorName("details_levels")]
        DetailLevelCount = 7007,
        [ConnectorName("details_attenuation")]
        DetailAttenuation = 7008,
        [ConnectorName("x_min")]
        XMin = 7009,
        [ConnectorName("x_max")]
        XMax = 7010,
        [ConnectorName("y_min")]
        YMin = 7011,
        [ConnectorName("y_max")]
        YMax = 7012,
        [ConnectorName("coefficient_terrain_1")]
        CoefficientForFirstTerrain = 7013,
        [ConnectorName("coefficient_terrain_2")]
        CoefficientForSecondTerrain = 7014,
        [ConnectorName("min_height")]
        MinHeight = 7015,
        [ConnectorName("max_height")]
        MaxHeight = 7016,
        [ConnectorName("inclination_angle")]
        InclinationAngle = 7017,
        [ConnectorName("rotation_angle")]
        RotationAngle = 7018,
        [ConnectorName("half_angle")]
        HalfAngle = 7019,
        [ConnectorName("min_slope")]
        MinSlope = 7020,
        [ConnectorName("max_slope")]
        MaxSlope = 7021,
        [ConnectorName("radius")]
        Radius = 7022,
        [ConnectorName("height_scale")]
        HeightScale = 7023,
        [ConnectorName("translation_x")]
        TranslationX = 7024,
        [ConnectorName("translation_y")]
        TranslationY = 7025,
        [ConnectorName("scale_x")]
        ScaleX = 7026,
        [ConnectorName("scale_y")]
        ScaleY = 7027,
        [ConnectorName("strength")]
        Strength = 7028,
        [ConnectorName("default_height")]
        DefaultHeightForTerrain = 7029,
        [ConnectorName("input_terrain_coefficient")]
        CoefficientForInputTerrain = 7030,
        [ConnectorName("default_value")]
        DefaultValueForMask = 7031,
        [ConnectorName("input_mask_coefficient")]
        CoefficientForInputMask = 7032,
        [ConnectorName("coefficient_mask_1")]
        CoefficientForFirstMask = 7033,
        [ConnectorName("coefficient_mask_2")]
        CoefficientForSecondMask = 7034,
        [ConnectorName("mask_width")]
        MaskWidth = 7035,
        [ConnectorName("mask_height")]
        MaskHeight = 7036,
        [ConnectorName("mask_quad_size")]
        MaskCellSize = 7037,
        [ConnectorName("internal_radius")]
        InternalRadius = 7038,
        [ConnectorName("min_angle")]
        MinAngle = 7039,
        [ConnectorName("max_angle")]
        MaxAngle = 7040,
        [ConnectorName("horizontal_angle")]
        HorizontalAngle = 7041,
        [ConnectorName("vertical_angle")]
        VerticalAngle = 7042,
        [ConnectorName("min_curvature")]
        MinCurvature = 7043,
        [ConnectorName("max_curvature")]
        MaxCurvature = 7044,
        [ConnectorName("max_iteration_count")]
        MaxIterationCount = 7045,
        [ConnectorName("seed")]
        Seed = 7046,
        [ConnectorName("threshold")]
        Threshold = 7047,
        [ConnectorName("initial_sediment")]
        InitialSediment = 7048,
        [ConnectorName("min_value")]
        MinValue = 7049,
        [ConnectorName("max_value")]
        MaxValue = 7050,
        [ConnectorName("angle_of_repose")]
        AngleOfRepose = 7051,
        [ConnectorName("erosion_speed")]
        ErosionSpeed = 7052,
        [ConnectorName("iteration_count")]
        IterationCount = 7053,
        [ConnectorName("file_width")]
        FileWidth = 7054,
        [ConnectorName("file_height")]
        FileHeight = 7055,
        [ConnectorName("overlapping")]
        Overlapping = 7056,
        [ConnectorName("sediment_production")]
        SedimentProduction = 7057,
        [ConnectorName("gamma_value")]
        GammaValue = 7058,
        [ConnectorName("max_erosion_depth")]
        MaxErosionDepth = 7059,
        [ConnectorName("max_sediment")]
        MaxSediment = 7060,
        [ConnectorName("clustering")]
        Clustering = 7061,
        [ConnectorName("distance_type")]
        DistanceType = 7062,
        [ConnectorName("computation_type")]
        ComputationType = 7063,
        [ConnectorName("roughness")]
        Roughness = 7064,
        [ConnectorName("erodability")]
        Erodability = 7065,
        [ConnectorName("rain_flux")]
        RainFlux = 7066,
        [ConnectorName("evaporation_rate")]
        EvaporationRate = 7067,
        /// <summary>
        /// PseudoViscosity is exposed under the shorter string viscosity.
        /// </summary>
        [ConnectorName("viscosity")]
        PseudoViscosity = 7068,
        [ConnectorName("deposition_rate")]
        DepositionRate = 7069,
        [ConnectorName("rain_erosion_power")]
        RainErosionPower = 7070,
        [ConnectorName("hydraulic_erosion_power")]
        HydraulicErosionPower = 7071,
        /// <summary>
        /// The string for ProjectionDirectionEnum drops the Enum suffix.
        /// </summary>
        [ConnectorName("projection_direction")]
        ProjectionDirectionEnum = 7072,
        [ConnectorName("filling_value")]
        FillingValue = 7073,
        [ConnectorName("smoothness")]
        Smoothness = 7074,
        [ConnectorName("wrinkling")]
        Wrinkling = 7075,
        [ConnectorName("color_map_width")]
        ColorMapWidth = 7076,
        [ConnectorName("color_map_height")]
        ColorMapHeight = 7077,
        [ConnectorName("width_in_vertices")]
        GridWidthInVertices = 7078,
        [ConnectorName("height_in_vertices")]
        GridHeightInVertices = 7079,
        [ConnectorName("quad_size")]
        GridCellSize = 7080,
        [ConnectorName("width_in_meters")]
        GridWidthInMeters = 7081,
        [ConnectorName("height_in_meters")]
        GridHeightInMeters = 7082,
        [ConnectorName("diffusion")]
        Diffusion = 7083,
        /// <summary>
        /// CycleCount is named number_of_cycles.
        /// </summary>
        [ConnectorName("number_of_cycles")]
        CycleCount = 7084,
        [ConnectorName("output_type")]
        OutputType = 7085,
        [ConnectorName("rain_evaporation_ratio")]
        RainEvaporationRatio = 7086,
        /// <summary>
        /// GridWidth and GridHeight are named output_width and output_height. They are separate
        /// members from GridWidthInVertices and GridWidthInMeters above.
        /// </summary>
        [ConnectorName("output_width")]
        GridWidth = 7087,
        [ConnectorName("output_height")]
        GridHeight = 7088,
        [ConnectorName("intensity")]
        Intensity = 7089,
        /// <summary>
        /// Generic float members use zero-based suffixes but one-based strings. For example,
        /// InputFloatValue2 is 8003 and is named input_value_3.
        /// </summary>
        FirstGenericFloatValue = 8000,
        [ConnectorName("input_value_1")]
        InputFloatValue0 = 8001,
        [ConnectorName("input_value_2")]
        InputFloatValue1 = 8002,
        [ConnectorName("input_value_3")]
        InputFloatValue2 = 8003,
        [ConnectorName("input_value_4")]
        InputFloatValue3 = 8004,
        [ConnectorName("input_value_5")]
        InputFloatValue4 = 8005,
        [ConnectorName("input_value_6")]
        InputFloatValue5 = 8006,
        [ConnectorName("input_value_7")]
        InputFloatValue6 = 8007,
        [ConnectorName("input_value_8")]
        InputFloatValue7 = 8008,
        [ConnectorName("input_value_9")]
        InputFloatValue8 = 8009,
        [ConnectorName("input_value_10")]
        InputFloatValue9 = 8010,
        /// <summary>
        /// FirstInputFloatValue and LastInputFloatValue share 8001 and 8010 with InputFloatValue0
        /// and InputFloatValue9, which bounds ten inputs. An input's zero-based position is its
        /// value minus FirstInputFloatValue, for example 8003 - 8001 = 2. Because two names share
        /// each of these values, Enum.ToString on such a value may return either name.
        /// </summary>
        FirstInputFloatValue = 8001,
        LastInputFloatValue = 8010,
        [ConnectorName("output_value_1")]
        OutputFloatValue0 = 8011,
        [ConnectorName("output_value_2")]
        OutputFloatValue1 = 8012,
        [ConnectorName("output_value_3")]
        OutputFloatValue2 = 8013,
        [ConnectorName("output_value_4")]
        OutputFloatValue3 = 8014,
        [ConnectorName("output_value_5")]
        OutputFloatValue4 = 8015,
        [ConnectorName("output_value_6")]
        OutputFloatValue5 = 8016,
        [ConnectorName("output_value_7")]
        OutputFloatValue6 = 8017,
        [ConnectorName("output_value_8")]
        OutputFloatValue7 = 8018,
        [ConnectorName("output_value_9")]
        OutputFloatValue8 = 8019,
        [ConnectorName("output_value_10")]
        OutputFloatValue9 = 8020,
        /// <summary>
        /// Outputs follow the same scheme over 8011 to 8020. OutputFloatValue4 is 8015, at position
        /// 8015 - 8011 = 4, and is named output_value_5. The two bound members again share values
        /// with real members.
        /// </summary>
        FirstOutputFloatValue = 8011,
        LastOutputFloatValue = 8020,
        /// <summary>
        /// The float-or-mask block at 8500 holds one input and one output.
        /// </summary>
        FirstFloatOrMaskValue = 8500,
        [ConnectorName("input_value_or_mask_1")]
        PrimaryInputFloatOrMask = 8501,
        [ConnectorName("output_value_or_mask_1")]
        PrimaryOutputFloatOrMask = 8502,
        /// <summary>
        /// Generic values are given only as bounds, with no per-slot members or names: inputs span
        /// 9001 to 9100 and outputs 9101 to 9200, a hundred slots each.
        /// </summary>
        FirstGenericValue = 9000,
        GenericFirstInput = 9001,
        GenericLastInput = 9100,
        GenericFirstOutput = 9101,
        GenericLastOutput = 9200,
        /// <summary>
        /// Color maps interleave directions: 10001 is input 1, 10002 is output 1 and 10003 is input
        /// 2.
        /// </summary>
        FirstColorMapValue = 10000,
        [ConnectorName("input_color_map_1")]
        PrimaryInputColorMap = 10001,
        [ConnectorName("output_color_map_1")]
        PrimaryOutputColorMap = 10002,
        [ConnectorName("input_color_map_2")]
        SecondaryInputColorMap = 10003,
        /// <summary>
        /// The vector map block holds one input at 11001 and one output at 11002.
        /// </summary>
        FirstVectorMapValue = 11000,
        [ConnectorName("input_vector_map_1")]
        PrimaryInputVectorMap = 11001,
        [ConnectorName("output_vector_map_1")]
        PrimaryOutputVectorMap = 11002,
        /// <summary>
        /// Component connectors are also given only as bounds, with no names: mandatory inputs
        /// 12001 to 12200, optional inputs 12201 to 12400 and outputs 12401 to 12600, two hundred
        /// each.
        /// </summary>
        FirstComponentValue = 12000,
        ComponentFirstMandatoryInput = 12001,
        ComponentLastMandatoryInput = 12200,
        ComponentFirstOptionalInput = 12201,
        ComponentLastOptionalInput = 12400,
        ComponentFirstOutput = 12401,
        ComponentLastOutput = 12600,
        /// <summary>
        /// File name members carry no ConnectorName attribute. PrimaryInputFileName sits last at
        /// 13004, after the output and the two plain file entries.
        /// </summary>
        FirstFileNameValue = 13000,
        PrimaryOutputFileName = 13001,
        FileName = 13002,
        FilePattern = 13003,
        PrimaryInputFileName = 13004
    }
}
