/*
 * Gives terrain transform nodes a shared base that tracks two input connectors and reads two
 * coefficients from TransformSettings. Each coefficient goes through ResolveCoefficient with a
 * terrain and mask connector pair, the stored setting as fallback, and the bounds -10 and 10.
 * Color blending needs a valid input on both tracked connectors. The color map transform runs from
 * the output grid's color map toward the second input grid. The protected one-line members forward
 * to base-class methods under the names subclasses use.
 */
using Core;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public abstract class CoefficientNode : BaseNode
	{
		public const float MinValue = -10f;
		public const float MaxValue = 10f;
		ConnectorId _firstConnector;
		ConnectorId _secondConnector;
		/// <summary>
		/// The wrapped node; its Instance holds the live TransformSettings that the coefficient
		/// properties and the color map check read.
		/// </summary>
		protected ActivatedNode<TransformSettings> _node;
		public CoefficientNode( ActivatedNode<TransformSettings> node, NodeCallback callback, ConnectorId firstConnector, ConnectorId secondConnector )
			: base( (NodeBase) node, callback )
		{
			this._node = node;
			this.RegisterInput( secondConnector );
			this.FirstConnector = firstConnector;
			this.SecondConnector = secondConnector;
		}
		/// <summary>
		/// Same setup as the first constructor, but this one hands the base a third connector
		/// first, then the second connector and ConnectorId.None.
		/// </summary>
		public CoefficientNode( ActivatedNode<TransformSettings> node, NodeCallback callback, ConnectorId firstConnector, ConnectorId secondConnector, ConnectorId thirdConnector )
			: base( (NodeBase) node, callback, thirdConnector, secondConnector, ConnectorId.None )
		{
			this._node = node;
			this.RegisterInput( secondConnector );
			this.FirstConnector = firstConnector;
			this.SecondConnector = secondConnector;
		}
		public float GetFirstCoefficient( TransformSettings settings )
		{
			return this.ResolveCoefficient( ConnectorId.CoefficientForFirstTerrain, ConnectorId.CoefficientForFirstMask, settings.Coefficient0, MinValue, MaxValue );
		}
		public float GetSecondCoefficient( TransformSettings settings )
		{
			return this.ResolveCoefficient( ConnectorId.CoefficientForSecondTerrain, ConnectorId.CoefficientForSecondMask, settings.Coefficient1, MinValue, MaxValue );
		}
		/// <summary>
		/// Unlike AllowsColorMapping, this ignores the BlendColorMap setting and only asks whether
		/// both connectors have valid input.
		/// </summary>
		public override bool SupportsColorMap => this.HasValidInput( this.FirstConnector ) && this.HasValidInput( this.SecondConnector );
		/// <summary>
		/// Reads _node.Instance on every access, so it follows the current settings rather than a
		/// cached value.
		/// </summary>
		public float FirstCoefficient => this.GetFirstCoefficient( this._node.Instance );
		public float SecondCoefficient => this.GetSecondCoefficient( this._node.Instance );
		protected override bool AllowsColorMapping()
		{
			if ( !this._node.Instance.BlendColorMap )
				return false;
			return this.HasValidInput( this.FirstConnector ) & this.HasValidInput( this.SecondConnector );
		}
		/// <summary>
		/// The output grid's color map is the source of the size conversion and the second input
		/// grid is its target.
		/// </summary>
		protected virtual GridTransform BuildGridColorMap()
		{
			var inputGrid = this.GetInputGrid( this.SecondConnector );
			var colorMap = GridOperations.GetGridColorMap( this.OutputGrid );
			return this.CreateTransform( colorMap, inputGrid );
		}
		// The names the compose nodes give the members below.
		protected GridTransform CreateTransform( GridHandle source, GridHandle target ) => this.CreateSizeConversion( source, target );
		protected GridTransform ResolveInputTask( TaskKind kind, TaskKind inputKind, ConnectorId connector ) => this.ComputeGridTransform( kind, inputKind, connector );
		protected void RegisterInput( ConnectorId connector ) => this.RegisterConnector( connector );
		protected float ResolveCoefficient( ConnectorId connector, ConnectorId otherConnector, float value, float min, float max ) => this.GetSizeValue( connector, otherConnector, value, min, max );
		protected bool HasValidInput( ConnectorId connector ) => this.HasColorMapValue( connector );
		protected ConnectorId FirstConnector
		{
			get => this._firstConnector;
			private set => this._firstConnector = value;
		}
		protected ConnectorId SecondConnector
		{
			get => this._secondConnector;
			private set => this._secondConnector = value;
		}
	}
}
