/*
 * Writes SqlDA trace output through a TraceSource named SqlDATraceSource. Each query or
 * table-adapter update is framed by BEGIN and END lines. The lines between them carry the SqlDA
 * id, the query or adapter id and the elapsed time. The full SQL is added only when the
 * Information level is enabled. Every line starts with "--", and the listener writes messages
 * bare, so the output reads as an SQL script.
 */
using System;
using System.Diagnostics;

namespace NorviTro
{
    /// SqlDA
    /// Helper class para o Trace. Usa informação da configuração para separar
    /// os eventos de trace e as próprias linhas de trace.
    internal class SqlDATraceHelper
    {
        // linha inicial/final
        const string BEGIN = "--[BEGIN] ==========================================";
        const string END = "--[END]   ==========================================";

        TraceSource traceSource;
        string _sqlDAId;

        public SqlDATraceHelper(string sqlDAId)
        {
            Trace.Refresh();
            // Levels and listeners come from the application configuration for this source name.
            // Without a configured switch, the Off default writes nothing. Trace.Refresh reloads
            // that configuration first.
            traceSource = new TraceSource("SqlDATraceSource", SourceLevels.Off);
            _sqlDAId = sqlDAId;
        }

        public void Error(string format, params object[] args)
        {
            traceSource.TraceEvent(TraceEventType.Error, 0, Environment.NewLine);
            // The format is appended straight after the id, as in "--[SqlDA=x]Excepcao ao fazer o
            // rollback...", and args fill its placeholders.
            traceSource.TraceEvent(TraceEventType.Error, 0, "--" + _sqlDAId + format, args);
            traceSource.TraceEvent(TraceEventType.Error, 0, Environment.NewLine);
            traceSource.Close();
        }

        public void Query(SqlDAQueryTimer timer, SqlQueryInfo sqi)
        {
            traceSource.TraceEvent(TraceEventType.Warning, 0, BEGIN);
            traceSource.TraceEvent(TraceEventType.Warning, 0, "--{0}{1}{2}", _sqlDAId, sqi, timer);
            if (traceSource.Switch.ShouldTrace(TraceEventType.Information))
            {
                traceSource.TraceEvent(TraceEventType.Information, 0, sqi.GetQueryAndParameters());
            }
            traceSource.TraceEvent(TraceEventType.Warning, 0, END + Environment.NewLine);
            traceSource.Close();
        }

        public void TableAdapter(SqlDAQueryTimer timer, SqlTableAdapter sta)
        {
            traceSource.TraceEvent(TraceEventType.Warning, 0, BEGIN);
            traceSource.TraceEvent(TraceEventType.Warning, 0, "--{0}{1}{2}", _sqlDAId, sta, timer);
            if (traceSource.Switch.ShouldTrace(TraceEventType.Information))
            {
                traceSource.TraceEvent(TraceEventType.Information, 0, sta.GetCommandsText());
            }
            traceSource.TraceEvent(TraceEventType.Warning, 0, END + Environment.NewLine);
            traceSource.Close();
        }
    }

    /// SqlDATraceListener
    /// Este listener apenas permite registar o texto sem formatação adicional.
    /// Quem formata o texto é o próprio TraceSource e o TraceEvent. 
    internal class SqlDATraceListener : TextWriterTraceListener
    {
        public SqlDATraceListener(string fileName)
            : base(fileName)
        {
        }

        /// <summary>
        /// Overrides the base output so only the message is written, without the source, event type
        /// and id header.
        /// </summary>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            // passa a keep a string
            base.WriteLine(message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // Formats the arguments first, then passes the text to the single-message overload.
            TraceEvent(eventCache, source, eventType, id, String.Format(format, args));
        }
    }
}
