/*
 * Pauses a task run with a modal OK/Cancel box in both modes, Verificar included; Cancel makes the
 * task fail and any other answer counts as success.
 */
using System.Windows.Forms;

namespace ActualizadorGis
{
	public class MessageBoxTasque : TasqueBase
	{
		private string _titulo;
		private string _pergunta;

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
		public string Pergunta
		{
			get
			{
				return (_pergunta);
			}
			set
			{
				_pergunta = value;
			}
		}
		
		public MessageBoxTasque()
		{
			_titulo = "<título da janela>";
			_pergunta = "<texto da pergunta>";
		}

		public MessageBoxTasque(string titulo, string pergunta)
		{
			_titulo = titulo;
			_pergunta = pergunta;
		}

		public override string ToString()
		{
			// The description is fixed text and shows neither the title nor the question.
			return "Pausa antes de continuar.";
		}

		protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
		{
		}
		protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode, out string log)
		{
			log = "";
			var resposta = MessageBox.Show(_pergunta, _titulo, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			// Closing the box with Escape or the close button also returns Cancel.
			if (resposta == DialogResult.Cancel)
				return TasqueResultEnum.Falhou;
			else
				return TasqueResultEnum.Sucesso;
		}
	}
}
