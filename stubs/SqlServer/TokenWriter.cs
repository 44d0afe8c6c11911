// Part of the SQL Server stand-in (stubs/SqlServer): encodes the TDS tokens of a response.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Result columns are sent only as these six types, whereas SQL Server also sends types such as
    /// date, varbinary and money.
    /// </summary>
    public enum TdsType : byte { IntN = 0x26, BitN = 0x68, FltN = 0x6D, DecimalN = 0x6A, DateTimeN = 0x6F, NVarChar = 0xE7 }

    public class Column
    {
        public string Name;
        public TdsType Type;
        public int Size;          // IntN: 4 or 8
        public byte Scale;        // DecimalN
        public bool Nullable = true;
        public bool Key, Identity, Expression;
    }

    public class TokenWriter
    {
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
        private readonly MemoryStream ms = new MemoryStream();
        private readonly BinaryWriter w;

        public TokenWriter() { w = new BinaryWriter(ms, Encoding.Unicode); }

        public byte[] ToArray() { return ms.ToArray(); }

        private void BVarChar(string s) { s = s ?? ""; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
        private void UsVarChar(string s) { s = s ?? ""; w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        private void WithLength(byte token, Action body)
        {
            w.Write(token);
            long at = ms.Position;
            w.Write((ushort)0);
            body();
            long end = ms.Position;
            ms.Position = at;
            w.Write((ushort)(end - at - 2));
            ms.Position = end;
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            WithLength(0xE3, () => { w.Write(type); BVarChar(newValue); BVarChar(oldValue); });
        }

        public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
        {
            WithLength(0xE3, () =>
            {
                w.Write(type);
                w.Write((byte)newValue.Length); w.Write(newValue);
                w.Write((byte)oldValue.Length); w.Write(oldValue);
            });
        }

        public void Collations() { EnvChangeBytes(7, Collation, new byte[0]); }

        public void LoginAck()
        {
            WithLength(0xAD, () =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar("Microsoft SQL Server");
                w.Write(new byte[] { 11, 0, 0, 0 });
            });
        }

        public void Message(bool error, int number, byte severity, string text, int line)
        {
            WithLength(error ? (byte)0xAA : (byte)0xAB, () =>
            {
                w.Write(number);
                // State is always 1 here, unlike SQL Server, which reports the state the error was
                // raised with.
                w.Write((byte)1);
                w.Write(severity);
                UsVarChar(text);
                BVarChar(Environment.MachineName);
                BVarChar("");
                w.Write(line);
            });
        }

        public void Done(byte token, ushort status, ushort curCmd, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(curCmd);
            w.Write(count);
        }

        public void ReturnStatus(int value) { w.Write((byte)0x79); w.Write(value); }

        public void ColMetadata(IList<Column> cols, string baseTable)
        {
            w.Write((byte)0x81);
            w.Write((ushort)cols.Count);
            foreach (Column c in cols)
            {
                w.Write(0);
                ushort flags = (ushort)(c.Nullable ? 0x01 : 0);
                if (c.Identity) flags |= 0x10;
                else if (!c.Expression) flags |= 0x08;
                w.Write(flags);
                w.Write((byte)c.Type);
                switch (c.Type)
                {
                    case TdsType.IntN: w.Write((byte)c.Size); break;
                    case TdsType.BitN: w.Write((byte)1); break;
                    case TdsType.FltN: w.Write((byte)8); break;
                    case TdsType.DateTimeN: w.Write((byte)8); break;
                    // Precision is always 38 here, while SQL Server sends the column's own
                    // precision.
                    case TdsType.DecimalN: w.Write((byte)17); w.Write((byte)38); w.Write(c.Scale); break;
                    case TdsType.NVarChar: w.Write((ushort)8000); w.Write(Collation); break;
                }
                BVarChar(c.Name);
            }
            if (baseTable == null)
                return;
            // Browse mode (SET NO_BROWSETABLE ON): the base table and which columns are keys.
            WithLength(0xA4, () => { w.Write((byte)1); UsVarChar(baseTable); });
            WithLength(0xA5, () =>
            {
                for (int i = 0; i < cols.Count; i++)
                {
                    w.Write((byte)(i + 1));
                    w.Write((byte)(cols[i].Expression ? 0 : 1));
                    w.Write((byte)((cols[i].Expression ? 0x04 : 0) | (cols[i].Key ? 0x08 : 0)));
                }
            });
        }

        public void Row(IList<Column> cols, object[] values)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Count; i++)
                Value(cols[i], values[i]);
        }

        private void Value(Column c, object v)
        {
            bool isNull = v == null || v is DBNull;
            if (c.Type == TdsType.NVarChar)
            {
                if (isNull) { w.Write((ushort)0xFFFF); return; }
                string s = Convert.ToString(v, CultureInfo.InvariantCulture);
                // Text longer than 4000 characters is cut here, while SQL Server sends
                // nvarchar(max) values whole.
                if (s.Length > 4000) s = s.Substring(0, 4000);
                w.Write((ushort)(s.Length * 2));
                w.Write(Encoding.Unicode.GetBytes(s));
                return;
            }
            if (isNull) { w.Write((byte)0); return; }
            switch (c.Type)
            {
                case TdsType.IntN:
                    w.Write((byte)c.Size);
                    if (c.Size == 4) w.Write(Convert.ToInt32(v)); else w.Write(Convert.ToInt64(v));
                    break;
                case TdsType.BitN:
                    w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v) != 0 ? 1 : 0));
                    break;
                case TdsType.FltN:
                    w.Write((byte)8); w.Write(Convert.ToDouble(v, CultureInfo.InvariantCulture));
                    break;
                case TdsType.DateTimeN:
                    DateTime dt = ToDateTime(v);
                    w.Write((byte)8);
                    w.Write((dt.Date - Base1900).Days);
                    w.Write((uint)Math.Round(dt.TimeOfDay.Ticks / 10000 * 0.3));
                    break;
                case TdsType.DecimalN:
                    decimal d = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), c.Scale);
                    BigInteger n = new BigInteger(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale));
                    byte[] bytes = new byte[16];
                    n.TryWriteBytes(bytes, out _, true);
                    w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1)); w.Write(bytes);
                    break;
            }
        }

        /// <summary>
        /// Whether a value can be sent as the column's type (SQLite keeps any value in any column).
        /// </summary>
        public static bool Fits(Column c, object v)
        {
            if (v == null || v is DBNull || c.Type == TdsType.NVarChar) return true;
            try
            {
                switch (c.Type)
                {
                    case TdsType.IntN: if (c.Size == 4) Convert.ToInt32(v); else Convert.ToInt64(v); return !(v is string) && !(v is double);
                    case TdsType.BitN: return v is long;
                    case TdsType.FltN: return v is long || v is double;
                    case TdsType.DateTimeN: ToDateTime(v); return true;
                    case TdsType.DecimalN: return v is long || v is double || (v is string s && decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _));
                }
            }
            catch (Exception) { }
            return false;
        }

        public static DateTime ToDateTime(object v)
        {
            if (v is DateTime dt) return dt;
            return DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
        }
    }
}
