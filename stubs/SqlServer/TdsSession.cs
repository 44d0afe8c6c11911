// Part of the SQL Server stand-in (stubs/SqlServer): one client connection, its TDS packets
// (PRELOGIN, LOGIN7, SQL batch, RPC sp_executesql, transaction manager) and the responses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class TdsSession
    {
        private const byte Batch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Transaction = 0x0E, Login = 0x10, PreLogin = 0x12;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly string dataDir;
        private Engine engine;
        private int packetSize = 4096;
        private long transactionId;
        private byte[] currentTransaction = new byte[8];

        public TdsSession(TcpClient client, string dataDir)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.dataDir = dataDir;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    byte[] message = ReadMessage(out type);
                    if (message == null) break;
                    TokenWriter w = new TokenWriter();
                    switch (type)
                    {
                        case PreLogin: Send(PreLoginReply()); continue;
                        case Login:
                            int size;
                            bool ok = DoLogin(message, w, out size);
                            Send(w.ToArray());
                            if (!ok) return;
                            packetSize = size;
                            continue;
                        case Batch: DoBatch(message, w); break;
                        case Rpc: DoRpc(message, w); break;
                        case Transaction: DoTransaction(message, w); break;
                        // Attention is only acknowledged, since each request has already run to
                        // completion before the next message is read; SQL Server stops the running
                        // request.
                        case Attention: w.Done(0xFD, TokenWriter.DoneAttn, 0, 0); break;
                        default: throw new InvalidDataException("TDS packet type " + type + " not supported");
                    }
                    Send(w.ToArray());
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is InvalidDataException || e is EndOfStreamException)
            {
                Console.Error.WriteLine("connection closed: " + e.Message);
            }
            finally
            {
                engine?.Dispose();
                client.Close();
            }
        }

        private byte[] ReadMessage(out byte type)
        {
            type = 0;
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            while (true)
            {
                if (!ReadFully(header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!ReadFully(body, body.Length)) return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        private void Send(byte[] data)
        {
            int max = packetSize - 8, offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, data.Length - offset);
                byte[] packet = new byte[n + 8];
                packet[0] = Reply;
                packet[1] = (byte)(offset + n >= data.Length ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                // Bytes 4 and 5 of each packet header stay zero here, while SQL Server puts the
                // session's SPID there.
                packet[6] = id++;
                Array.Copy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < data.Length);
        }

        private static byte[] PreLoginReply()
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; then the terminator.
            byte[][] values = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            MemoryStream ms = new MemoryStream();
            int offset = values.Length * 5 + 1;
            for (int i = 0; i < values.Length; i++)
            {
                ms.WriteByte((byte)i);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte((byte)(values[i].Length >> 8)); ms.WriteByte((byte)values[i].Length);
                offset += values[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] v in values) ms.Write(v, 0, v.Length);
            return ms.ToArray();
        }

        private static string LoginString(byte[] m, int at)
        {
            int offset = BitConverter.ToUInt16(m, at), chars = BitConverter.ToUInt16(m, at + 2);
            return Encoding.Unicode.GetString(m, offset, chars * 2);
        }

        private bool DoLogin(byte[] m, TokenWriter w, out int size)
        {
            size = packetSize;
            // No user name or password is checked, only the packet size and database are read; SQL
            // Server authenticates the login and refuses a bad one.
            int requested = BitConverter.ToInt32(m, 8);
            string database = LoginString(m, 68);
            if (database.Length == 0) database = "master";
            try
            {
                engine = new Engine(dataDir, database, false);
            }
            catch (SqlError)
            {
                w.Message(true, 4060, 11, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database), 1);
                w.Done(0xFD, TokenWriter.DoneError, 0, 0);
                return false;
            }
            w.EnvChange(1, engine.Database, "master");
            w.Collations();
            w.LoginAck();
            size = requested >= 512 && requested <= 32767 ? requested : 4096;
            w.EnvChange(4, size.ToString(), packetSize.ToString());
            w.Done(0xFD, 0, 0, 0);
            return true;
        }

        private static int SkipAllHeaders(byte[] m)
        {
            return BitConverter.ToInt32(m, 0);
        }

        private void DoBatch(byte[] m, TokenWriter w)
        {
            int at = SkipAllHeaders(m);
            string sql = Encoding.Unicode.GetString(m, at, m.Length - at);
            engine.ExecuteBatch(sql, null, w, false);
        }

        private void DoTransaction(byte[] m, TokenWriter w)
        {
            int at = SkipAllHeaders(m);
            ushort request = BitConverter.ToUInt16(m, at);
            switch (request)
            {
                case 5:
                    engine.Begin();
                    currentTransaction = BitConverter.GetBytes(++transactionId);
                    w.EnvChangeBytes(8, currentTransaction, new byte[0]);
                    break;
                case 7:
                    engine.Commit();
                    w.EnvChangeBytes(9, new byte[0], currentTransaction);
                    break;
                case 8:
                    engine.Rollback();
                    w.EnvChangeBytes(10, new byte[0], currentTransaction);
                    break;
                // Only begin, commit and rollback are handled, without reading their isolation
                // level or name; SQL Server accepts more transaction manager requests, such as
                // save.
                default:
                    w.Message(true, 50000, 16, "Transaction request " + request + " not supported.", 1);
                    w.Done(0xFD, TokenWriter.DoneError, 0, 0);
                    return;
            }
            w.Done(0xFD, 0, 0, 0);
        }

        private void DoRpc(byte[] m, TokenWriter w)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(m), Encoding.Unicode);
            r.BaseStream.Position = SkipAllHeaders(m);
            ushort nameLength = r.ReadUInt16();
            string proc = nameLength == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                // The status byte is skipped, so output parameters are read as inputs and no value
                // comes back for them, unlike SQL Server.
                r.ReadByte();
                parameters.Add(new SqliteParameter(name, ReadValue(r) ?? DBNull.Value));
            }

            bool ok = true;
            // sp_reset_connection is accepted but resets nothing, whereas SQL Server clears the
            // session's state; other procedures get error 2812 here.
            if (proc == "#10" || proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                string sql = Convert.ToString(parameters[0].Value);
                ok = engine.ExecuteBatch(sql, parameters.GetRange(Math.Min(2, parameters.Count), Math.Max(0, parameters.Count - 2)), w, true);
            }
            else if (!proc.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase))
            {
                w.Message(true, 2812, 16, string.Format("Could not find stored procedure '{0}'.", proc), 1);
                ok = false;
            }
            w.ReturnStatus(ok ? 0 : -6);
            w.Done(0xFE, ok ? (ushort)0 : TokenWriter.DoneError, 0, 0);
        }

        /// <summary>Reads one RPC parameter: its TYPE_INFO, then its value.</summary>
        private static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            int length;
            switch (type)
            {
                case 0x26: r.ReadByte(); length = r.ReadByte(); // INTN
                    return length == 0 ? null : length == 1 ? r.ReadByte() : length == 2 ? r.ReadInt16() : length == 4 ? r.ReadInt32() : (object)r.ReadInt64();
                case 0x68: r.ReadByte(); length = r.ReadByte(); // BITN
                    return length == 0 ? null : (object)(r.ReadByte() != 0 ? 1L : 0L);
                case 0x6D: r.ReadByte(); length = r.ReadByte(); // FLTN
                    return length == 0 ? null : length == 4 ? r.ReadSingle() : (object)r.ReadDouble();
                // Money and decimal values become double here, so digits beyond double precision
                // are lost, while SQL Server keeps them exact.
                case 0x6E: r.ReadByte(); length = r.ReadByte(); // MONEYN
                    if (length == 0) return null;
                    if (length == 4) return (double)(r.ReadInt32() / 10000m);
                    long hi = r.ReadInt32(); long lo = r.ReadUInt32();
                    return (double)(((hi << 32) | lo) / 10000m);
                case 0x6A: case 0x6C: // DECIMALN, NUMERICN
                    r.ReadByte(); r.ReadByte(); byte scale = r.ReadByte(); length = r.ReadByte();
                    if (length == 0) return null;
                    bool positive = r.ReadByte() == 1;
                    BigInteger n = new BigInteger(r.ReadBytes(length - 1), true, false);
                    double d = (double)n / Math.Pow(10, scale);
                    return positive ? d : -d;
                case 0x6F: r.ReadByte(); length = r.ReadByte(); // DATETIMN
                    if (length == 0) return null;
                    DateTime dt = length == 4
                        ? new DateTime(1900, 1, 1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16())
                        : new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(Math.Round(r.ReadUInt32() / 0.3));
                    return dt.ToString(dt.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff");
                case 0x24: r.ReadByte(); length = r.ReadByte(); // GUID
                    return length == 0 ? null : new Guid(r.ReadBytes(16)).ToString();
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // (N)VARCHAR, (N)CHAR, VARBINARY, BINARY
                    ushort max = r.ReadUInt16();
                    if (type != 0xA5 && type != 0xAD) r.ReadBytes(5);
                    byte[] bytes;
                    if (max == 0xFFFF) bytes = ReadPlp(r);
                    else { ushort l = r.ReadUInt16(); bytes = l == 0xFFFF ? null : r.ReadBytes(l); }
                    if (bytes == null) return null;
                    if (type == 0xA5 || type == 0xAD) return bytes;
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
                case 0x63: case 0x23: // NTEXT, TEXT
                    r.ReadInt32(); r.ReadBytes(5);
                    length = r.ReadInt32();
                    if (length < 0) return null;
                    byte[] text = r.ReadBytes(length);
                    return type == 0x63 ? Encoding.Unicode.GetString(text) : Encoding.Latin1.GetString(text);
                default:
                    // An unlisted type ends the connection through the catch in Run, while SQL
                    // Server also accepts types such as date, datetime2 and xml.
                    throw new InvalidDataException(string.Format("RPC parameter type 0x{0:X2} not supported", type));
            }
        }

        private static byte[] ReadPlp(BinaryReader r)
        {
            ulong total = r.ReadUInt64();
            if (total == ulong.MaxValue) return null;
            MemoryStream ms = new MemoryStream();
            for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32())
                ms.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
            return ms.ToArray();
        }
    }
}
