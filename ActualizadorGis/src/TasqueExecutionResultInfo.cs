using System;

namespace ActualizadorGis
{
	/// <summary>
	/// Outcome of one run of a task: the result, the log and the time its work took.
	/// </summary>
	public class TasqueExecutionResultInfo
	{
		private DateTime inicio;
		private TimeSpan tempo;
		private string log;
		private TasqueResultEnum result;

		public TasqueResultEnum Result { get { return result; } }
		public string Log { get { return log; } }
		/// <summary>
		/// Time between Start and End; zero when End ran without Start.
		/// </summary>
		public TimeSpan Tempo { get { return tempo; } }

		public TasqueExecutionResultInfo()
		{
			inicio = DateTime.MinValue;
			tempo = TimeSpan.Zero;
			log = "";
			result = TasqueResultEnum.NaoExecutado;
		}

		public void Start()
		{
			inicio = DateTime.Now;
		}

		public void End(string log, TasqueResultEnum result)
		{
			tempo = inicio == DateTime.MinValue ? TimeSpan.Zero : DateTime.Now - inicio;
			this.log = log ?? "";
			this.result = result;
		}

		/// <summary>
		/// The report line: the outcome, then the log when there is one.
		/// </summary>
		public override string ToString()
		{
			if (log.Length == 0)
				return result.ToString();
			return string.Format("{0}: {1}", result, log);
		}
	}
}
