using System;

namespace Core
{
	/// <summary>
	/// A setting edited as a curve.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class CurveEditorAttribute : Attribute
	{
	}

	/// <summary>
	/// A setting not shown in the node editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class HiddenAttribute : Attribute
	{
	}
}
