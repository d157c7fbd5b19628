// SQL Server stand-in (a host's stand-in, not part of the library): the part of TDS 7.4 that
// System.Data.SqlClient uses, with MARS (the SMP layer), on 127.0.0.1 only. Statements go to SqliteDatabase.
namespace SqlServerStub
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class TdsServer
    {
        private readonly TcpListener listener;

        public TdsServer(int port, string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    new Thread(() => new TdsConnection(client.GetStream(), dataFolder).Run()) { IsBackground = true }.Start();
                }
            });
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    internal sealed class TdsConnection
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private readonly Stream stream;
        private readonly string dataFolder;
        private readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
        private SqliteDatabase database;
        private long transaction;
        private byte mars;

        public TdsConnection(Stream stream, string dataFolder)
        {
            this.stream = stream;
            this.dataFolder = dataFolder;
        }

        private sealed class Session
        {
            public int Id = -1;
            public uint SendSeq, ReceivedSeq, PeerWindow;
            public bool Closed;
            public List<byte> Buffer = new List<byte>();
            public MemoryStream Message = new MemoryStream();
            public Task Work = Task.CompletedTask;
        }

        public void Run()
        {
            var plain = new Session();
            try
            {
                while (true)
                {
                    var first = ReadExactly(1)[0];
                    if (first != 0x53)
                    {
                        var header = new[] { first }.Concat(ReadExactly(7)).ToArray();
                        Feed(plain, header.Concat(ReadExactly(((header[2] << 8) | header[3]) - 8)));
                        continue;
                    }
                    var smp = ReadExactly(15);
                    int flags = smp[0], id = BitConverter.ToUInt16(smp, 1);
                    var data = ReadExactly(BitConverter.ToInt32(smp, 3) - 16);
                    uint seq = BitConverter.ToUInt32(smp, 7), window = BitConverter.ToUInt32(smp, 11);
                    Session session;
                    lock (sessions)
                    {
                        if (flags == 0x01)
                            sessions[id] = new Session { Id = id };
                        if (!sessions.TryGetValue(id, out session))
                            continue;
                        if (flags == 0x04)
                            sessions.Remove(id);
                    }
                    lock (session)
                    {
                        session.PeerWindow = Math.Max(session.PeerWindow, window);
                        session.Closed = flags == 0x04;
                        Monitor.PulseAll(session);
                    }
                    if (flags == 0x08)
                    {
                        session.ReceivedSeq = seq;
                        WriteSmp(session, 0x02, new byte[0]);
                        Feed(session, data);
                    }
                }
            }
            catch (Exception)
            {
                stream.Dispose();
            }
        }

        private byte[] ReadExactly(int count)
        {
            var data = new byte[count];
            stream.ReadExactly(data, 0, count);
            return data;
        }

        // Reassembles TDS packets into messages; SMP sessions handle theirs in order on a task of their own.
        private void Feed(Session session, IEnumerable<byte> data)
        {
            session.Buffer.AddRange(data);
            while (session.Buffer.Count >= 8 && session.Buffer.Count >= ((session.Buffer[2] << 8) | session.Buffer[3]))
            {
                var length = (session.Buffer[2] << 8) | session.Buffer[3];
                var packet = session.Buffer.GetRange(0, length).ToArray();
                session.Buffer.RemoveRange(0, length);
                session.Message.Write(packet, 8, length - 8);
                if ((packet[1] & 0x01) == 0)
                    continue;
                var message = session.Message.ToArray();
                session.Message = new MemoryStream();
                if (session.Id < 0)
                    Handle(session, packet[0], message);
                else
                    session.Work = session.Work.ContinueWith(_ => Handle(session, packet[0], message));
            }
        }

        private void Handle(Session session, byte type, byte[] message)
        {
            var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            var reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            if (type == 18)
                PreLogin(reply, message);
            else if (type == 16)
                Login(reply, message);
            else if (type == 6)
                Done(reply, 0xFD, 0x0020, 0, 0);
            else
            {
                reader.BaseStream.Position = reader.ReadUInt32();
                if (type == 14)
                    Transaction(reply, reader.ReadUInt16());
                else
                    Request(reply, reader, type == 3);
            }
            Send(session, ((MemoryStream)reply.BaseStream).ToArray());
        }

        private void PreLogin(BinaryWriter reply, byte[] message)
        {
            for (var i = 0; message[i] != 0xFF; i += 5)
            {
                if (message[i] == 4)
                    mars = message[(message[i + 1] << 8) | message[i + 2]];
            }
            // VERSION 11.0.2100, ENCRYPTION not supported, INSTOPT matched, MARS as asked.
            reply.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 11, 0, 0x08, 0x34, 0, 0, 2, 0, mars });
        }

        private void Login(BinaryWriter reply, byte[] message)
        {
            // The user name and password are never read, so any login succeeds, whereas SQL Server
            // checks them.
            var name = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), BitConverter.ToUInt16(message, 70) * 2);
            // An empty database name becomes master, whereas SQL Server uses the login's default
            // database.
            name = name.Length == 0 ? "master" : name;
            // A name that has no file gets a new one, whereas SQL Server refuses a login to a
            // database that does not exist.
            database = new SqliteDatabase(Path.Combine(dataFolder, name + ".db"));
            EnvChange(reply, 1, Encoding.Unicode.GetBytes(name), Encoding.Unicode.GetBytes("master"), true);
            EnvChange(reply, 7, Collation, new byte[0], false);
            Token(reply, 0xAD, w =>
            {
                w.Write(new byte[] { 1, 0x74, 0x00, 0x00, 0x04 });
                BVarChar(w, "SQL Server stand-in");
                w.Write(new byte[] { 11, 0, 0x08, 0x34 });
            });
            Done(reply, 0xFD, 0, 0, 0);
        }

        private void Transaction(BinaryWriter reply, ushort request)
        {
            var descriptor = BitConverter.GetBytes(transaction);
            try
            {
                // Only the request type is read, so the isolation level in a begin request is
                // ignored, whereas SQL Server applies it.
                if (request == 5)
                {
                    database.Execute("BEGIN", null);
                    descriptor = BitConverter.GetBytes(++transaction);
                    EnvChange(reply, 8, descriptor, new byte[0], false);
                }
                else
                {
                    database.Execute(request == 7 ? "COMMIT" : "ROLLBACK", null);
                    EnvChange(reply, (byte)(request == 7 ? 9 : 10), new byte[0], descriptor, false);
                }
                Done(reply, 0xFD, 0, 0, 0);
            }
            catch (Exception e)
            {
                Error(reply, e.Message, 0xFD);
            }
        }

        // A SQL batch, or an RPC: sp_executesql (statement, declarations, then the parameters) or a procedure by name.
        private void Request(BinaryWriter reply, BinaryReader reader, bool rpc)
        {
            var doneToken = (byte)(rpc ? 0xFF : 0xFD);
            try
            {
                List<SqliteDatabase.Result> results;
                if (!rpc)
                    results = database.Execute(Encoding.Unicode.GetString(reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position))), null);
                else
                {
                    var nameLength = reader.ReadUInt16();
                    var procedure = nameLength == 0xFFFF ? reader.ReadUInt16().ToString() : Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
                    reader.ReadUInt16();
                    var values = new List<KeyValuePair<string, object>>();
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        var name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                        reader.ReadByte();
                        values.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
                    }
                    results = procedure == "10"
                        ? database.Execute((string)values[0].Value, values.Skip(2))
                        : database.Call(procedure, values);
                }
                foreach (var result in results)
                {
                    if (result.Names != null)
                        Rows(reply, result);
                    Done(reply, doneToken, 0x0011, (ushort)(result.Names != null ? 0xC1 : 0xC3), result.Count);
                }
                Done(reply, (byte)(rpc ? 0xFE : 0xFD), 0, 0, 0);
            }
            catch (Exception e)
            {
                Error(reply, e.Message, (byte)(rpc ? 0xFE : 0xFD));
            }
        }

        private static object ReadValue(BinaryReader reader)
        {
            var type = reader.ReadByte();
            if (type == 0x26 || type == 0x68 || type == 0x6D)
            {
                reader.ReadByte();
                var bytes = reader.ReadBytes(reader.ReadByte());
                if (bytes.Length == 0)
                    return null;
                if (type == 0x6D)
                    return bytes.Length == 4 ? BitConverter.ToSingle(bytes) : BitConverter.ToDouble(bytes);
                return bytes.Length == 1 ? bytes[0] : bytes.Length == 2 ? BitConverter.ToInt16(bytes) : bytes.Length == 4 ? BitConverter.ToInt32(bytes) : BitConverter.ToInt64(bytes);
            }
            // Only the integer, float, bit, nvarchar and varbinary parameter types are read;
            // others such as datetime or decimal throw here, whereas SQL Server accepts them.
            if (type != 0xE7 && type != 0xA5)
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by the stand-in.");
            var max = reader.ReadUInt16();
            if (type == 0xE7)
                reader.ReadBytes(5);
            var data = new MemoryStream();
            if (max != 0xFFFF)
            {
                var length = reader.ReadUInt16();
                if (length == 0xFFFF)
                    return null;
                data.Write(reader.ReadBytes(length));
            }
            else if (reader.ReadUInt64() == ulong.MaxValue)
                return null;
            else
            {
                for (uint chunk; (chunk = reader.ReadUInt32()) != 0;)
                    data.Write(reader.ReadBytes((int)chunk));
            }
            return type == 0xE7 ? Encoding.Unicode.GetString(data.ToArray()) : data.ToArray();
        }

        private static void Rows(BinaryWriter reply, SqliteDatabase.Result result)
        {
            reply.Write((byte)0x81);
            reply.Write((ushort)result.Names.Length);
            for (var i = 0; i < result.Names.Length; i++)
            {
                reply.Write(0u);
                reply.Write((ushort)0x0001);
                // Every nvarchar and varbinary column is announced with the max length, whatever
                // it holds, whereas SQL Server sends the column's declared length.
                switch (result.Types[i])
                {
                    case "bigint": reply.Write(new byte[] { 0x26, 8 }); break;
                    case "int": reply.Write(new byte[] { 0x26, 4 }); break;
                    case "bit": reply.Write(new byte[] { 0x68, 1 }); break;
                    case "float": reply.Write(new byte[] { 0x6D, 8 }); break;
                    case "varbinary": reply.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                    default: reply.Write(new byte[] { 0xE7, 0xFF, 0xFF }); reply.Write(Collation); break;
                }
                BVarChar(reply, result.Names[i]);
            }
            foreach (var row in result.Rows)
            {
                reply.Write((byte)0xD1);
                for (var i = 0; i < row.Length; i++)
                {
                    var value = row[i];
                    var type = result.Types[i];
                    if (type == "nvarchar" || type == "varbinary")
                    {
                        var bytes = value == null ? null : value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                        reply.Write(bytes == null ? ulong.MaxValue : (ulong)bytes.Length);
                        if (bytes?.Length > 0)
                        {
                            reply.Write(bytes.Length);
                            reply.Write(bytes);
                        }
                        if (bytes != null)
                            reply.Write(0);
                    }
                    else if (value == null)
                        reply.Write((byte)0);
                    else if (type == "bigint" || type == "int")
                    {
                        var number = Convert.ToInt64(value);
                        reply.Write((byte)(type == "int" ? 4 : 8));
                        reply.Write(type == "int" ? BitConverter.GetBytes((int)number) : BitConverter.GetBytes(number));
                    }
                    else if (type == "bit")
                    {
                        reply.Write((byte)1);
                        reply.Write((byte)(Convert.ToInt64(value) != 0 ? 1 : 0));
                    }
                    else
                    {
                        reply.Write((byte)8);
                        reply.Write(Convert.ToDouble(value));
                    }
                }
            }
        }

        private static void Done(BinaryWriter reply, byte token, ushort status, ushort command, long count)
        {
            reply.Write(token);
            reply.Write(status);
            reply.Write(command);
            reply.Write(count);
        }

        private static void Error(BinaryWriter reply, string message, byte doneToken)
        {
            Token(reply, 0xAA, w =>
            {
                // Every error carries the same number, 50000, and the same fixed state and class,
                // whereas SQL Server sends the number and class of the actual failure.
                w.Write(50000);
                w.Write(new byte[] { 1, 16 });
                w.Write((ushort)message.Length);
                w.Write(Encoding.Unicode.GetBytes(message));
                BVarChar(w, "stand-in");
                BVarChar(w, "");
                w.Write(1);
            });
            Done(reply, doneToken, 0x0002, 0, 0);
        }

        private static void EnvChange(BinaryWriter reply, byte type, byte[] newValue, byte[] oldValue, bool text)
        {
            Token(reply, 0xE3, w =>
            {
                w.Write(type);
                w.Write((byte)(text ? newValue.Length / 2 : newValue.Length));
                w.Write(newValue);
                w.Write((byte)(text ? oldValue.Length / 2 : oldValue.Length));
                w.Write(oldValue);
            });
        }

        private static void Token(BinaryWriter reply, byte token, Action<BinaryWriter> body)
        {
            var content = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            body(content);
            var bytes = ((MemoryStream)content.BaseStream).ToArray();
            reply.Write(token);
            reply.Write((ushort)bytes.Length);
            reply.Write(bytes);
        }

        private static void BVarChar(BinaryWriter writer, string value)
        {
            writer.Write((byte)value.Length);
            writer.Write(Encoding.Unicode.GetBytes(value));
        }

        // Splits a reply into packets of 4096 bytes; on an SMP session each waits for the client's window.
        private void Send(Session session, byte[] reply)
        {
            // The packet size the client asked for at login is ignored, whereas SQL Server uses
            // the size agreed there.
            for (var offset = 0; offset == 0 || offset < reply.Length; offset += 4088)
            {
                var length = Math.Min(4088, reply.Length - offset);
                var packet = new byte[length + 8];
                packet[0] = 4;
                packet[1] = (byte)(offset + length >= reply.Length ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = 1;
                Array.Copy(reply, offset, packet, 8, length);
                if (session.Id < 0)
                {
                    lock (stream)
                    {
                        stream.Write(packet);
                    }
                    continue;
                }
                lock (session)
                {
                    while (session.SendSeq + 1 > session.PeerWindow && !session.Closed)
                        Monitor.Wait(session);
                    session.SendSeq++;
                }
                WriteSmp(session, 0x08, packet);
            }
        }

        private void WriteSmp(Session session, byte flags, byte[] data)
        {
            var header = new byte[16];
            header[0] = 0x53;
            header[1] = flags;
            BitConverter.GetBytes((ushort)session.Id).CopyTo(header, 2);
            BitConverter.GetBytes(16 + data.Length).CopyTo(header, 4);
            BitConverter.GetBytes(session.SendSeq).CopyTo(header, 8);
            BitConverter.GetBytes(session.ReceivedSeq + 64).CopyTo(header, 12);
            lock (stream)
            {
                stream.Write(header);
                stream.Write(data);
            }
        }
    }
}
