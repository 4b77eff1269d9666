/*
 * Records one changed span of a FloatSeries as an undoable command: Execute and Redo write the new
 * values at the offset, and Undo writes the old ones back.
 */
using System;
using Core;

namespace TerrainNodes
{

	sealed class CurveRangeStep : IDescribedCommand, IAction
	{
		FloatSeries _series;
		int _offset;
		float[] _oldValues;
		float[] _newValues;
		public CurveRangeStep( FloatSeries series, int offset, float[] oldValues, float[] newValues )
		{
			this._series = series;
			this._offset = offset;
			this._oldValues = oldValues;
			this._newValues = newValues;
		}
		public IAction Rebind( object series )
		{
			// The copy shares the same offset and value arrays but targets the given series, which
			// needs room from the offset on.
			return new CurveRangeStep( (FloatSeries) series, this._offset, this._oldValues, this._newValues );
		}
		public void Execute()
		{
			this._newValues.CopyTo( this._series.Values, this._offset );
		}
		public void Undo()
		{
			this._oldValues.CopyTo( this._series.Values, this._offset );
		}
		public void Redo()
		{
			this._newValues.CopyTo( this._series.Values, this._offset );
		}
		public string Description
		{
			get { return CommandStrings.UpdateCurve; }
		}
	}
}
