/*
 * Builds an installation report for the GIS server: the constructor loads general server data and
 * creates one per-wallet object for each row of Program.InstInfo.Carteiras, and Relatorio
 * assembles a report with a server section followed by each wallet's own section. MostraRelatorio
 * shows that report in a form, and SaveToXMLString turns the instance into an XML string through
 * XmlSerializer.
 */
#region using
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Data;
#endregion

namespace SuporteGis.MiteNix
{
    /// <summary>
    /// Holds the loaded server data set and the per-wallet objects that Relatorio draws from.
    /// </summary>
    public class InfoGeral
    {
        private GeralDataSet dados;
        private List<InfoUmaCarteira> listaCarteiras;


        public InfoGeral()
        {
            // Must run before Load, because it is what creates the data set and the empty list
            // used below.
            _init();
            this.dados.Load();
            // Wallet objects are added in the same order as the rows, and that is the order their
            // sections appear in the report.
            foreach (DataRow dr in Program.InstInfo.Carteiras.Rows)
                listaCarteiras.Add(new InfoUmaCarteira(dr));
        }

        /// <summary>
        /// Calling this again replaces the data set with a new one and discards any wallet objects
        /// already collected.
        /// </summary>
        public void _init()
        {
            this.dados = new GeralDataSet();
            this.listaCarteiras = new List<InfoUmaCarteira>();
        }



        // converte o conteúdo da instância deste objecto para o seu XML
        public string SaveToXMLString()
        {
            // var
            StringBuilder sb = new StringBuilder();
            XmlSerializer x = new XmlSerializer(typeof(InfoGeral));
            x.Serialize(new StringWriter(sb), this);
            return sb.ToString();
        }




        public void MostraRelatorio()
        {
            NorviTro.HReportForm.ShowForm(Relatorio());
        }

        public NorviTro.HReport Relatorio()
        {
            // The title combines server and main database, e.g. "Informação de instalação SRV -
            // GIS".
            NorviTro.HReport report = new NorviTro.HReport(String.Format("Informação de instalação {0} - {1}", Program.InstInfo.Servidor, Program.InstInfo.BDPrincipal), Encoding.UTF8);
            NorviTro.HReportElement style = new NorviTro.HReportElement("style", "", NorviTro.HReportStyles.none);
            style.SetAttribute("type", "text/css");
            // The CSS rule lets record tables size to their content instead of a fixed width.
            style.Text = ".hreport_tablerecord table {width:auto;}";
            report.Head.AddChild(style);
            NorviTro.HReportSection section = new NorviTro.HReportSection("Dados do servidor", "servidor");
            report.Body.AddChild(section);
            NorviTro.HReportGroup groupGeral = (NorviTro.HReportGroup)section.AddChild(new NorviTro.HReportGroup("Geral"));
            NorviTro.HReportTableRecord tableGeral = new NorviTro.HReportTableRecord("", "", 2);
            tableGeral.AddRow().AppendLabel("Versão do GIS (BD): ").AppendValue(Program.InstInfo.VersaoBD.ToString());
            tableGeral.AddRow().AppendLabel("Versão do GIS (GWApp.dll): ").AppendValue(Program.InstInfo.VersaoGWApp.ToString());
            tableGeral.AddRow().AppendLabel("Instalação GIS Mediadores: ").AppendValue(Program.InstInfo.CaminhoInstalGIS);
            // The path and COM user rows are only added outside workstation mode, so there the
            // table has just the three version and install rows.
            if (!Program.InstInfo.ModoPostoDeTrabalho)
            {
                tableGeral.AddRow().AppendLabel("Pasta GW: ").AppendValue(Program.InstInfo.CaminhoGW);
                tableGeral.AddRow().AppendLabel("Atualizadores: ").AppendValue(Program.InstInfo.CaminhoActualizadores);
                tableGeral.AddRow().AppendLabel("UPDATE/BIN: ").AppendValue(Program.InstInfo.CaminhoUpdateBIN);
                tableGeral.AddRow().AppendLabel("Exportação MSI's: ").AppendValue(Program.InstInfo.CaminhoMSIs);
                tableGeral.AddRow().AppendLabel("Utilizador COM: ").AppendValue(Program.InstInfo.UtilizadorCOM);
            }
            groupGeral.AddChild(tableGeral);
            NorviTro.HReportGroup groupSQLSMO = (NorviTro.HReportGroup)section.AddChild(new NorviTro.HReportGroup("SQL Server"));
            NorviTro.HReportTableGrid gridSQLSMO = this.dados.ServidorSQLGeral.ToReportElement();
            // Removes the grid's top margin so it lines up directly under the group heading.
            gridSQLSMO.SetAttribute("style", "margin-top:0px;");
            groupSQLSMO.AddChild(gridSQLSMO);
            // Wallet sections go straight into the report body as siblings of the server section,
            // not inside it.
            foreach (InfoUmaCarteira info in this.listaCarteiras)
                report.Body.AddChild(info.Relatorio());
            return report;
        }
    }
}
