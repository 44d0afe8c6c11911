/*
 * Main window of a support tool that runs SQL typed into an editor against a chosen wallet
 * ("carteira") and shows the result in a read-only grid. On start it shows server, database and
 * version details, and picks the first row of Program.InstInfo.Carteiras as the target. Menu items
 * and keyboard shortcuts either fill the editor with ready-made SQL, from resources or built from
 * a table name, or open helper windows and external tools. Executar sends the selected text, or
 * else the whole text, to Queries.Executar together with the current wallet row. The grid's line
 * colour shows whether the displayed result still matches the current text and wallet. Any edit or
 * wallet change turns the lines OrangeRed, and a successful run restores them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Windows.Forms;
using NorviTro;
using SuporteGis.MiteNix;
using ActualizadorGis;
using System.Reflection;

namespace SuporteGis
{
	public class FormPrincipal : Form
	{
		private System.ComponentModel.IContainer components;
		private MenuStrip menuStrip1;
		private Panel panel1;
		private Label label1;
		private Label label4;
		private Label label2;
		private Label labelVersaoApp;
		private Label labelVersaoBD;
		private Label labelBD;
		private Label labelServidor;
		private FlowLayoutPanel flowLayoutPanel1;
		private Label labelCarteira;
		private FlowLayoutPanel flowLayoutPanel2;
		private Label label3;
		private ToolStripMenuItem ferramentasToolStripMenuItem;
		private ToolStripMenuItem passwordDoDiaToolStripMenuItem1;
		private ToolStripMenuItem componentServicesToolStripMenuItem;
		private ToolStripMenuItem opçõesToolStripMenuItem;
		private ToolStripMenuItem escolherCarteiraToolStripMenuItem;
		private SplitContainer splitContainer1;
		private TextBox textBoxQuery;
		private ToolStripMenuItem queriesToolStripMenuItem;
		private ToolStripMenuItem executarToolStripMenuItem;
		private ToolStripMenuItem abrirResultadoActualNoutraJanelaToolStripMenuItem;
		private DataGridView dataGridViewResultado;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem listaDeBasesDeDadosToolStripMenuItem;
		private ToolStripMenuItem utilizadoresLigadostodasAsCarteirasToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		/// <summary>
		/// Wallet row that the next query runs against. It is set to the first row of
		/// Program.InstInfo.Carteiras when the form is shown, and replaced only when a row is
		/// picked in escolheCarteira. Its "nome", "bd" and "servidor" columns feed the wallet
		/// label.
		/// </summary>
		private DataRow drCarteiraActual;
		/// <summary>
		/// Table returned by the last successful Queries.Executar call and bound to the result
		/// grid. Each run replaces it.
		/// </summary>
		private DataTable dtResultadoActual;
		private ToolStripMenuItem últimosEventosToolStripMenuItem;
		private ToolStripMenuItem estourosToolStripMenuItem;
		private ToolStripMenuItem contToolStripMenuItem;
		private ToolStripMenuItem maximizarToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem sairToolStripMenuItem;
		private ToolStripMenuItem entradaDeRecibosToolStripMenuItem;
		private ToolStripMenuItem manualToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem configuracaoDeMaquinasToolStripMenuItem;
		private ToolStripMenuItem tabelasDeConfiguraçãoGISToolStripMenuItem;
		private ToolStripMenuItem cARTEIRAToolStripMenuItem;
		private ToolStripMenuItem cCToolStripMenuItem;
		private ToolStripMenuItem cCCFGToolStripMenuItem;
		private ToolStripMenuItem cCCFGLANCAMENTOToolStripMenuItem;
		private ToolStripMenuItem cOMISSAOToolStripMenuItem;
		private ToolStripMenuItem cONSUMIDORToolStripMenuItem;
		private ToolStripMenuItem cONSUMIDORToolStripMenuItem1;
		private ToolStripMenuItem cONSUMIDORTIPOEVENTOToolStripMenuItem;
		private ToolStripMenuItem cTBToolStripMenuItem;
		private ToolStripMenuItem cTBCFGToolStripMenuItem;
		private ToolStripMenuItem cTBCFGCONTAToolStripMenuItem;
		private ToolStripMenuItem cTBCFGLANCAMENTOToolStripMenuItem;
		private ToolStripMenuItem mARTGISToolStripMenuItem;
		private ToolStripMenuItem sYSCFGToolStripMenuItem;
		private ToolStripMenuItem sYSPARAMToolStripMenuItem;
		private ToolStripMenuItem tRFToolStripMenuItem;
		private ToolStripMenuItem tRFENTIDADEToolStripMenuItem1;
		private ToolStripMenuItem tRFPARAMToolStripMenuItem;
		private ToolStripMenuItem tRFGISMASCARASToolStripMenuItem;
		private ToolStripMenuItem xLSDATAToolStripMenuItem;
		private ToolStripMenuItem excertosToolStripMenuItem;
		private ToolStripMenuItem rOWCOUNTToolStripMenuItem;
		private ToolStripMenuItem iDENTITYToolStripMenuItem;
		private ToolStripMenuItem resetUtilizadorFEToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem dadosDoservidorToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem nDeRegistosPorTabelaToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripMenuItem correccoesToolStripMenuItem;
		private ToolStripMenuItem transbancDescobrarReciboToolStripMenuItem;
		private ToolStripMenuItem opcoesTemporariasToolStripMenuItem;
		private ToolStripMenuItem corrigirAtalhosNoFEissue3227ToolStripMenuItem;
		private ToolStripMenuItem estatisticaTransferToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator9;
		private ToolStripMenuItem downloadCheckGISSQLToolStripMenuItem;
		private ToolStripMenuItem corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem;
		private ToolStripMenuItem configuracoesDoGISToolStripMenuItem;
		private ToolStripMenuItem configurarCompanhiaComoBrokerissueToolStripMenuItem;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.opçõesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.escolherCarteiraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.maximizarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.manualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.sairToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ferramentasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.passwordDoDiaToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.resetUtilizadorFEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.componentServicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.downloadCheckGISSQLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.configuracoesDoGISToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.queriesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.executarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.abrirResultadoActualNoutraJanelaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.listaDeBasesDeDadosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dadosDoservidorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.configuracaoDeMaquinasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.últimosEventosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.estourosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.contToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.entradaDeRecibosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.estatisticaTransferToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.nDeRegistosPorTabelaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.tabelasDeConfiguraçãoGISToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cARTEIRAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cCCFGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cCCFGLANCAMENTOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cOMISSAOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cONSUMIDORToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cONSUMIDORToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.cONSUMIDORTIPOEVENTOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cTBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cTBCFGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cTBCFGCONTAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cTBCFGLANCAMENTOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mARTGISToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sYSCFGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sYSPARAMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tRFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tRFENTIDADEToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.tRFPARAMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tRFGISMASCARASToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.xLSDATAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.excertosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rOWCOUNTToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.iDENTITYToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.correccoesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.transbancDescobrarReciboToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.opcoesTemporariasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.corrigirAtalhosNoFEissue3227ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.label3 = new System.Windows.Forms.Label();
			this.labelCarteira = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.label4 = new System.Windows.Forms.Label();
			this.labelServidor = new System.Windows.Forms.Label();
			this.labelBD = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.labelVersaoBD = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelVersaoApp = new System.Windows.Forms.Label();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.textBoxQuery = new System.Windows.Forms.TextBox();
			this.dataGridViewResultado = new System.Windows.Forms.DataGridView();
			this.configurarCompanhiaComoBrokerissueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewResultado)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.opçõesToolStripMenuItem,
            this.ferramentasToolStripMenuItem,
            this.queriesToolStripMenuItem,
            this.opcoesTemporariasToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(742, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// opçõesToolStripMenuItem
			// 
			this.opçõesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.escolherCarteiraToolStripMenuItem,
            this.maximizarToolStripMenuItem,
            this.toolStripSeparator3,
            this.manualToolStripMenuItem,
            this.toolStripSeparator4,
            this.sairToolStripMenuItem});
			this.opçõesToolStripMenuItem.Name = "opçõesToolStripMenuItem";
			this.opçõesToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
			this.opçõesToolStripMenuItem.Text = "&Opções";
			// 
			// escolherCarteiraToolStripMenuItem
			// 
			this.escolherCarteiraToolStripMenuItem.Name = "escolherCarteiraToolStripMenuItem";
			this.escolherCarteiraToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F2));
			this.escolherCarteiraToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
			this.escolherCarteiraToolStripMenuItem.Text = "Escolher &carteira";
			this.escolherCarteiraToolStripMenuItem.Click += new System.EventHandler(this.escolherCarteiraToolStripMenuItem_Click);
			// 
			// maximizarToolStripMenuItem
			// 
			this.maximizarToolStripMenuItem.CheckOnClick = true;
			this.maximizarToolStripMenuItem.Name = "maximizarToolStripMenuItem";
			this.maximizarToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
			this.maximizarToolStripMenuItem.Text = "&Maximizar";
			this.maximizarToolStripMenuItem.Click += new System.EventHandler(this.maximizarToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(196, 6);
			// 
			// manualToolStripMenuItem
			// 
			this.manualToolStripMenuItem.Name = "manualToolStripMenuItem";
			this.manualToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F1));
			this.manualToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
			this.manualToolStripMenuItem.Text = "Manual do &utilizador";
			this.manualToolStripMenuItem.Click += new System.EventHandler(this.manualToolStripMenuItem_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(196, 6);
			// 
			// sairToolStripMenuItem
			// 
			this.sairToolStripMenuItem.Name = "sairToolStripMenuItem";
			this.sairToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
			this.sairToolStripMenuItem.Text = "&Sair";
			this.sairToolStripMenuItem.Click += new System.EventHandler(this.sairToolStripMenuItem_Click);
			// 
			// ferramentasToolStripMenuItem
			// 
			this.ferramentasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem,
            this.passwordDoDiaToolStripMenuItem1,
            this.toolStripSeparator2,
            this.resetUtilizadorFEToolStripMenuItem,
            this.toolStripSeparator5,
            this.componentServicesToolStripMenuItem,
            this.toolStripSeparator9,
            this.downloadCheckGISSQLToolStripMenuItem,
            this.configuracoesDoGISToolStripMenuItem});
			this.ferramentasToolStripMenuItem.Name = "ferramentasToolStripMenuItem";
			this.ferramentasToolStripMenuItem.Size = new System.Drawing.Size(80, 20);
			this.ferramentasToolStripMenuItem.Text = "&Ferramentas";
			// 
			// utilizadoresLigadostodasAsCarteirasToolStripMenuItem
			// 
			this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem.Name = "utilizadoresLigadostodasAsCarteirasToolStripMenuItem";
			this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F9));
			this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem.Size = new System.Drawing.Size(292, 22);
			this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem.Text = "&Utilizadores ligados (todas as carteiras)";
			this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem.Click += new System.EventHandler(this.utilizadoresLigadostodasAsCarteirasToolStripMenuItem_Click);
			// 
			// passwordDoDiaToolStripMenuItem1
			// 
			this.passwordDoDiaToolStripMenuItem1.Name = "passwordDoDiaToolStripMenuItem1";
			this.passwordDoDiaToolStripMenuItem1.Size = new System.Drawing.Size(292, 22);
			this.passwordDoDiaToolStripMenuItem1.Text = "&Reservado";
			this.passwordDoDiaToolStripMenuItem1.Click += new System.EventHandler(this.passwordDoDiaToolStripMenuItem1_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(289, 6);
			// 
			// resetUtilizadorFEToolStripMenuItem
			// 
			this.resetUtilizadorFEToolStripMenuItem.Name = "resetUtilizadorFEToolStripMenuItem";
			this.resetUtilizadorFEToolStripMenuItem.Size = new System.Drawing.Size(292, 22);
			this.resetUtilizadorFEToolStripMenuItem.Text = "Reset utilizador &FE";
			this.resetUtilizadorFEToolStripMenuItem.Click += new System.EventHandler(this.resetUtilizadorFEToolStripMenuItem_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(289, 6);
			// 
			// componentServicesToolStripMenuItem
			// 
			this.componentServicesToolStripMenuItem.Name = "componentServicesToolStripMenuItem";
			this.componentServicesToolStripMenuItem.Size = new System.Drawing.Size(292, 22);
			this.componentServicesToolStripMenuItem.Text = "Component &Services";
			this.componentServicesToolStripMenuItem.Click += new System.EventHandler(this.componentServicesToolStripMenuItem_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(289, 6);
			// 
			// downloadCheckGISSQLToolStripMenuItem
			// 
			this.downloadCheckGISSQLToolStripMenuItem.Name = "downloadCheckGISSQLToolStripMenuItem";
			this.downloadCheckGISSQLToolStripMenuItem.Size = new System.Drawing.Size(292, 22);
			this.downloadCheckGISSQLToolStripMenuItem.Text = "Download Chec&kGIS.SQL";
			this.downloadCheckGISSQLToolStripMenuItem.Click += new System.EventHandler(this.downloadCheckGISSQLToolStripMenuItem_Click);
			// 
			// configuracoesDoGISToolStripMenuItem
			// 
			this.configuracoesDoGISToolStripMenuItem.Name = "configuracoesDoGISToolStripMenuItem";
			this.configuracoesDoGISToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F3));
			this.configuracoesDoGISToolStripMenuItem.Size = new System.Drawing.Size(292, 22);
			this.configuracoesDoGISToolStripMenuItem.Text = "Configurações do GIS";
			this.configuracoesDoGISToolStripMenuItem.Click += new System.EventHandler(this.configuracoesDoGISToolStripMenuItem_Click);
			// 
			// queriesToolStripMenuItem
			// 
			this.queriesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.executarToolStripMenuItem,
            this.abrirResultadoActualNoutraJanelaToolStripMenuItem,
            this.toolStripSeparator1,
            this.listaDeBasesDeDadosToolStripMenuItem,
            this.dadosDoservidorToolStripMenuItem,
            this.toolStripSeparator6,
            this.configuracaoDeMaquinasToolStripMenuItem,
            this.últimosEventosToolStripMenuItem,
            this.estourosToolStripMenuItem,
            this.toolStripSeparator7,
            this.contToolStripMenuItem,
            this.entradaDeRecibosToolStripMenuItem,
            this.estatisticaTransferToolStripMenuItem,
            this.nDeRegistosPorTabelaToolStripMenuItem,
            this.toolStripSeparator8,
            this.tabelasDeConfiguraçãoGISToolStripMenuItem,
            this.excertosToolStripMenuItem,
            this.correccoesToolStripMenuItem});
			this.queriesToolStripMenuItem.Name = "queriesToolStripMenuItem";
			this.queriesToolStripMenuItem.Size = new System.Drawing.Size(78, 20);
			this.queriesToolStripMenuItem.Text = "&SQL Queries";
			// 
			// executarToolStripMenuItem
			// 
			this.executarToolStripMenuItem.Name = "executarToolStripMenuItem";
			this.executarToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.executarToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.executarToolStripMenuItem.Text = "Executar";
			this.executarToolStripMenuItem.Click += new System.EventHandler(this.executarToolStripMenuItem_Click);
			// 
			// abrirResultadoActualNoutraJanelaToolStripMenuItem
			// 
			this.abrirResultadoActualNoutraJanelaToolStripMenuItem.Enabled = false;
			this.abrirResultadoActualNoutraJanelaToolStripMenuItem.Name = "abrirResultadoActualNoutraJanelaToolStripMenuItem";
			this.abrirResultadoActualNoutraJanelaToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.abrirResultadoActualNoutraJanelaToolStripMenuItem.Text = "Abrir resultado actual noutra &janela";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(252, 6);
			// 
			// listaDeBasesDeDadosToolStripMenuItem
			// 
			this.listaDeBasesDeDadosToolStripMenuItem.Name = "listaDeBasesDeDadosToolStripMenuItem";
			this.listaDeBasesDeDadosToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.listaDeBasesDeDadosToolStripMenuItem.Text = "&Lista de bases de dados";
			this.listaDeBasesDeDadosToolStripMenuItem.Click += new System.EventHandler(this.listaDeBasesDeDadosToolStripMenuItem_Click);
			// 
			// dadosDoservidorToolStripMenuItem
			// 
			this.dadosDoservidorToolStripMenuItem.Name = "dadosDoservidorToolStripMenuItem";
			this.dadosDoservidorToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
			this.dadosDoservidorToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.dadosDoservidorToolStripMenuItem.Text = "Dados do &servidor";
			this.dadosDoservidorToolStripMenuItem.Click += new System.EventHandler(this.dadosDoservidorToolStripMenuItem_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(252, 6);
			// 
			// configuracaoDeMaquinasToolStripMenuItem
			// 
			this.configuracaoDeMaquinasToolStripMenuItem.Name = "configuracaoDeMaquinasToolStripMenuItem";
			this.configuracaoDeMaquinasToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.configuracaoDeMaquinasToolStripMenuItem.Text = "Configuração de má&quinas";
			this.configuracaoDeMaquinasToolStripMenuItem.Click += new System.EventHandler(this.configuracaoDeMaquinasToolStripMenuItem_Click);
			// 
			// últimosEventosToolStripMenuItem
			// 
			this.últimosEventosToolStripMenuItem.Name = "últimosEventosToolStripMenuItem";
			this.últimosEventosToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F10));
			this.últimosEventosToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.últimosEventosToolStripMenuItem.Text = "Últimos &eventos";
			this.últimosEventosToolStripMenuItem.Click += new System.EventHandler(this.últimosEventosToolStripMenuItem_Click);
			// 
			// estourosToolStripMenuItem
			// 
			this.estourosToolStripMenuItem.Name = "estourosToolStripMenuItem";
			this.estourosToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.estourosToolStripMenuItem.Text = "E&rros não controlados";
			this.estourosToolStripMenuItem.Click += new System.EventHandler(this.estourosToolStripMenuItem_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(252, 6);
			// 
			// contToolStripMenuItem
			// 
			this.contToolStripMenuItem.Name = "contToolStripMenuItem";
			this.contToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.contToolStripMenuItem.Text = "&Contratos activos";
			this.contToolStripMenuItem.Click += new System.EventHandler(this.contToolStripMenuItem_Click);
			// 
			// entradaDeRecibosToolStripMenuItem
			// 
			this.entradaDeRecibosToolStripMenuItem.Name = "entradaDeRecibosToolStripMenuItem";
			this.entradaDeRecibosToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.entradaDeRecibosToolStripMenuItem.Text = "En&trada de recibos";
			this.entradaDeRecibosToolStripMenuItem.Click += new System.EventHandler(this.entradaDeRecibosToolStripMenuItem_Click);
			// 
			// estatisticaTransferToolStripMenuItem
			// 
			this.estatisticaTransferToolStripMenuItem.Name = "estatisticaTransferToolStripMenuItem";
			this.estatisticaTransferToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.estatisticaTransferToolStripMenuItem.Text = "Estatística Transfer";
			this.estatisticaTransferToolStripMenuItem.Click += new System.EventHandler(this.estatisticaTransferToolStripMenuItem_Click);
			// 
			// nDeRegistosPorTabelaToolStripMenuItem
			// 
			this.nDeRegistosPorTabelaToolStripMenuItem.Name = "nDeRegistosPorTabelaToolStripMenuItem";
			this.nDeRegistosPorTabelaToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.nDeRegistosPorTabelaToolStripMenuItem.Text = "Nº de registos por ta&bela";
			this.nDeRegistosPorTabelaToolStripMenuItem.Click += new System.EventHandler(this.nDeRegistosPorTabelaToolStripMenuItem_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(252, 6);
			// 
			// tabelasDeConfiguraçãoGISToolStripMenuItem
			// 
			this.tabelasDeConfiguraçãoGISToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cARTEIRAToolStripMenuItem,
            this.cCToolStripMenuItem,
            this.cOMISSAOToolStripMenuItem,
            this.cONSUMIDORToolStripMenuItem,
            this.cTBToolStripMenuItem,
            this.mARTGISToolStripMenuItem,
            this.sYSCFGToolStripMenuItem,
            this.sYSPARAMToolStripMenuItem,
            this.tRFToolStripMenuItem,
            this.xLSDATAToolStripMenuItem});
			this.tabelasDeConfiguraçãoGISToolStripMenuItem.Name = "tabelasDeConfiguraçãoGISToolStripMenuItem";
			this.tabelasDeConfiguraçãoGISToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.tabelasDeConfiguraçãoGISToolStripMenuItem.Text = "Tabelas de configuração &GIS";
			// 
			// cARTEIRAToolStripMenuItem
			// 
			this.cARTEIRAToolStripMenuItem.Name = "cARTEIRAToolStripMenuItem";
			this.cARTEIRAToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.cARTEIRAToolStripMenuItem.Text = "CA&RTEIRA";
			this.cARTEIRAToolStripMenuItem.Click += new System.EventHandler(this.cARTEIRAToolStripMenuItem_Click);
			// 
			// cCToolStripMenuItem
			// 
			this.cCToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cCCFGToolStripMenuItem,
            this.cCCFGLANCAMENTOToolStripMenuItem});
			this.cCToolStripMenuItem.Name = "cCToolStripMenuItem";
			this.cCToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.cCToolStripMenuItem.Text = "&CC";
			// 
			// cCCFGToolStripMenuItem
			// 
			this.cCCFGToolStripMenuItem.Name = "cCCFGToolStripMenuItem";
			this.cCCFGToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
			this.cCCFGToolStripMenuItem.Text = "&CC_CFG";
			this.cCCFGToolStripMenuItem.Click += new System.EventHandler(this.cCCFGToolStripMenuItem_Click);
			// 
			// cCCFGLANCAMENTOToolStripMenuItem
			// 
			this.cCCFGLANCAMENTOToolStripMenuItem.Name = "cCCFGLANCAMENTOToolStripMenuItem";
			this.cCCFGLANCAMENTOToolStripMenuItem.Size = new System.Drawing.Size(199, 22);
			this.cCCFGLANCAMENTOToolStripMenuItem.Text = "CC_CFG_&LANCAMENTO";
			this.cCCFGLANCAMENTOToolStripMenuItem.Click += new System.EventHandler(this.cCCFGLANCAMENTOToolStripMenuItem_Click);
			// 
			// cOMISSAOToolStripMenuItem
			// 
			this.cOMISSAOToolStripMenuItem.Name = "cOMISSAOToolStripMenuItem";
			this.cOMISSAOToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.cOMISSAOToolStripMenuItem.Text = "CO&MISSAO";
			this.cOMISSAOToolStripMenuItem.Click += new System.EventHandler(this.cOMISSAOToolStripMenuItem_Click);
			// 
			// cONSUMIDORToolStripMenuItem
			// 
			this.cONSUMIDORToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cONSUMIDORToolStripMenuItem1,
            this.cONSUMIDORTIPOEVENTOToolStripMenuItem});
			this.cONSUMIDORToolStripMenuItem.Name = "cONSUMIDORToolStripMenuItem";
			this.cONSUMIDORToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.cONSUMIDORToolStripMenuItem.Text = "CONS&UMIDOR";
			// 
			// cONSUMIDORToolStripMenuItem1
			// 
			this.cONSUMIDORToolStripMenuItem1.Name = "cONSUMIDORToolStripMenuItem1";
			this.cONSUMIDORToolStripMenuItem1.Size = new System.Drawing.Size(229, 22);
			this.cONSUMIDORToolStripMenuItem1.Text = "CONS&UMIDOR";
			this.cONSUMIDORToolStripMenuItem1.Click += new System.EventHandler(this.cONSUMIDORToolStripMenuItem1_Click);
			// 
			// cONSUMIDORTIPOEVENTOToolStripMenuItem
			// 
			this.cONSUMIDORTIPOEVENTOToolStripMenuItem.Name = "cONSUMIDORTIPOEVENTOToolStripMenuItem";
			this.cONSUMIDORTIPOEVENTOToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
			this.cONSUMIDORTIPOEVENTOToolStripMenuItem.Text = "CONSUMIDOR_&TIPO_EVENTO";
			this.cONSUMIDORTIPOEVENTOToolStripMenuItem.Click += new System.EventHandler(this.cONSUMIDORTIPOEVENTOToolStripMenuItem_Click);
			// 
			// cTBToolStripMenuItem
			// 
			this.cTBToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cTBCFGToolStripMenuItem,
            this.cTBCFGCONTAToolStripMenuItem,
            this.cTBCFGLANCAMENTOToolStripMenuItem});
			this.cTBToolStripMenuItem.Name = "cTBToolStripMenuItem";
			this.cTBToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.cTBToolStripMenuItem.Text = "CT&B";
			// 
			// cTBCFGToolStripMenuItem
			// 
			this.cTBCFGToolStripMenuItem.Name = "cTBCFGToolStripMenuItem";
			this.cTBCFGToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
			this.cTBCFGToolStripMenuItem.Text = "CT&B_CFG";
			this.cTBCFGToolStripMenuItem.Click += new System.EventHandler(this.cTBCFGToolStripMenuItem_Click);
			// 
			// cTBCFGCONTAToolStripMenuItem
			// 
			this.cTBCFGCONTAToolStripMenuItem.Name = "cTBCFGCONTAToolStripMenuItem";
			this.cTBCFGCONTAToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
			this.cTBCFGCONTAToolStripMenuItem.Text = "CTB_CFG_&CONTA";
			this.cTBCFGCONTAToolStripMenuItem.Click += new System.EventHandler(this.cTBCFGCONTAToolStripMenuItem_Click);
			// 
			// cTBCFGLANCAMENTOToolStripMenuItem
			// 
			this.cTBCFGLANCAMENTOToolStripMenuItem.Name = "cTBCFGLANCAMENTOToolStripMenuItem";
			this.cTBCFGLANCAMENTOToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
			this.cTBCFGLANCAMENTOToolStripMenuItem.Text = "CTB_CFG_&LANCAMENTO";
			this.cTBCFGLANCAMENTOToolStripMenuItem.Click += new System.EventHandler(this.cTBCFGLANCAMENTOToolStripMenuItem_Click);
			// 
			// mARTGISToolStripMenuItem
			// 
			this.mARTGISToolStripMenuItem.Name = "mARTGISToolStripMenuItem";
			this.mARTGISToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
			this.mARTGISToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.mARTGISToolStripMenuItem.Text = "&MARTGIS";
			this.mARTGISToolStripMenuItem.Click += new System.EventHandler(this.mARTGISToolStripMenuItem_Click);
			// 
			// sYSCFGToolStripMenuItem
			// 
			this.sYSCFGToolStripMenuItem.Name = "sYSCFGToolStripMenuItem";
			this.sYSCFGToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
			this.sYSCFGToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.sYSCFGToolStripMenuItem.Text = "S&YS_CFG";
			this.sYSCFGToolStripMenuItem.Click += new System.EventHandler(this.sYSCFGToolStripMenuItem_Click);
			// 
			// sYSPARAMToolStripMenuItem
			// 
			this.sYSPARAMToolStripMenuItem.Name = "sYSPARAMToolStripMenuItem";
			this.sYSPARAMToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.sYSPARAMToolStripMenuItem.Text = "SYS_&PARAM";
			this.sYSPARAMToolStripMenuItem.Click += new System.EventHandler(this.sYSPARAMToolStripMenuItem_Click);
			// 
			// tRFToolStripMenuItem
			// 
			this.tRFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tRFENTIDADEToolStripMenuItem1,
            this.tRFPARAMToolStripMenuItem,
            this.tRFGISMASCARASToolStripMenuItem});
			this.tRFToolStripMenuItem.Name = "tRFToolStripMenuItem";
			this.tRFToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.tRFToolStripMenuItem.Text = "&TRF";
			// 
			// tRFENTIDADEToolStripMenuItem1
			// 
			this.tRFENTIDADEToolStripMenuItem1.Name = "tRFENTIDADEToolStripMenuItem1";
			this.tRFENTIDADEToolStripMenuItem1.Size = new System.Drawing.Size(188, 22);
			this.tRFENTIDADEToolStripMenuItem1.Text = "TRF_&ENTIDADE";
			this.tRFENTIDADEToolStripMenuItem1.Click += new System.EventHandler(this.tRFENTIDADEToolStripMenuItem1_Click);
			// 
			// tRFPARAMToolStripMenuItem
			// 
			this.tRFPARAMToolStripMenuItem.Name = "tRFPARAMToolStripMenuItem";
			this.tRFPARAMToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.tRFPARAMToolStripMenuItem.Text = "TRF_&PARAM";
			this.tRFPARAMToolStripMenuItem.Click += new System.EventHandler(this.tRFPARAMToolStripMenuItem_Click);
			// 
			// tRFGISMASCARASToolStripMenuItem
			// 
			this.tRFGISMASCARASToolStripMenuItem.Name = "tRFGISMASCARASToolStripMenuItem";
			this.tRFGISMASCARASToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.tRFGISMASCARASToolStripMenuItem.Text = "TRF_GIS_&MASCARAS";
			this.tRFGISMASCARASToolStripMenuItem.Click += new System.EventHandler(this.tRFGISMASCARASToolStripMenuItem_Click);
			// 
			// xLSDATAToolStripMenuItem
			// 
			this.xLSDATAToolStripMenuItem.Name = "xLSDATAToolStripMenuItem";
			this.xLSDATAToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.xLSDATAToolStripMenuItem.Text = "&XLSDATA";
			this.xLSDATAToolStripMenuItem.Click += new System.EventHandler(this.xLSDATAToolStripMenuItem_Click);
			// 
			// excertosToolStripMenuItem
			// 
			this.excertosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rOWCOUNTToolStripMenuItem,
            this.iDENTITYToolStripMenuItem});
			this.excertosToolStripMenuItem.Name = "excertosToolStripMenuItem";
			this.excertosToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.excertosToolStripMenuItem.Text = "E&xcertos";
			// 
			// rOWCOUNTToolStripMenuItem
			// 
			this.rOWCOUNTToolStripMenuItem.Name = "rOWCOUNTToolStripMenuItem";
			this.rOWCOUNTToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
			this.rOWCOUNTToolStripMenuItem.Text = "&ROWCOUNT";
			this.rOWCOUNTToolStripMenuItem.Click += new System.EventHandler(this.rOWCOUNTToolStripMenuItem_Click);
			// 
			// iDENTITYToolStripMenuItem
			// 
			this.iDENTITYToolStripMenuItem.Name = "iDENTITYToolStripMenuItem";
			this.iDENTITYToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
			this.iDENTITYToolStripMenuItem.Text = "&IDENTITY";
			this.iDENTITYToolStripMenuItem.Click += new System.EventHandler(this.iDENTITYToolStripMenuItem_Click);
			// 
			// correccoesToolStripMenuItem
			// 
			this.correccoesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.transbancDescobrarReciboToolStripMenuItem});
			this.correccoesToolStripMenuItem.Name = "correccoesToolStripMenuItem";
			this.correccoesToolStripMenuItem.Size = new System.Drawing.Size(255, 22);
			this.correccoesToolStripMenuItem.Text = "Correcções";
			// 
			// transbancDescobrarReciboToolStripMenuItem
			// 
			this.transbancDescobrarReciboToolStripMenuItem.Name = "transbancDescobrarReciboToolStripMenuItem";
			this.transbancDescobrarReciboToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
			this.transbancDescobrarReciboToolStripMenuItem.Text = "Transbanc - descobrar recibo";
			this.transbancDescobrarReciboToolStripMenuItem.Click += new System.EventHandler(this.transbancDescobrarReciboToolStripMenuItem_Click);
			// 
			// opcoesTemporariasToolStripMenuItem
			// 
			this.opcoesTemporariasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.corrigirAtalhosNoFEissue3227ToolStripMenuItem,
            this.corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem,
            this.configurarCompanhiaComoBrokerissueToolStripMenuItem});
			this.opcoesTemporariasToolStripMenuItem.Name = "opcoesTemporariasToolStripMenuItem";
			this.opcoesTemporariasToolStripMenuItem.Size = new System.Drawing.Size(115, 20);
			this.opcoesTemporariasToolStripMenuItem.Text = "Opções temporárias";
			// 
			// corrigirAtalhosNoFEissue3227ToolStripMenuItem
			// 
			this.corrigirAtalhosNoFEissue3227ToolStripMenuItem.Name = "corrigirAtalhosNoFEissue3227ToolStripMenuItem";
			this.corrigirAtalhosNoFEissue3227ToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.corrigirAtalhosNoFEissue3227ToolStripMenuItem.Text = "Corrigir atalhos no FE (issue 3227)";
			this.corrigirAtalhosNoFEissue3227ToolStripMenuItem.Click += new System.EventHandler(this.corrigirAtalhosNoFEissue3227ToolStripMenuItem_Click);
			// 
			// corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem
			// 
			this.corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem.Name = "corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem";
			this.corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem.Text = "Corrigir tabela TRF_ENTIDADE (issue 3305)";
			this.corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem.Click += new System.EventHandler(this.corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem_Click);
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.BackColor = System.Drawing.Color.Gainsboro;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.flowLayoutPanel2);
			this.panel1.Controls.Add(this.flowLayoutPanel1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(742, 66);
			this.panel1.TabIndex = 2;
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.AutoSize = true;
			this.flowLayoutPanel2.Controls.Add(this.label3);
			this.flowLayoutPanel2.Controls.Add(this.labelCarteira);
			this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 32);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.flowLayoutPanel2.Size = new System.Drawing.Size(740, 32);
			this.flowLayoutPanel2.TabIndex = 9;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label3.Location = new System.Drawing.Point(3, 5);
			this.label3.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(233, 22);
			this.label3.TabIndex = 9;
			this.label3.Text = "Carteira para o próximo query:";
			// 
			// labelCarteira
			// 
			this.labelCarteira.AutoSize = true;
			this.labelCarteira.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelCarteira.ForeColor = System.Drawing.Color.DarkOrange;
			this.labelCarteira.Location = new System.Drawing.Point(236, 5);
			this.labelCarteira.Margin = new System.Windows.Forms.Padding(0);
			this.labelCarteira.Name = "labelCarteira";
			this.labelCarteira.Size = new System.Drawing.Size(54, 22);
			this.labelCarteira.TabIndex = 8;
			this.labelCarteira.Text = "label3";
			this.labelCarteira.Click += new System.EventHandler(this.labelCarteira_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.Controls.Add(this.label4);
			this.flowLayoutPanel1.Controls.Add(this.labelServidor);
			this.flowLayoutPanel1.Controls.Add(this.labelBD);
			this.flowLayoutPanel1.Controls.Add(this.label1);
			this.flowLayoutPanel1.Controls.Add(this.labelVersaoBD);
			this.flowLayoutPanel1.Controls.Add(this.label2);
			this.flowLayoutPanel1.Controls.Add(this.labelVersaoApp);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			this.flowLayoutPanel1.Size = new System.Drawing.Size(740, 32);
			this.flowLayoutPanel1.TabIndex = 8;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(3, 5);
			this.label4.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(94, 22);
			this.label4.TabIndex = 0;
			this.label4.Text = "Ligação BD:";
			// 
			// labelServidor
			// 
			this.labelServidor.AutoSize = true;
			this.labelServidor.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelServidor.ForeColor = System.Drawing.Color.DarkOrange;
			this.labelServidor.Location = new System.Drawing.Point(97, 5);
			this.labelServidor.Margin = new System.Windows.Forms.Padding(0);
			this.labelServidor.Name = "labelServidor";
			this.labelServidor.Size = new System.Drawing.Size(72, 22);
			this.labelServidor.TabIndex = 1;
			this.labelServidor.Text = "servidor";
			// 
			// labelBD
			// 
			this.labelBD.AutoSize = true;
			this.labelBD.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelBD.ForeColor = System.Drawing.Color.DarkOrange;
			this.labelBD.Location = new System.Drawing.Point(169, 5);
			this.labelBD.Margin = new System.Windows.Forms.Padding(0);
			this.labelBD.Name = "labelBD";
			this.labelBD.Size = new System.Drawing.Size(28, 22);
			this.labelBD.TabIndex = 2;
			this.labelBD.Text = "bd";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(197, 5);
			this.label1.Margin = new System.Windows.Forms.Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(87, 22);
			this.label1.TabIndex = 4;
			this.label1.Text = "Versão BD:";
			// 
			// labelVersaoBD
			// 
			this.labelVersaoBD.AutoSize = true;
			this.labelVersaoBD.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelVersaoBD.ForeColor = System.Drawing.Color.DarkOrange;
			this.labelVersaoBD.Location = new System.Drawing.Point(284, 5);
			this.labelVersaoBD.Margin = new System.Windows.Forms.Padding(0);
			this.labelVersaoBD.Name = "labelVersaoBD";
			this.labelVersaoBD.Size = new System.Drawing.Size(52, 22);
			this.labelVersaoBD.TabIndex = 5;
			this.labelVersaoBD.Text = "verbd";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(336, 5);
			this.label2.Margin = new System.Windows.Forms.Padding(0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(95, 22);
			this.label2.TabIndex = 6;
			this.label2.Text = "Versão App:";
			// 
			// labelVersaoApp
			// 
			this.labelVersaoApp.AutoSize = true;
			this.labelVersaoApp.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelVersaoApp.ForeColor = System.Drawing.Color.DarkOrange;
			this.labelVersaoApp.Location = new System.Drawing.Point(431, 5);
			this.labelVersaoApp.Margin = new System.Windows.Forms.Padding(0);
			this.labelVersaoApp.Name = "labelVersaoApp";
			this.labelVersaoApp.Size = new System.Drawing.Size(61, 22);
			this.labelVersaoApp.TabIndex = 7;
			this.labelVersaoApp.Text = "verapp";
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 90);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.textBoxQuery);
			this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.dataGridViewResultado);
			this.splitContainer1.Size = new System.Drawing.Size(742, 433);
			this.splitContainer1.SplitterDistance = 194;
			this.splitContainer1.TabIndex = 3;
			// 
			// textBoxQuery
			// 
			this.textBoxQuery.AcceptsReturn = true;
			this.textBoxQuery.AcceptsTab = true;
			this.textBoxQuery.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxQuery.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxQuery.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBoxQuery.ForeColor = System.Drawing.Color.Indigo;
			this.textBoxQuery.HideSelection = false;
			this.textBoxQuery.Location = new System.Drawing.Point(0, 3);
			this.textBoxQuery.MaxLength = 1000000;
			this.textBoxQuery.Multiline = true;
			this.textBoxQuery.Name = "textBoxQuery";
			this.textBoxQuery.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxQuery.Size = new System.Drawing.Size(742, 191);
			this.textBoxQuery.TabIndex = 0;
			this.textBoxQuery.WordWrap = false;
			this.textBoxQuery.TextChanged += new System.EventHandler(this.textBoxQuery_TextChanged);
			// 
			// dataGridViewResultado
			// 
			this.dataGridViewResultado.AllowUserToAddRows = false;
			this.dataGridViewResultado.AllowUserToDeleteRows = false;
			this.dataGridViewResultado.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
			this.dataGridViewResultado.BackgroundColor = System.Drawing.Color.SeaShell;
			this.dataGridViewResultado.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewResultado.DefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewResultado.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewResultado.Location = new System.Drawing.Point(0, 0);
			this.dataGridViewResultado.Name = "dataGridViewResultado";
			this.dataGridViewResultado.ReadOnly = true;
			this.dataGridViewResultado.RowHeadersVisible = false;
			this.dataGridViewResultado.Size = new System.Drawing.Size(742, 235);
			this.dataGridViewResultado.TabIndex = 0;
			this.dataGridViewResultado.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewResultado_DataError);
			// 
			// configurarCompanhiaComoBrokerissueToolStripMenuItem
			// 
			this.configurarCompanhiaComoBrokerissueToolStripMenuItem.Name = "configurarCompanhiaComoBrokerissueToolStripMenuItem";
			this.configurarCompanhiaComoBrokerissueToolStripMenuItem.Size = new System.Drawing.Size(314, 22);
			this.configurarCompanhiaComoBrokerissueToolStripMenuItem.Text = "Configurar companhia como broker (issue 3894)";
			this.configurarCompanhiaComoBrokerissueToolStripMenuItem.Click += new System.EventHandler(this.configurarCompanhiaComoBrokerissueToolStripMenuItem_Click);
			// 
			// FormPrincipal
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(742, 523);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "FormPrincipal";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Suporte GIS";
			this.Shown += new System.EventHandler(this.FormPrincipal_Shown);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewResultado)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public FormPrincipal()
		{
			// Designer controls must exist before the title and menu states below are set.
			InitializeComponent();

			//Versão da aplicação
			this.Text = Properties.Resources.TituloAplicacao + " | "
				+ Assembly.GetExecutingAssembly().GetName().Version.ToString() + " | " + DateTime.Now.ToString();

			//Activar o report de utilizadores só a partir da versão 6
			utilizadoresLigadostodasAsCarteirasToolStripMenuItem.Enabled = Program.InstInfo.VersaoGWApp.CompareTo(new VersaoGIS("6.0.0.0")) >= 0;

			//Desactivar algumas opções para que apenas o FE as possa usar.
			manualToolStripMenuItem.Enabled = passwordDoDiaToolStripMenuItem1.Enabled =
				resetUtilizadorFEToolStripMenuItem.Enabled = !Program.Cliente;

			//Em caso de uma única carteira, não deixar escolher outra
			labelCarteira.Enabled = escolherCarteiraToolStripMenuItem.Enabled = (Program.InstInfo.Carteiras.Rows.Count > 1);
		}

		/// <summary>
		/// Runs after the constructor, when the window first appears. Indexing Rows[0] needs at
		/// least one wallet row, or it throws. Executar starts disabled here, and
		/// textBoxQuery_TextChanged turns it on once the editor holds something other than spaces,
		/// tabs or line breaks.
		/// </summary>
		private void FormPrincipal_Shown(object sender, EventArgs e)
		{
			labelServidor.Text = Program.InstInfo.Servidor;
			labelBD.Text = Program.InstInfo.BDPrincipal;
			labelVersaoBD.Text = Program.InstInfo.VersaoBD.ToString();
			labelVersaoApp.Text = Program.InstInfo.VersaoGWApp.ToString();

			//A carteira actual é a primeira
			drCarteiraActual = Program.InstInfo.Carteiras.Rows[0];
			// Writes the wallet label from drCarteiraActual, so it must follow the assignment
			// above.
			updateLabelCarteira();

			//Não deixar executar antes de escrever seja o que for
			executarToolStripMenuItem.Enabled = false;
		}

		/// <summary>
		/// An empty handler stops the grid from showing its default error dialog when a result cell
		/// can't be formatted or displayed.
		/// </summary>
		private void dataGridViewResultado_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			//Silenciar
		}

		#region Escolher carteira

		private void escolherCarteiraToolStripMenuItem_Click(object sender, EventArgs e)
		{
			escolheCarteira();
		}

		private void maximizarToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// With CheckOnClick the Checked state has already flipped when Click fires, so it
			// holds the new choice. For example, the first click gives Checked true and the window
			// maximises.
			this.WindowState = maximizarToolStripMenuItem.Checked ? FormWindowState.Maximized : FormWindowState.Normal;
		}

		#endregion

		#region Menu Opções
		private void manualToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// With UseShellExecute the help path is opened by whatever program the shell
				// associates with it, rather than being run as an executable. Any failure goes to
				// ExceptionHandler.
				ProcessStartInfo oInfo = new ProcessStartInfo(Program.HelpPath);
				oInfo.CreateNoWindow = false;
				oInfo.UseShellExecute = true;
				Process.Start(oInfo);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Mostrar(ex);
			}
		}

		private void sairToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion

		#region Menu Ferramentas
		private void utilizadoresLigadostodasAsCarteirasToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Shown modeless and owned by this form, so the main window stays usable while it is
			// open.
			FormUtilizadoresLigados form = new FormUtilizadoresLigados(Program.InstInfo);
			form.Show(this);
		}

		/// <summary>
		/// Menu Ferramentas -> Configurações do GIS
		/// </summary>
		private void configuracoesDoGISToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				InfoGeral infoGeral = null;
				// The progress window is visible only while InfoGeral is constructed, which reads
				// the database. It is disposed before the report is shown.
				using (MostraProgressoForm msf = new MostraProgressoForm(this))
				{
					msf.AppendMensagem("A obter informação da base de dados.");
					infoGeral = new InfoGeral();
				}
				infoGeral.MostraRelatorio();
			}
			catch (Exception ex)
			{
				ExceptionHandler.Mostrar(ex);
			}
		}

		/// <summary>
		/// Menu Ferramentas-> Reset Utilizador FE
		/// </summary>
		private void resetUtilizadorFEToolStripMenuItem_Click(object sender, EventArgs e)
		{
			//Segurança extra para que as passwords não sejam comprometidas
			if (Program.Cliente)
				return;

			try
			{
				// Modal, so the main window is blocked until the reset form closes.
				FormResetPasswordFE form = new FormResetPasswordFE();
				form.ShowDialog(this);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Mostrar(ex);
			}
		}

		/// <summary>
		/// Menu Ferramentas-> Password do dia
		/// </summary>
		private void passwordDoDiaToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			//Segurança extra para que as passwords não sejam comprometidas
			if (Program.Cliente)
				return;

			// Modal, but without an owner window passed in.
			new FormPasswordDia().ShowDialog();
		}

		private void componentServicesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Process proc = Process.Start(@"DCOMCNFG.EXE");
			// Waits at most one second for the tool; its exit code is read only if it has ended.
			proc.WaitForExit(1000);
			// A non-zero exit code counts as a failure only if the process ended within the wait.
			// A tool still running after one second is treated as opened.
			if (proc.HasExited && proc.ExitCode != 0)
			{
				System.Windows.Forms.MessageBox.Show("Não foi possível abrir o Component Services", Properties.Resources.TituloAplicacao, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}
		#endregion

		#region Menu SQL Queries

		private void executarToolStripMenuItem_Click(object sender, EventArgs e)
		{
			executarQuery();
		}

		private void downloadCheckGISSQLToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				using (MostraProgressoForm msf = new MostraProgressoForm(this))
				{
					msf.AppendMensagem("A descarregar query.");
					// The downloaded text replaces the whole editor. That fires
					// textBoxQuery_TextChanged, which enables Executar and marks the grid out of
					// date.
					textBoxQuery.Text = WebHelper.DownloadDataAsString(HardCodedInfo.UrlCheckGIS);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.Mostrar(ex);
			}
		}
		#endregion

		#region Queries rápidas

		private void textBoxQuery_TextChanged(object sender, EventArgs e)
		{
			// Executar is enabled only when something is left after trimming spaces, tabs, CR and
			// LF. For example, "  \r\n" trims to length 0, so the item stays disabled. Any edit
			// also marks the shown result as stale.
			executarToolStripMenuItem.Enabled = textBoxQuery.Text.Trim(new char[] { ' ', '\t', '\r', '\n' }).Length > 0;
			updateStatusGrelha(false);
		}

		private void labelCarteira_Click(object sender, EventArgs e)
		{
			escolheCarteira();
		}
		#endregion

		#region Métodos utilitários

		/// <summary>
		/// Passing true means the grid shows the result of the current text and wallet. That
		/// restores the normal line colour and re-applies column sizing, with a single column
		/// filling the whole width and otherwise DisplayedCells. Passing false only paints the
		/// lines OrangeRed, leaving the old rows visible but flagged.
		/// </summary>
		private void updateStatusGrelha(bool estaSincronizada)
		{
			//Sincronizar
			if (estaSincronizada)
			{
				dataGridViewResultado.GridColor = System.Drawing.SystemColors.ControlDark;
				foreach (DataGridViewColumn dc in dataGridViewResultado.Columns)
				{
					// For a one-column result, such as a single SELECT @@ROWCOUNT, Count is 1 and
					// the column takes Fill.
					dc.AutoSizeMode = dataGridViewResultado.Columns.Count == 1 ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.DisplayedCells;
				}
			}
			else
			{
				dataGridViewResultado.GridColor = System.Drawing.Color.OrangeRed;
			}
		}

		private void updateLabelCarteira()
		{
			// Produces "nome [bd@servidor]" from the current row. For example, nome "Norte", bd
			// "gis" and servidor "srv01" give "Norte [gis@srv01]".
			labelCarteira.Text = string.Format("{0} [{1}@{2}]", drCarteiraActual["nome"], drCarteiraActual["bd"], drCarteiraActual["servidor"]);
		}

		private void escolheCarteira()
		{
			// The picker lists the wallet rows by their "nome" column. A null DataRowEscolha after
			// the dialog closes is treated as no choice, and the current wallet and label stay as
			// they were.
			using (FormDataTablePicker fdp = new FormDataTablePicker(Program.InstInfo.Carteiras, "nome"))
			{
				fdp.ShowDialog(this);
				if (fdp.DataRowEscolha != null)
				{
					drCarteiraActual = fdp.DataRowEscolha;
					updateLabelCarteira();
					// The grid still holds the result from the previous wallet, so it is flagged
					// as out of date.
					updateStatusGrelha(false);
				}
			}
		}

		private void executarQuery()
		{
			// Returns silently when there is nothing but whitespace, which guards the F5 shortcut
			// as well as the menu item.
			if (textBoxQuery.Text.Trim(new char[] { ' ', '\t', '\n' }).Length == 0)
				return;

			//Se tem parte da query seleccionada, executa apenas a query seleccionada
			string sqlQuery;
			// Highlighted text takes priority, so just part of a longer script can be run.
			if (textBoxQuery.SelectedText.Length > 0)
			{
				sqlQuery = textBoxQuery.SelectedText;
			}
			else
			{
				sqlQuery = textBoxQuery.Text;
			}
			try
			{
				using (MostraProgressoForm msf = new MostraProgressoForm(this))
				{
					msf.AppendMensagem("A executar query.");
					// The grid is unbound before the call. If Executar throws, the grid stays
					// empty instead of showing the previous table, and the catch skips the
					// synchronised status.
					dataGridViewResultado.DataSource = null;
					// Sends the SQL and the current wallet row. The returned table is kept in
					// dtResultadoActual and bound on the next line.
					dtResultadoActual = Queries.Executar(sqlQuery, drCarteiraActual);
					dataGridViewResultado.DataSource = dtResultadoActual;
				}
				// Runs after the progress window has been disposed. At this point the grid's
				// columns exist for the new table, so their sizing can be set.
				updateStatusGrelha(true);
				dataGridViewResultado.Focus();
			}
			catch (Exception ex)
			{
				ExceptionHandler.Mostrar(ex);
			}
		}

		#endregion

		#region Queries rápidas no menu

		private void listaDeBasesDeDadosToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Each canned query replaces the whole editor text, and TextChanged then enables
			// Executar and marks the grid stale.
			textBoxQuery.Text = Properties.Resources.SQLListaBaseDeDados;
		}

		private void últimosEventosToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLUltimosEventos;
		}

		private void estourosToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLEstouros;
		}

		private void contToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLContratosActivos;
		}

		private void entradaDeRecibosToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLStatEntradaRecibos;
		}

		private void configuracaoDeMaquinasToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLClientesCfg;
		}

		private void dadosDoservidorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLInfoSql;
		}

		private void nDeRegistosPorTabelaToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLRegistosPorTabela;
		}

		private void transbancDescobrarReciboToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLTransbancDescobrar;
		}

		private void estatisticaTransferToolStripMenuItem_Click(object sender, EventArgs e)
		{
			textBoxQuery.Text = Properties.Resources.SQLStatTransfer;
		}

		/// <summary>
		/// Prepara o select directo simples para uma tabela de configuração
		/// </summary>
		private void preparaSelectDirecto(string tabela)
		{
			// The table name is inserted verbatim. Every caller here passes a fixed name, for
			// example "CC_CFG" gives "SELECT * FROM CC_CFG".
			textBoxQuery.Text = string.Format("SELECT * FROM {0}", tabela);
		}

		private void cARTEIRAToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CARTEIRA");
		}

		private void cCCFGToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CC_CFG");
		}

		private void cCCFGLANCAMENTOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CC_CFG_LANCAMENTO");
		}

		private void cOMISSAOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("COMISSAO");
		}

		private void cONSUMIDORToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CONSUMIDOR");
		}

		private void cONSUMIDORTIPOEVENTOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CONSUMIDOR_TIPO_EVENTO");
		}

		private void cTBCFGToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CTB_CFG");
		}

		private void cTBCFGCONTAToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CTB_CFG_CONTA");
		}

		private void cTBCFGLANCAMENTOToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("CTB_CFG_LANCAMENTO");
		}

		private void mARTGISToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("MARTGIS");
		}

		private void sYSCFGToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("SYS_CFG");
		}

		private void sYSPARAMToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("SYS_PARAM");
		}

		private void tRFENTIDADEToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("TRF_ENTIDADE");
		}

		private void tRFPARAMToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("TRF_PARAM");
		}

		private void tRFGISMASCARASToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("TRF_GIS_MASCARAS");
		}

		private void xLSDATAToolStripMenuItem_Click(object sender, EventArgs e)
		{
			preparaSelectDirecto("XLSDATA");
		}

		private void rOWCOUNTToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Appends on a new line instead of replacing, so the SELECT runs in the same batch
			// right after the user's statement.
			textBoxQuery.Text += System.Environment.NewLine + @"SELECT @@ROWCOUNT AS registos_alterados";
		}

		private void iDENTITYToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Appends after the existing text, in the same way as the ROWCOUNT snippet.
			textBoxQuery.Text += System.Environment.NewLine + @"SELECT @@IDENTITY AS ultima_primary_key";
		}

		private void corrigirAtalhosNoFEissue3227ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The lookup may ask the user through this window. A false result leaves the editor
			// unchanged, while an exception is shown and then closes the main form.
			FEUtil feUtil = new FEUtil();
			//BD FE?
			try
			{
				if (!feUtil.ProcuraBDFE(this))
					return;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Mostrar(ex);
				//Abate de vez
				Close();
				return;
			}

			// The resource text is a format string, and its {0} placeholder receives the database
			// name found by FEUtil.
			textBoxQuery.Text = string.Format(Properties.Resources.SQLFix3227, feUtil.NomeDaBD);
		}

		private void corrigirTabelaTRFENTIDADEissue3305ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Only fills the editor. The UPDATE and the SELECT that follows run only when Executar
			// is used.
			textBoxQuery.Text = "UPDATE TRF_ENTIDADE SET cheque=CAST(SIN(trf_entidade*(modrec+modapo+modcob+modliq))*100000 AS INT); SELECT * FROM TRF_ENTIDADE";
		}

		private void configurarCompanhiaComoBrokerissueToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Only places the statement in the editor, with the WHERE value as written. Nothing
			// runs until Executar.
			textBoxQuery.Text = "UPDATE companhia SET corretor=1 WHERE codigo=X";

		}
		#endregion
	}
}
