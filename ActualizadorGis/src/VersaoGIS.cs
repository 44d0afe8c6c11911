using System;

namespace ActualizadorGis
{
	/// <summary>
	/// A GIS version "a.b.c.d", ordered part by part.
	/// </summary>
	public class VersaoGIS : IComparable<VersaoGIS>
	{
		private Version versao;

		public VersaoGIS(string versao)
		{
			this.versao = new Version(versao);
		}

		public int CompareTo(VersaoGIS other)
		{
			return versao.CompareTo(other.versao);
		}

		public override string ToString()
		{
			return versao.ToString();
		}
	}
}
