// Part of the SQL Server stand-in: one client connection. PRELOGIN (no encryption), LOGIN7 (its database, user and
// password open a MariaDB session with sql_mode MSSQL), SQL batches, RPC (sp_executesql and procedures by name),
// transaction manager requests; results, row counts and errors go back as TDS tokens.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace SqlServerStandIn
{
    public class TdsSession
    {
        const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;
        const ushort CommandSelect = 0xC1;

        readonly TcpClient client;
        readonly string mysqlHost;
        readonly uint mysqlPort;
        NetworkStream stream;
        MySqlConnection mysql;
        MySqlTransaction transaction;
        long transactionId;
        int packetSize = 4096;
        byte packetId;

        public TdsSession(TcpClient client, string mysqlHost, uint mysqlPort)
        {
            this.client = client;
            this.mysqlHost = mysqlHost;
            this.mysqlPort = mysqlPort;
        }

        public void Run()
        {
            try
            {
                using (client)
                {
                    stream = client.GetStream();
                    byte type, status;
                    byte[] message;
                    while ((message = ReadMessage(out type, out status)) != null)
                    {
                        // Bits 0x08 and 0x10 ask for a connection reset; here both only roll back
                        // an open transaction, while SQL Server resets the session and keeps the
                        // transaction for 0x10.
                        if ((status & 0x18) != 0) EndTransaction(false);
                        // Each request is answered before the next message is read, so Attention
                        // only gets its acknowledgement; SQL Server first cancels the running
                        // request.
                        if (type == PreLogin) Send(PreLoginReply());
                        else if (type == Login7) { if (!Login(message)) return; }
                        else if (type == SqlBatch) Send(Execute(Text(message, SkipHeaders(message)), null, false));
                        else if (type == Rpc) Send(RemoteCall(message));
                        else if (type == TransactionManager) Send(TransactionRequest(message));
                        else if (type == Attention) Send(new TdsWriter().Done(TdsWriter.TokenDone, TdsWriter.DoneAttention, 0, 0).ToArray());
                        else throw new NotSupportedException("TDS packet type " + type);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            finally
            {
                if (mysql != null) mysql.Dispose();
            }
        }

        #region packets

        byte[] ReadMessage(out byte type, out byte status)
        {
            var message = new MemoryStream();
            type = status = 0;
            do
            {
                byte[] header = ReadExactly(8);
                if (header == null) return null;
                type = header[0];
                status = header[1];
                int length = (header[2] << 8) | header[3];
                byte[] body = ReadExactly(length - 8);
                if (body == null) return null;
                message.Write(body, 0, body.Length);
            } while ((status & 0x01) == 0);
            return message.ToArray();
        }

        byte[] ReadExactly(int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return data;
        }

        void Send(byte[] payload)
        {
            int chunk = packetSize - 8;
            for (int offset = 0; offset == 0 || offset < payload.Length; offset += chunk)
            {
                int length = Math.Min(chunk, payload.Length - offset);
                bool last = offset + length >= payload.Length;
                // Bytes 4 and 5 carry SPID 0x0034 for every session, where SQL Server sends the
                // session's own id.
                var header = new byte[] { Reply, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0x34, packetId++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(payload, offset, length);
            }
            stream.Flush();
        }

        static int SkipHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        static string Text(byte[] message, int offset)
        {
            return Encoding.Unicode.GetString(message, offset, message.Length - offset);
        }

        #endregion

        #region login

        static byte[] PreLoginReply()
        {
            // VERSION 15.0.2000, ENCRYPTION not supported, INSTOPT, THREADID (empty), MARS off
            var options = new[] { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var w = new TdsWriter();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Byte(i).Byte(offset >> 8).Byte(offset).Byte(options[i].Length >> 8).Byte(options[i].Length);
                offset += options[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] option in options) w.Bytes(option);
            return w.ToArray();
        }

        bool Login(byte[] m)
        {
            Func<int, string> field = at => Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
            string user = field(40), database = field(68);
            byte[] pwd = new byte[BitConverter.ToUInt16(m, 46) * 2];
            Array.Copy(m, BitConverter.ToUInt16(m, 44), pwd, 0, pwd.Length);
            for (int i = 0; i < pwd.Length; i++)
            {
                int b = pwd[i] ^ 0xA5;
                pwd[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(m, 8)));

            var w = new TdsWriter();
            try
            {
                var cs = new MySqlConnectionStringBuilder
                {
                    Server = mysqlHost,
                    Port = mysqlPort,
                    UserID = user,
                    Password = Encoding.Unicode.GetString(pwd),
                    Database = database,
                    CharacterSet = "utf8mb4",
                    SslMode = MySqlSslMode.None,
                    ConvertZeroDateTime = true,
                    AllowUserVariables = true
                };
                mysql = new MySqlConnection(cs.ConnectionString);
                mysql.Open();
                new MySqlCommand("SET SESSION sql_mode='MSSQL,STRICT_TRANS_TABLES'", mysql).ExecuteNonQuery();
            }
            catch (MySqlException ex)
            {
                w.Error(18456, "Login failed for user '" + user + "'. " + ex.Message).Done(TdsWriter.TokenDone, TdsWriter.DoneError, 0, 0);
                Send(w.ToArray());
                return false;
            }
            w.EnvChange(1, database, "master");
            w.EnvChange(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[0]);
            w.EnvChange(2, "us_english", "");
            w.EnvChange(4, packetSize.ToString(), "4096");
            // LOGINACK always reports TDS 7.4 and version 15.0.2000, whatever the client's LOGIN7
            // asked for.
            w.Token(0xAD, t => t.Byte(1).Bytes(new byte[] { 0x74, 0, 0, 4 }).BVarChar("Microsoft SQL Server").Bytes(new byte[] { 15, 0, 0x07, 0xD0 }));
            w.Done(TdsWriter.TokenDone, 0, 0, 0);
            Send(w.ToArray());
            return true;
        }

        #endregion

        #region requests

        byte[] RemoteCall(byte[] m)
        {
            var reader = new TdsParamReader(m, SkipHeaders(m));
            string name = reader.ProcName();
            reader.UShort();
            var parameters = new List<MySqlParameter>();
            while (!reader.End) parameters.Add(reader.Parameter());

            // The reader stops at the 0xFF or 0x80 batch separator, so only the first RPC of a
            // batch runs; SQL Server runs each call.
            if (name == "sp_executesql")
            {
                string sql = (string)parameters[0].Value;
                parameters.RemoveRange(0, Math.Min(2, parameters.Count));
                return Execute(sql, parameters, true);
            }
            // Procedures sent by id other than sp_executesql, such as sp_prepare or sp_execute,
            // are looked up on MariaDB as sp_id plus the number.
            var cmd = new MySqlCommand(name, mysql, transaction) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddRange(parameters.ToArray());
            return Execute(cmd, true);
        }

        byte[] TransactionRequest(byte[] m)
        {
            int at = SkipHeaders(m);
            int request = BitConverter.ToUInt16(m, at);
            var w = new TdsWriter();
            byte[] id = BitConverter.GetBytes(transactionId);
            // Only begin (5), commit (7) and rollback (8) are handled; save and DTC requests get
            // error 40000, and the isolation level and transaction name in the request are not
            // read.
            if (request == 5)
            {
                transaction = mysql.BeginTransaction();
                id = BitConverter.GetBytes(++transactionId);
                w.EnvChange(8, id, new byte[0]);
            }
            else if (request == 7 || request == 8)
            {
                EndTransaction(request == 7);
                w.EnvChange((byte)(request == 7 ? 9 : 10), new byte[0], id);
            }
            else
                w.Error(40000, "transaction request " + request + " is not supported by the stand-in");
            return w.Done(TdsWriter.TokenDone, 0, 0, 0).ToArray();
        }

        void EndTransaction(bool commit)
        {
            if (transaction == null) return;
            if (commit) transaction.Commit();
            else transaction.Rollback();
            transaction = null;
        }

        byte[] Execute(string sql, List<MySqlParameter> parameters, bool inProc)
        {
            var cmd = new MySqlCommand(ToMariaDb(sql), mysql, transaction);
            if (parameters != null) cmd.Parameters.AddRange(parameters.ToArray());
            return Execute(cmd, inProc);
        }

        /// <summary>
        /// Runs the command on MariaDB; each result set, row count and error becomes TDS tokens.
        /// </summary>
        byte[] Execute(MySqlCommand cmd, bool inProc)
        {
            var w = new TdsWriter();
            byte done = inProc ? TdsWriter.TokenDoneInProc : TdsWriter.TokenDone;
            try
            {
                bool results = false;
                int affected;
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount == 0) continue;
                        results = true;
                        var columns = TdsColumn.Describe(reader);
                        w.Byte(0x81).UShort(columns.Length);
                        foreach (TdsColumn column in columns) column.WriteMetadata(w);
                        long rows = 0;
                        while (reader.Read())
                        {
                            w.Byte(0xD1);
                            for (int i = 0; i < columns.Length; i++) columns[i].WriteValue(w, reader.GetValue(i));
                            rows++;
                        }
                        w.Done(done, TdsWriter.DoneMore | TdsWriter.DoneCount, CommandSelect, rows);
                    } while (reader.NextResult());
                    affected = reader.RecordsAffected;
                }
                if (!results || affected > 0) w.Done(done, TdsWriter.DoneMore | TdsWriter.DoneCount, 0, Math.Max(0, affected));
                // RETURNSTATUS is always 0 and no RETURNVALUE tokens are sent, so output
                // parameters and a procedure's return value never reach the client.
                if (inProc) w.Byte(0x79).Int(0).Done(TdsWriter.TokenDoneProc, 0, 0, 0);
                else w.Done(TdsWriter.TokenDone, 0, 0, 0);
            }
            catch (MySqlException ex)
            {
                // MariaDB's error numbers go out as SQL Server error numbers; only zero is
                // replaced, by 50000.
                w.Error(ex.Number == 0 ? 50000 : ex.Number, ex.Message);
                w.Done(inProc ? TdsWriter.TokenDoneProc : TdsWriter.TokenDone, TdsWriter.DoneError, 0, 0);
            }
            return w.ToArray();
        }

        /// <summary>
        /// The smallest rewrites for what MariaDB does not know: getdate(), select top N, master..sysdatabases,
        /// [db]..sysobjects (the tables of another database).
        /// </summary>
        public static string ToMariaDb(string sql)
        {
            sql = Regex.Replace(sql, @"\bgetdate\s*\(\s*\)", "now()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bmaster\.\.sysdatabases\b", "master.sysdatabases", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\[([^\]]+)\]\.\.sysobjects\b", m => "(select TABLE_NAME name, if(TABLE_TYPE = 'VIEW', 'V', 'U') xtype from information_schema.TABLES where TABLE_SCHEMA = '"
                + m.Groups[1].Value.Replace("'", "''") + "') sysobjects", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success) sql = "select " + sql.Substring(top.Length) + " limit " + top.Groups[1].Value;
            return sql;
        }

        #endregion
    }
}
