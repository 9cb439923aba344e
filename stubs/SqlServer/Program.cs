// Stand-in for SQL Server, which can't be had here: it answers the TDS 7.4 that
// System.Data.SqlClient speaks on 127.0.0.1:1433 and runs each statement unchanged on PostgreSQL
// through Npgsql (compat.sql gives PostgreSQL the T-SQL that the program uses). Every column comes
// back as NVARCHAR text. Any login is accepted: no sign-in is rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SqlServer
{
    public static class Program
    {
        const int PacketSize = 4096;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static NpgsqlDataSource database;

        /// <summary>
        /// args[0]: the Npgsql connection string of the database behind the stand-in.
        /// </summary>
        public static void Main(string[] args)
        {
            database = NpgsqlDataSource.Create(args[0]);
            var listener = new TcpListener(IPAddress.Loopback, 1433);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:1433");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] request;
                    while ((request = ReadMessage(stream, out type)) != null)
                    {
                        var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        switch (type)
                        {
                            case 0x12: PreLogin(reply); break;
                            // The login record is never read: user, password and database are all
                            // ignored and a LOGINACK always follows, where SQL Server checks them
                            // and may answer with an error instead.
                            case 0x10: LoginAck(reply); break;
                            case 0x01: Run(reply, BatchText(request), null); break;
                            case 0x03: Rpc(reply, request); break;
                            // Any other message type, such as an attention or a transaction
                            // manager request, gets a bare DONE and nothing is carried out, unlike
                            // SQL Server, which cancels the running batch or begins and ends
                            // transactions.
                            default: Done(reply, 0, 0, 0); break;
                        }
                        Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Reads packets until one carries the end-of-message bit; null when the client has gone.
        /// </summary>
        static byte[] ReadMessage(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(stream, header, 8)) { return null; }
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(stream, body, body.Length)) { return null; }
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) { return message.ToArray(); }
            }
        }

        static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(buffer, read, count - read)) == 0) { return false; }
            }
            return true;
        }

        static void Send(Stream stream, byte[] reply)
        {
            byte id = 1;
            int offset = 0;
            do
            {
                int length = Math.Min(PacketSize - 8, reply.Length - offset);
                bool last = offset + length == reply.Length;
                var packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = id++;
                Buffer.BlockCopy(reply, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            } while (offset < reply.Length);
        }

        /// <summary>
        /// VERSION and ENCRYPTION (not supported), so that the client sends its login without TLS.
        /// </summary>
        static void PreLogin(BinaryWriter w)
        {
            w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF });
            w.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02 });
        }

        static void LoginAck(BinaryWriter w)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)8);
            w.Write((byte)7);
            w.Write((byte)Collation.Length);
            w.Write(Collation);
            w.Write((byte)0);

            const string name = "SQL Server stand-in";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + name.Length * 2 + 4));
            w.Write((byte)0x01);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(w, name);
            w.Write(new byte[] { 15, 0, 7, 208 });
            Done(w, 0, 0, 0);
        }

        /// <summary>
        /// A batch is ALL_HEADERS, whose first 4 bytes give its own length, then the statement.
        /// </summary>
        static string BatchText(byte[] request)
        {
            int skip = BitConverter.ToInt32(request, 0);
            return Encoding.Unicode.GetString(request, skip, request.Length - skip);
        }

        /// <summary>
        /// sp_executesql: the statement, its declarations, then one NVARCHAR value per parameter.
        /// </summary>
        static void Rpc(BinaryWriter reply, byte[] request)
        {
            var r = new BinaryReader(new MemoryStream(request), Encoding.Unicode);
            r.BaseStream.Position = r.ReadInt32();
            r.ReadUInt16();     // 0xFFFF: a proc id follows
            r.ReadUInt16();     // proc id 10, sp_executesql
            r.ReadUInt16();     // option flags
            string statement = null;
            var parameters = new List<NpgsqlParameter>();
            for (int index = 0; r.BaseStream.Position < request.Length; index++)
            {
                string name = new string(r.ReadChars(r.ReadByte()));
                r.ReadByte();   // status
                byte typeId = r.ReadByte();
                if (typeId != 0xE7)
                {
                    Error(reply, string.Format("The stand-in takes NVARCHAR parameters only, not type 0x{0:X2}.", typeId));
                    return;
                }
                r.ReadUInt16(); // max length
                r.ReadBytes(5); // collation
                ushort length = r.ReadUInt16();
                string value = length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
                if (index == 0) { statement = value; }
                else if (index > 1) { parameters.Add(new NpgsqlParameter(name, (object)value ?? DBNull.Value)); }
            }
            Run(reply, statement, parameters);
        }

        /// <summary>
        /// Runs one statement and writes its result sets, or an ERROR token if PostgreSQL rejects it.
        /// </summary>
        static void Run(BinaryWriter reply, string sql, List<NpgsqlParameter> parameters)
        {
            var start = reply.BaseStream.Position;
            try
            {
                // Each statement opens its own pooled PostgreSQL connection, so temp tables, SET
                // options and open transactions do not carry from one batch to the next as they do
                // within a SQL Server session.
                using (var connection = database.OpenConnection())
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    if (parameters != null) { command.Parameters.AddRange(parameters.ToArray()); }
                    using (var reader = command.ExecuteReader())
                    {
                        bool more;
                        do
                        {
                            long rows = 0;
                            if (reader.FieldCount > 0)
                            {
                                ColumnMetadata(reply, reader);
                                while (reader.Read())
                                {
                                    Row(reply, reader);
                                    rows++;
                                }
                            }
                            else
                            {
                                rows = Math.Max(reader.RecordsAffected, 0);
                            }
                            more = reader.NextResult();
                            // Each result set is tagged with command 0xC1 and the count bit 0x10,
                            // whatever the statement was, where SQL Server names the actual
                            // command, such as INSERT or UPDATE.
                            Done(reply, (ushort)(0x0010 | (more ? 0x0001 : 0)), 0xC1, rows);
                        } while (more);
                    }
                }
            }
            catch (Exception e)
            {
                reply.BaseStream.SetLength(start);
                reply.BaseStream.Position = start;
                Error(reply, e.Message);
            }
        }

        static void ColumnMetadata(BinaryWriter w, NpgsqlDataReader reader)
        {
            w.Write((byte)0x81);
            w.Write((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                w.Write(0);                 // user type
                w.Write((ushort)0x0001);    // flags: nullable
                w.Write((byte)0xE7);        // NVARCHAR
                w.Write((ushort)8000);
                w.Write(Collation);
                BVarChar(w, reader.GetName(i));
            }
        }

        static void Row(BinaryWriter w, NpgsqlDataReader reader)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i))
                {
                    w.Write((ushort)0xFFFF);
                    continue;
                }
                var text = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                w.Write((ushort)text.Length);
                w.Write(text);
            }
        }

        static void Error(BinaryWriter w, string message)
        {
            const string server = "127.0.0.1";
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            // Every failure goes out as error 50000, state 1, class 16 with PostgreSQL's message
            // text, rather than the number and severity SQL Server would give for that error.
            w.Write(50000);
            w.Write((byte)1);   // state
            w.Write((byte)16);  // class
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(w, server);
            BVarChar(w, "");
            w.Write(1);         // line
            Done(w, 0x0002, 0, 0);
        }

        static void Done(BinaryWriter w, ushort status, ushort command, long rows)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write(command);
            w.Write(rows);
        }

        static void BVarChar(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }
    }
}
