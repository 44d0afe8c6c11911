/*
 * A task list variant that keeps running past failures of children added through the
 * single-argument AddTasque. It reports Falhou instead of ConcluiuComErros when a child failed and
 * no child concluded with errors.
 */
namespace ActualizadorGis
{
    public class TasqueListGenericaShowAllErrors : TasqueListGenerica
    {
        public TasqueListGenericaShowAllErrors(string descr)
            :base(descr)
        {
        }

        /// <summary>
        /// Only this overload forces ignorarSeDerErro to true. The two- and three-argument
        /// overloads still honour their arguments, so a child added through them can stop the run.
        /// </summary>
        public override void AddTasque(ITasque tk)
        {
            base.AddTasque(tk, true);
        }

        /// <summary>
        /// Uses the same loop as the base, so a failure that is not ignored, outside Verificar
        /// mode, still returns Falhou at once.
        /// </summary>
        protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo,
            TasqueExecutionModeEnum executionMode, out string log)
        {
            bool executouSucesso = false;
            bool executouSucessoComErros = false;
            bool executouFalhou = false;

            log = "";
            foreach (ITasque tk in this.listaTasques)
            {
                TasqueEventHandler be = ExecutionInfo_BeforeActionExecute;
                TasqueEventHandler ae = ExecutionInfo_AfterActionExecute;
                tk.BeforeActionExecute += be;
                tk.AfterActionExecute += ae;
                TasqueResultEnum r = tk.Executar(executionInfo, executionMode);
                tk.BeforeActionExecute -= be;
                tk.AfterActionExecute -= ae;

                switch (r)
                {
                    case TasqueResultEnum.Falhou:
                        if (tk.IgnorarSeDerErro || executionMode == TasqueExecutionModeEnum.Verificar)
                        //Se for verificação ignorar sempre erros
                        {
                            executouFalhou = true;
                            break;
                        }
                        else
                            return TasqueResultEnum.Falhou;

                    case TasqueResultEnum.Sucesso:
                        executouSucesso = true;
                        break;

                    case TasqueResultEnum.ConcluiuComErros:
                        executouSucessoComErros = true;
                        break;

                    default:
                        break;
                }
            }
            if (executouSucessoComErros) return TasqueResultEnum.ConcluiuComErros;
            // Example: Sucesso, Falhou (ignored), Sucesso yields Falhou here, where the base list
            // yields ConcluiuComErros. A ConcluiuComErros child still takes precedence.
            if (executouFalhou) return TasqueResultEnum.Falhou;
            if (executouSucesso) return TasqueResultEnum.Sucesso;
            return TasqueResultEnum.NaoExecutado;
        }
    }
}
