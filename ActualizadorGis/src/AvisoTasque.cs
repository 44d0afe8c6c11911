/*
 * A task that always succeeds and whose only effect is to hand its Aviso text back as the run log,
 * which TasqueBase.Executar then records in the execution result; in Verificar mode the log stays
 * empty.
 */
namespace ActualizadorGis
{
	public class AvisoTasque : TasqueBase
	{
		private string _titulo;
		private string _aviso;

		public string Titulo
		{
			get
			{
				return (_titulo);
			}
			set
			{
				_titulo = value;
			}
		}
		
		public string Aviso
		{
			get
			{
				return (_aviso);
			}
			set
			{
				_aviso = value;
			}
		}

		public AvisoTasque()
		{
			_titulo = "";
			_aviso = "";
		}

		public AvisoTasque(string titulo, string aviso)
		{
			_titulo = titulo;
			_aviso = aviso;
		}

		public override string ToString()
		{
			// The description shows only the title; the warning text appears solely in the log.
			return string.Format("Dar um aviso «{0}».", _titulo);
		}

		protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
		{
		}
		protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode, out string log)
		{
			log = "";
			if (executionMode == TasqueExecutionModeEnum.Executar)
			{
				log = _aviso;
			}
			return TasqueResultEnum.Sucesso;
		}
	}
}
