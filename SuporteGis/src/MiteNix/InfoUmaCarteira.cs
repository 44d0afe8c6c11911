/*
 * Builds the report section for one wallet from a data set filled from that wallet's DataRow. Each
 * of the Transfer and Expedição groups uses a single top-aligned row, with labelled values in a
 * left cell and a status grid in a right cell. An object made with the parameterless constructor
 * has an empty data set, so Relatorio expects the DataRow constructor to have been used.
 */
#region using
using System;
using System.Data;
#endregion

namespace SuporteGis.MiteNix
{
    public class InfoUmaCarteira
    {
        private CarteiraDataSet dados;

        public InfoUmaCarteira()
        {
            _init();
        }

        public InfoUmaCarteira(DataRow drCarteira)
        {
            _init();
            // Fills the data set from this one wallet row; Relatorio reads everything it shows
            // from here.
            this.dados.Load(drCarteira);
        }

        private void _init()
        {
            this.dados = new CarteiraDataSet();
        }

        public NorviTro.HReportSection Relatorio()
        {
            // Title is "nome [servidor - bd - bd_doc]" and the id joins server and database with
            // an underscore, e.g. servidor "SRV" and bd "GIS" give "SRV_GIS".
            NorviTro.HReportSection section = new NorviTro.HReportSection(String.Format("{0} [{1} - {2} - {3}]", this.dados.Carteira.nome, this.dados.Carteira.servidor, this.dados.Carteira.bd, this.dados.Carteira.bd_doc), String.Format("{0}_{1}", this.dados.Carteira.servidor, this.dados.Carteira.bd));
            NorviTro.HReportGroup groupSYSCFG = (NorviTro.HReportGroup)section.AddChild(new NorviTro.HReportGroup("Configurações gerais"));
            groupSYSCFG.AddChild(this.dados.SYS_CFG.ToReportElement());
            NorviTro.HReportGroup groupTransfer = (NorviTro.HReportGroup)section.AddChild(new NorviTro.HReportGroup("Transfer"));
            // The table is created here, so the row added next is its only body row.
            NorviTro.HReportTableRecord tableTransfer = (NorviTro.HReportTableRecord)groupTransfer.AddChild(new NorviTro.HReportTableRecord("", "", 3));
            NorviTro.HReportElement bodyTransfer = tableTransfer.AddRow(NorviTro.HReportStyles.none, NorviTro.HReportTableRowVAlign.top).AddCell("", NorviTro.HReportStyles.none, 0, 0);
            // BodyRows[0] is the row created just above, so this second cell sits beside the first
            // one rather than on a new row.
            NorviTro.HReportElement tdTransfer = tableTransfer.BodyRows[0].AddCell("", NorviTro.HReportStyles.none, 0, 0);
            // Format "d" gives the short date pattern of the current culture, so the text depends
            // on the machine's regional settings.
            bodyTransfer.AddChild(NorviTro.HReportBlockTypes.div, "Data do último processamento de ficheiro").AppendText(NorviTro.HReportTextTypes.span, NorviTro.HReportStyles.text_i, this.dados.INFO.Row0.transferDataUltimoProcessamento.ToString("d"));
            // The booleans are printed with ToString, so they show as "True" or "False".
            bodyTransfer.AddChild(NorviTro.HReportBlockTypes.div, "Carregamento de recibos (Transrec)").AppendText(NorviTro.HReportTextTypes.span, NorviTro.HReportStyles.text_i, this.dados.ST_TRANSFER.TemRecibosEntrados.ToString());
            bodyTransfer.AddChild(NorviTro.HReportBlockTypes.div, "Cobranças e outras operações (Transcob)").AppendText(NorviTro.HReportTextTypes.span, NorviTro.HReportStyles.text_i, this.dados.ST_TRANSFER.TemRecibosCobrados.ToString());
            NorviTro.HReportTableGrid gridTransfer = this.dados.ST_TRANSFER.ToReportElement();
            // A zero top margin keeps the grid level with the top-aligned text in the neighbouring
            // cell.
            gridTransfer.SetAttribute("style", "margin-top:0px;");
            tdTransfer.AddChild(gridTransfer);
            NorviTro.HReportGroup groupEx = (NorviTro.HReportGroup)section.AddChild(new NorviTro.HReportGroup("Expedição"));
            NorviTro.HReportTableRecord tableEx = (NorviTro.HReportTableRecord)groupEx.AddChild(new NorviTro.HReportTableRecord("", "", 3));
            // Same two-cell layout as Transfer: labelled values on the left, the expedition grid
            // on the right.
            NorviTro.HReportElement bodyEx = tableEx.AddRow(NorviTro.HReportStyles.none, NorviTro.HReportTableRowVAlign.top).AddCell("", NorviTro.HReportStyles.none, 0, 0);
            NorviTro.HReportElement tdEx = tableEx.BodyRows[0].AddCell("", NorviTro.HReportStyles.none, 0, 0);
            bodyEx.AddChild(NorviTro.HReportBlockTypes.div, "Usa expedição:").AppendText(NorviTro.HReportTextTypes.span, NorviTro.HReportStyles.text_i, this.dados.INFO.Row0.expedicaoUsa.ToString());
            bodyEx.AddChild(NorviTro.HReportBlockTypes.div, "Data da última expedição:").AppendText(NorviTro.HReportTextTypes.span, NorviTro.HReportStyles.text_i, this.dados.INFO.Row0.expedicaoDataUltima.ToString("d"));
            NorviTro.HReportTableGrid gridEx = this.dados.ST_EXPEDICAO.ToReportElement();
            gridEx.SetAttribute("style", "margin-top:0px;");
            tdEx.AddChild(gridEx);
            return section;
        }
    }
}
