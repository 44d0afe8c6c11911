/*
 * Base class for tasks: Executar is the single entry point, and subclasses fill in
 * DefinirParametrosAntesDeExecutar and ExecutarTasque. A run resets the result, prepares
 * parameters, raises BeforeActionExecute, starts timing and runs the task, then always records log
 * and result and raises AfterActionExecute; any exception becomes Falhou with its message as the
 * log.
 */
using System;
using NorviTro;

namespace ActualizadorGis
{
	public abstract class TasqueBase : ITasque
	{
		protected TasqueExecutionResultInfo tasqueResult;

		protected Boolean executarTarefa;
		public Boolean ExecutarTarefa { get { return executarTarefa; } set { executarTarefa = value; } }

		protected bool ignorarSeDerErro;
		public bool IgnorarSeDerErro { get { return ignorarSeDerErro; } set { ignorarSeDerErro = value; } }

		protected ITasque parentTasque;
		public ITasque ParentTasque { get { return parentTasque; } set { parentTasque = value; } }

		/// <summary>
		/// Depth in the parent chain: a task without parent is 0, its child 1, a grandchild 2.
		/// </summary>
		public int Nivel { get { if (parentTasque != null) return parentTasque.Nivel + 1; else return 0; } }
		public override string ToString() { return descricaoFixa; }
		/// <summary>
		/// Goes through the virtual ToString, so subclasses that override it change Descricao too.
		/// </summary>
		public string Descricao { get { return ToString(); } }
		
		private String descricaoFixa;
		public string DescricaoFixa { get { return descricaoFixa; } set { descricaoFixa = value; } }

		public TasqueExecutionResultInfo ExecutionResultInfo { get { return tasqueResult; } }

		public TasqueBase()
		{
			tasqueResult = new TasqueExecutionResultInfo();
			executarTarefa = true;
			ignorarSeDerErro = false;
			parentTasque = null;
			descricaoFixa = "";
		}

		public TasqueBase(String descricao)
		{
			executarTarefa = true;
			ignorarSeDerErro = false;
			parentTasque = null;
			descricaoFixa = descricao;
			tasqueResult = new TasqueExecutionResultInfo();
		}

		public virtual void ResetResultado()
		{
			// Replaces the result object rather than clearing it, so a reference taken earlier
			// keeps the old values.
			tasqueResult = new TasqueExecutionResultInfo();
		}

		public virtual HReportElement HResultado()
		{
			var hbrRoot = new HReportElement();
			hbrRoot.AddChild(HReportBlockTypes.ul, Descricao)
				.AddChild(HReportBlockTypes.li)
				.AppendText(HReportTextTypes.span, ExecutionResultInfo.Result == TasqueResultEnum.Falhou ? HReportStyles.text_error : HReportStyles.none, ExecutionResultInfo.ToString())
				.AppendText(String.Format(" [{0:n}]", ExecutionResultInfo.Tempo.TotalSeconds));
			return hbrRoot;
		}
		protected abstract void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode);
		protected abstract TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode, out string log);

		public TasqueResultEnum Executar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
		{
			ResetResultado();

			TasqueResultEnum result = TasqueResultEnum.NaoExecutado;
			// A disabled task returns NaoExecutado with a fresh result and raises neither event.
			if (ExecutarTarefa)
			{
				String log = "";
				try
				{
					DefinirParametrosAntesDeExecutar(executionInfo, executionMode);
					OnBeforeActionExecute(new TasqueEventArgs(this, executionMode));
					tasqueResult.Start();
					result = ExecutarTasque(executionInfo, executionMode, out log);
				}
				catch (Exception e)
				{
					log = e.Message;
					result = TasqueResultEnum.Falhou;
				}
				finally
				{
					// Runs also when preparation or the Before event threw, so the failure is
					// still stored and AfterActionExecute still fires.
					tasqueResult.End(log,result);
					OnAfterActionExecute(new TasqueEventArgs(this, executionMode));
				}
			}
			return result;
		}

		public event TasqueEventHandler BeforeActionExecute;
		public event TasqueEventHandler AfterActionExecute;

		protected void OnBeforeActionExecute(TasqueEventArgs e)
		{
			if (BeforeActionExecute != null)
				BeforeActionExecute(this, e);
		}

		protected void OnAfterActionExecute(TasqueEventArgs e)
		{
			if (AfterActionExecute != null)
				AfterActionExecute(this, e);
		}
	}
}
