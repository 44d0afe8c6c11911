/*
 * Opens a session on a COM component found by ProgID through late binding, then reads back the
 * connected users, server and database. The constructor with user and Carteira and the public
 * IniciarGIS both reset every field through _init, store the inputs and call the private
 * IniciarGIS, so each call replaces earlier results; the parameterless constructor leaves empty
 * values and does not connect.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ActualizadorGis
{
	public class GISParamByLateBinding
	{
		private String utilizador;
		private Int32 carteira;

		private List<UtilizadorLigado> utilizadoresLigados;
		public List<UtilizadorLigado> UtilizadoresLigados { get { return utilizadoresLigados; } }

		private String servidor;
		public String Servidor { get { return servidor; } }
		private String baseDados;
		public String BaseDados { get { return baseDados; } }

		public class UtilizadorLigado
		{
			private String nome;
			public String Nome { get { return nome; } }

			private DateTime dataEntrada;
			public DateTime DataEntrada { get { return dataEntrada; } }

			public UtilizadorLigado(string linha)
			{
				// Consecutive tabs collapse under RemoveEmptyEntries, so the name must be the
				// third nonempty field and the date the fourth; e.g. "a\tb\tUSER\t2.5" gives name
				// USER and an OLE Automation date of day 2 plus half a day, parsed with the
				// current culture.
				var s = linha.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

				nome = s[2];
				dataEntrada = DateTime.FromOADate(Double.Parse(s[3]));
			}
		}

		private void _init()
		{
			utilizador = "";
			carteira = 0;

			utilizadoresLigados = new List<UtilizadorLigado>();

			servidor = "";
			baseDados = "";
		}

		public GISParamByLateBinding()
		{
			_init();
		}

		public GISParamByLateBinding(String utilizador, Int32 carteira)
		{
			_init();

			this.utilizador = utilizador;
			this.carteira = carteira;
			 
			IniciarGIS();
		}

		public void IniciarGIS(String utilizador, Int32 carteira)
		{
			_init();

			this.utilizador = utilizador;
			this.carteira = carteira;
		 
			IniciarGIS(); 
		}

		private void IniciarGIS()
		{
			Object oGISParam = null;
			try
			{
				var type = Type.GetTypeFromProgID("GWAUX.Param");
				oGISParam = Activator.CreateInstance(type);

				type.InvokeMember("Utilizador", BindingFlags.SetProperty, null, oGISParam, new Object[] { utilizador });
				type.InvokeMember("Carteira", BindingFlags.SetProperty, null, oGISParam, new Object[] { carteira });

				// The second element is passed by reference, as marked by the ParameterModifier
				// below, so the COM call writes its error code back into args[1].
				Object[] args = new Object[] { "<GIS_PASSWORD>", 0 };
				var modifiers = new ParameterModifier(args.Length);
				modifiers[args.Length - 1] = true;
				
				ParameterModifier[] modifierArray =
					new ParameterModifier[]
						{
							modifiers
						};
				type.InvokeMember("IniciarGis", BindingFlags.InvokeMethod, null, oGISParam, args, modifierArray, System.Globalization.CultureInfo.InvariantCulture, null);

				Int32 errorCode = (Int32)args[1];
				// A nonzero code throws with user, Carteira and code in the message, before users,
				// server or database are read.
				if (errorCode != 0)
				{
					throw new Exception(String.Format("GISParamByLateBindingException::IniciarGIS::{0}::{1}::{2}", utilizador, carteira, errorCode));
				}

				String utilizadores = (String)type.InvokeMember("UtilizadoresLigados", BindingFlags.GetProperty, null, oGISParam, null);
				translateUtilizadores(utilizadores);

				servidor = (String)type.InvokeMember("Servidor", BindingFlags.GetProperty, null, oGISParam, null);
				baseDados = (String)type.InvokeMember("BD", BindingFlags.GetProperty, null, oGISParam, null);
			}
			finally
			{
				// The COM object is released whether the session start succeeded or threw.
				if (oGISParam != null)
				{
					Marshal.ReleaseComObject(oGISParam);
					oGISParam = null;
				}
			}
		}

		private void translateUtilizadores(String original)
		{
			var s = original.Split(new[]{ '\n' }, StringSplitOptions.RemoveEmptyEntries);

			// No GIS os utilizadores são ordenados por ordem inversa de entrada na aplicação
			var jaPassouPorMIROVAN = false;
			// Walks from last to first, so the list ends in order of entry. Only the first
			// "MIROVAN" met in this order is skipped; later ones are kept.
			for (var i = s.Length - 1; i >= 0; i--)
			{
				var utilizador = new UtilizadorLigado(s[i]);

				if (utilizador.Nome == "MIROVAN" && !jaPassouPorMIROVAN)
				{
					jaPassouPorMIROVAN = true;
					continue;
				}

				utilizadoresLigados.Add(utilizador);
			}
		}
	}
}
