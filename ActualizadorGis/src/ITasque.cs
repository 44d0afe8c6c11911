/*
 * Defines the contract for a unit of work that runs in either a check mode or a real mode, reports
 * its outcome as an HReportElement, and can be nested under a parent task. ITasqueExecutionInfo is
 * the shared property bag and macro expander passed into each run.
 */
using System.Windows.Forms;
using NorviTro;

namespace ActualizadorGis
{
    public interface ITasque
    {
        string Descricao { get; }
        void ResetResultado();
        HReportElement HResultado();
        TasqueExecutionResultInfo ExecutionResultInfo { get; }


        /// <summary>
        /// Returns a TasqueResultEnum. TasqueListGenerica stops its sequence on Falhou unless the
        /// child's IgnorarSeDerErro is set or the mode is Verificar.
        /// </summary>
        TasqueResultEnum Executar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode);
        event TasqueEventHandler BeforeActionExecute;
        event TasqueEventHandler AfterActionExecute;

        bool ExecutarTarefa { get; set; }
        bool IgnorarSeDerErro { get; set; }
        ITasque ParentTasque { get; set; }
        int Nivel { get; }
    }

    public delegate void TasqueEventHandler(object sender, TasqueEventArgs e);

    public enum TasqueExecutionModeEnum
    {
        Verificar,
        Executar
    }


    public enum TasqueResultEnum
    {
        /// <summary>
        /// NaoExecutado is zero, so it is also the default value of this enum.
        /// </summary>
        NaoExecutado = 0,
        Sucesso = 1,
        Falhou = 2,
        ConcluiuComErros = 3
    }

    public interface ITasqueExecutionInfo
    {
        bool IsProperty(string propriedade);
        object GetPropertyValue(int idProperty);
        T GetPropertyValue<T>(int idProperty);
        TResult GetPropertyValue<TProp, TResult>(TProp property);
        object GetPropertyValue(string propriedade);
        string ReplaceMacros(string comando);
        void PutPropertyValue(int idProperty, object valor);
        void PutPropertyValue(string propriedade, object valor);

    }

}
