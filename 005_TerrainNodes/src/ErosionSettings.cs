/*
 * Holds the parameters of an erosion step as plain properties, each tagged with a display name and
 * a connector name. The parameterless constructor sets the defaults, and the setters store values
 * as given, with no range checks.
 */
using Core;

namespace TerrainNodes
{
	public sealed class ErosionSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode
	{
		public ErosionSettings()
		{
			this.IterationCount = 125;
			this.TimeIncrement = 0.12f;
			this.RainFlux = 2.5f;
			this.Evaporation = 0.1f;
			this.RainProportion = 0.3f;
			this.OutputType = 2;
		}

		/// <summary>
		/// The defaults above are not applied here; values come from Attach(other).
		/// </summary>
		public ErosionSettings(ErosionSettings other)
		{
			this.Attach(other);
		}

		/// <summary>
		/// A property's connector name differs from its display name, so renaming either one must
		/// keep the other in step.
		/// </summary>
		[DisplayName("IterationCount")]
		[ConnectorName("iteration_count")]
		public int IterationCount
		{
			get
			{
				return this.iterationCount;
			}
			set
			{
				this.iterationCount = value;
			}
		}

		[DisplayName("TimeIncrement")]
		[ConnectorName("time_increment")]
		public float TimeIncrement
		{
			get
			{
				return this.timeIncrement;
			}
			set
			{
				this.timeIncrement = value;
			}
		}

		[DisplayName("RainFlux")]
		[ConnectorName("rain_flux")]
		public float RainFlux
		{
			get
			{
				return this.rainFlux;
			}
			set
			{
				this.rainFlux = value;
			}
		}

		[ConnectorName("evaporation")]
		[DisplayName("Evaporation")]
		public float Evaporation
		{
			get
			{
				return this.evaporation;
			}
			set
			{
				this.evaporation = value;
			}
		}

		[DisplayName("RainProportion")]
		[ConnectorName("rain_proportion")]
		public float RainProportion
		{
			get
			{
				return this.rainProportion;
			}
			set
			{
				this.rainProportion = value;
			}
		}

		/// <summary>
		/// OutputType is a plain int with default 2; this class enforces no set of allowed values.
		/// </summary>
		[DisplayName("OutputType")]
		[ConnectorName("output_type")]
		public int OutputType
		{
			get
			{
				return this.outputType;
			}
			set
			{
				this.outputType = value;
			}
		}

		private int iterationCount;

		private float timeIncrement;

		private float rainFlux;

		private float evaporation;

		private float rainProportion;

		private int outputType;
	}
}
