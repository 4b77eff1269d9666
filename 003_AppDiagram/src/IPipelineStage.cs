/*
 * Declares a stage that processes connector models and exposes its position, four kinds of bounds,
 * a scale and an enabled flag.
 */
using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	public interface IPipelineStage
	{
		void Process(IEnumerable<ConnectorModel> connectors);

		Point2 Position { get; }

		Bounds OuterBounds { get; }

		Bounds InnerBounds { get; }

		Bounds ContentBounds { get; }

		Bounds HitBounds { get; }

		float Scale { get; }

		bool IsEnabled { get; }
	}
}
