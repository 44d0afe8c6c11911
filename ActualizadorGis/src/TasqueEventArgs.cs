using System;

namespace ActualizadorGis
{
	/// <summary>
	/// The task and the mode that the Before/After events report.
	/// </summary>
	public class TasqueEventArgs : EventArgs
	{
		private ITasque tasque;
		private TasqueExecutionModeEnum executionMode;

		public ITasque Tasque { get { return tasque; } }
		public TasqueExecutionModeEnum ExecutionMode { get { return executionMode; } }

		public TasqueEventArgs(ITasque tasque, TasqueExecutionModeEnum executionMode)
		{
			this.tasque = tasque;
			this.executionMode = executionMode;
		}
	}
}
