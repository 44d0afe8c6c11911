/*
 * Starts the support tool by registering exception handlers and taking the user and installation
 * data from the ClickOnce activation query, or from a login box when the query is missing. It then
 * confirms the installation settings and runs the main form, and user CLIENTE sets the Cliente
 * flag. After the main form closes, or when the settings dialog is not accepted, Puff starts a
 * detached batch that waits for this executable to exit and then clears the ClickOnce online
 * cache.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Deployment.Application;
using ActualizadorGis;
using System.Diagnostics;
using NorviTro;

namespace SuporteGis {
    static class Program {
        static string user = "";
        static bool cliente = false;

        public static bool Cliente {
            get {
                return cliente;
            }
        }

        static InstalacaoInfo instInfo = null;

        public static InstalacaoInfo InstInfo {
            get { return instInfo; }
            set { instInfo = value; }
        }

        public static string HelpPath {
            get {
                return Path.Combine( Application.StartupPath, @"manual\manual.htm");
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {

            ExceptionHandler.RegistarHandlers(ExceptionHandler.TipoAplicacao.WinForms,
                Properties.Resources.TituloAplicacao);


            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            bool run = TratarQueryString();

            instInfo.ModoPostoDeTrabalho = true;

            // Upper-casing makes the CLIENTE check below case-insensitive, and an empty login ends
            // the program before Puff runs.
            if (!run)
                user = LoginBox.Show(Properties.Resources.TituloAplicacao).ToUpper();

            if (user == "")
                return;

            cliente = user == "CLIENTE";

            FormInstalacaoInfo frm = new FormInstalacaoInfo(instInfo, true);
            frm.PathHelpFile = HelpPath;

            if (frm.ShowDialog() == DialogResult.OK) {
                Application.Run(new FormPrincipal());
            }

            Puff();
        }

        /// <summary>
        /// The batch looks for this executable's name in the task list up to 10 times, pausing
        /// about 5 seconds each time with a 6-echo ping. Once the process is gone it falls through
        /// to clear the online application cache and delete itself, but after 10 checks it exits
        /// without clearing.
        /// </summary>
        private static void Puff() {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("@SET \"TIMES=1\"");
            sb.AppendLine(":AGAIN");
            sb.AppendLine("@IF %TIMES% LEQ 10 (");
            sb.AppendLine(String.Format("@TASKLIST /NH /FO CSV | findstr /i /C:\"{0}\" > nul && (", Path.GetFileName(Application.ExecutablePath)));
            sb.AppendLine("@PING -n 6 -w 1000 127.0.0.1 2>&1 >nul");
            sb.AppendLine("@SET /a TIMES=TIMES+1");
            sb.AppendLine("@ECHO A");
            sb.AppendLine("@GOTO :AGAIN");
            sb.AppendLine(")) ELSE (");
            sb.AppendLine("@EXIT /B");
            sb.AppendLine(")");
            sb.AppendLine("");
            sb.AppendLine("@CALL rundll32 dfshim.dll,CleanOnlineAppCache");
            sb.AppendLine("");
            sb.AppendLine(@"@START /B """" CMD /C DEL ""%~f0""&EXIT /B");

            string prog = Path.Combine(Path.GetTempPath(), "SUP_GIS_HELPER.bat");
            File.WriteAllText(prog, sb.ToString(), System.Text.Encoding.Default);

            ProcessStartInfo startInfo = new ProcessStartInfo("cmd.exe", string.Format("/C \"{0}\"", prog));
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardError = false;
            startInfo.RedirectStandardOutput = false;
            // Not waited on, so Main can return and the process can end, which is what the batch
            // polls for.
            Process.Start(startInfo);
        }

        static bool TratarQueryString() {
            bool run = false;
            user = "";
            instInfo = new InstalacaoInfo();

            // Only a network-deployed launch with an activation URI can supply user and
            // installation data; otherwise defaults are loaded and the login box is shown.
            if (ApplicationDeployment.IsNetworkDeployed &&
                    ApplicationDeployment.CurrentDeployment.ActivationUri != null) {

                run = QueryString.TryParse(ApplicationDeployment.CurrentDeployment.ActivationUri.Query,
                    out user, out instInfo);
            }

            if (!run)
                instInfo.InitDefaults();

            return run;
        }
    }
}
