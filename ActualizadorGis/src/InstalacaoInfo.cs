using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using NorviTro;

namespace ActualizadorGis
{
	/// <summary>
	/// Where a GIS installation lives (server, main database, credentials) and what its main
	/// database says of it: versions, portfolios, folders and the COM user.
	/// </summary>
	public class InstalacaoInfo
	{
		public bool ModoPostoDeTrabalho { get; set; }
		public string Servidor { get; set; }
		public string BDPrincipal { get; set; }
		public string UtilizadorBD { get; set; }
		public string PassUtilBD { get; set; }
		public VersaoGIS VersaoBD { get; set; }
		public VersaoGIS VersaoGWApp { get; set; }
		public string CaminhoInstalGIS { get; set; }
		public string CaminhoGW { get; set; }
		public string CaminhoActualizadores { get; set; }
		public string CaminhoUpdateBIN { get; set; }
		public string CaminhoMSIs { get; set; }
		public string UtilizadorCOM { get; set; }

		/// <summary>
		/// One row per portfolio: carteira (its number), nome, servidor, bd and bd_doc.
		/// </summary>
		public DataTable Carteiras { get; private set; }

		public InstalacaoInfo()
		{
			Servidor = BDPrincipal = UtilizadorBD = PassUtilBD = "";
			CaminhoInstalGIS = CaminhoGW = CaminhoActualizadores = CaminhoUpdateBIN = CaminhoMSIs = UtilizadorCOM = "";
			VersaoBD = new VersaoGIS("0.0.0.0");
			VersaoGWApp = new VersaoGIS("0.0.0.0");
			Carteiras = new DataTable("CARTEIRAS");
		}

		/// <summary>
		/// The installation on this machine, as the installer leaves it.
		/// </summary>
		public void InitDefaults()
		{
			Servidor = "localhost";
			BDPrincipal = "GIS_8_00";
			UtilizadorBD = "sa";
		}

		/// <summary>
		/// Reads the installation settings and the portfolio list from the main database.
		/// </summary>
		public void CarregarDaBD()
		{
			SqlConnInfo connInfo = new SqlConnInfo(Servidor, BDPrincipal, UtilizadorBD, PassUtilBD);
			connInfo.Pooling = false;

			DataTable dt = SqlDBHelperSimplex.GetQuery(connInfo, "SELECT versao_bd, versao_gwapp, caminho_instal_gis, caminho_gw, caminho_actualizadores, caminho_update_bin, caminho_msis, utilizador_com FROM INSTALACAO");
			if (dt.Rows.Count == 0)
				throw new InvalidOperationException(string.Format("A base de dados {0} não tem os dados da instalação.", BDPrincipal));
			DataRow dr = dt.Rows[0];
			VersaoBD = new VersaoGIS(dr["versao_bd"].ToString());
			VersaoGWApp = new VersaoGIS(dr["versao_gwapp"].ToString());
			CaminhoInstalGIS = dr["caminho_instal_gis"].ToString();
			CaminhoGW = dr["caminho_gw"].ToString();
			CaminhoActualizadores = dr["caminho_actualizadores"].ToString();
			CaminhoUpdateBIN = dr["caminho_update_bin"].ToString();
			CaminhoMSIs = dr["caminho_msis"].ToString();
			UtilizadorCOM = dr["utilizador_com"].ToString();

			Carteiras = SqlDBHelperSimplex.GetQuery(connInfo, "SELECT carteira, nome, servidor, bd, bd_doc FROM CARTEIRAS ORDER BY carteira");
		}

		/// <summary>
		/// The values as the text that a session link carries (see QueryString).
		/// </summary>
		public string SaveToString()
		{
			NameValueCollection valores = HttpUtility.ParseQueryString("");
			valores["servidor"] = Servidor;
			valores["bd"] = BDPrincipal;
			valores["utilizador"] = UtilizadorBD;
			valores["pass"] = PassUtilBD;
			valores["posto"] = ModoPostoDeTrabalho.ToString();
			valores["versaobd"] = VersaoBD.ToString();
			valores["versaogwapp"] = VersaoGWApp.ToString();
			valores["instalgis"] = CaminhoInstalGIS;
			valores["gw"] = CaminhoGW;
			valores["actualizadores"] = CaminhoActualizadores;
			valores["updatebin"] = CaminhoUpdateBIN;
			valores["msis"] = CaminhoMSIs;
			valores["com"] = UtilizadorCOM;
			return valores.ToString();
		}

		public void LoadFromString(string texto)
		{
			NameValueCollection valores = HttpUtility.ParseQueryString(texto);
			Servidor = valores["servidor"] ?? "";
			BDPrincipal = valores["bd"] ?? "";
			UtilizadorBD = valores["utilizador"] ?? "";
			PassUtilBD = valores["pass"] ?? "";
			ModoPostoDeTrabalho = valores["posto"] == bool.TrueString;
			VersaoBD = new VersaoGIS(valores["versaobd"] ?? "0.0.0.0");
			VersaoGWApp = new VersaoGIS(valores["versaogwapp"] ?? "0.0.0.0");
			CaminhoInstalGIS = valores["instalgis"] ?? "";
			CaminhoGW = valores["gw"] ?? "";
			CaminhoActualizadores = valores["actualizadores"] ?? "";
			CaminhoUpdateBIN = valores["updatebin"] ?? "";
			CaminhoMSIs = valores["msis"] ?? "";
			UtilizadorCOM = valores["com"] ?? "";
		}
	}
}
