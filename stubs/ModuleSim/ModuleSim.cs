// Stand-in for a real I/O module behind a serial-to-Ethernet gateway, a test double and not a device driver: one
// simulated module on a TCP port of this machine that keeps 32 DO, DI, alarm mode and the high and low latch bytes, and
// answers DCON lines and Modbus RTU / ASCII frames to its own address from that state (another address: no reply).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    public class ModuleSim
    {
        public string id;
        public byte address, DI, alarmMode, hiLatch, loLatch;//alarmMode S: 0 off, 1 momentary, 2 latch
        public uint DO;//DO bits 0-31, Modbus coils 0-31; DCON replies carry its low byte
        readonly TcpListener listener;

        public ModuleSim(int port, string id, byte address, byte di, byte hiLatch, byte loLatch)
        {
            this.id = id;
            this.address = address;
            DI = di;
            this.hiLatch = hiLatch;
            this.loLatch = loLatch;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(client));
                }
            });
        }

        public void Stop() => listener.Stop();

        // reads requests from one connection, answers each that is whole and for this address
        void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream ns = client.GetStream();
                List<byte> buf = new List<byte>();
                byte[] chunk = new byte[512];
                int n;
                try
                {
                    while ((n = ns.Read(chunk, 0, chunk.Length)) > 0)
                    {
                        for (int i = 0; i < n; i++)
                            buf.Add(chunk[i]);
                        byte[] req = buf.ToArray();
                        byte[] reply;
                        if (req[0] == ':')
                        {
                            if (req[req.Length - 1] != '\n')
                                continue;
                            byte[] data = Convert.FromHexString(Encoding.ASCII.GetString(req, 1, req.Length - 3));
                            int sum = 0;
                            foreach (byte b in data)
                                sum += b;
                            reply = (sum & 0xFF) == 0 ? AsciiFrame(Modbus(data[..^1])) : null;//a bad LRC goes unanswered
                        }
                        else if (req.Length >= 4 && Crc(req, req.Length) == 0)
                            reply = RtuFrame(Modbus(req[..^2]));
                        else if (req[req.Length - 1] == '\r')
                            reply = Dcon(Encoding.ASCII.GetString(req, 0, req.Length - 1));
                        else
                            continue;
                        buf.Clear();
                        if (reply != null)
                            ns.Write(reply, 0, reply.Length);
                    }
                }
                catch (Exception) { }
            }
        }

        byte[] Dcon(string cmd)
        {
            if (cmd.Length < 3 || Convert.ToByte(cmd.Substring(1, 2), 16) != address)
                return null;
            string aa = cmd.Substring(1, 2);
            string body = cmd.Substring(3);
            string reply = "?" + aa;
            if (cmd[0] == '@')
            {
                if (body == "DI")
                {
                    bool singleAI = Array.Exists(new[] { "7011", "7012", "7013", "7014", "7016" }, m => id.StartsWith(m));
                    reply = singleAI ? string.Format("!{0}{1}{2:X2}{3:X2}", aa, alarmMode, (byte)DO, DI) : string.Format("!{0}{1:X2}{2:X2}", aa, (byte)DO, DI);
                }
                else if (body.StartsWith("DO") && body.Length == 4)
                {
                    DO = Convert.ToByte(body.Substring(2), 16);
                    reply = "!" + aa;
                }
                else if (body == "EAM" || body == "EAL" || body == "DA")
                {
                    alarmMode = (byte)(body == "EAM" ? 1 : body == "EAL" ? 2 : 0);
                    reply = "!" + aa;
                }
                else if (body.StartsWith("RAO") && body.Length <= 4)
                    reply = string.Format("!{0}{1:X2}{2:X2}", aa, hiLatch, loLatch);
            }
            return Encoding.ASCII.GetBytes(reply + "\r");
        }

        static int Bit(uint value, int i) => (int)(value >> i) & 1;

        // the coil at addr, -1 where none is mapped
        int Coil(int addr)
        {
            if (DOBit(addr) >= 0) return Bit(DO, DOBit(addr));
            if (addr == 0x105) return alarmMode != 0 ? 1 : 0;
            if (addr == 0x106) return alarmMode == 2 ? 1 : 0;
            if ((addr & ~7) == 0x120 || (addr & ~7) == 0x2E0) return Bit(loLatch, addr & 7);
            if ((addr & ~7) == 0x130 || (addr & ~7) == 0x2C0) return Bit(hiLatch, addr & 7);
            return -1;
        }

        // the DO bit that the coil at addr reads and writes, -1 where it is no DO coil
        static int DOBit(int addr) => addr < 32 ? addr : addr < 0x28 ? addr - 0x20 : -1;

        void SetDO(int bit, bool on) => DO = on ? DO | 1u << bit : DO & ~(1u << bit);

        // the reply to a request of address, function and data, without its check; null for another address
        byte[] Modbus(byte[] req)
        {
            if (req[0] != address)
                return null;
            byte fn = req[1];
            if (req.Length < 6)
                return Exception(fn);
            int start = req[2] << 8 | req[3];
            int count = req[4] << 8 | req[5];
            if (fn == 1 || fn == 2)
            {
                // A count of 0 gets a reply with byte count 0 in this stub, whereas the Modbus
                // standard allows a quantity of 1 to 2000 and answers others with exception 03.
                byte[] reply = new byte[3 + (count + 7) / 8];
                reply[0] = address;
                reply[1] = fn;
                reply[2] = (byte)(reply.Length - 3);
                for (int i = 0; i < count; i++)
                {
                    int a = start + i;
                    int bit = fn == 1 ? Coil(a) : (a < 8 ? Bit(DI, a) : (a >= 0x20 && a < 0x28 ? Bit(DI, a - 0x20) : -1));
                    if (bit < 0)
                        return Exception(fn);
                    reply[3 + i / 8] |= (byte)(bit << (i % 8));
                }
                return reply;
            }
            if (fn == 3 && count == 1 && (start & ~7) == 0x2C0)
                return new byte[] { address, fn, 2, hiLatch, loLatch };
            if (fn == 5 && DOBit(start) >= 0)
            {
                // Any value but FF00 switches the bit off in this stub, whereas the Modbus
                // standard accepts only FF00 and 0000 and answers other values with exception 03.
                SetDO(DOBit(start), count == 0xFF00);
                return req[..6];
            }
            // The byte count in req[6] is not checked against count in this stub, unlike the
            // Modbus standard, which answers a mismatch with exception 03.
            if (fn == 0x0F && DOBit(start) >= 0 && DOBit(start + count - 1) >= 0)
            {
                for (int i = 0; i < count; i++)
                    SetDO(DOBit(start + i), Bit(req[7 + i / 8], i % 8) == 1);
                return req[..6];
            }
            return Exception(fn);
        }

        /// <summary>
        /// Every refused request gets exception code 01 in this stub, while the Modbus standard
        /// keeps 01 for an unsupported function and uses 02 for an address that is not mapped and
        /// 03 for a bad value.
        /// </summary>
        byte[] Exception(byte fn) => new byte[] { address, (byte)(fn | 0x80), 0x01 };

        // CRC-16 of Modbus RTU, table-free; 0 over a frame with its own CRC
        static ushort Crc(byte[] data, int len)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++)
                {
                    bool low = (crc & 1) == 1;
                    crc >>= 1;
                    if (low)
                        crc ^= 0xA001;
                }
            }
            return crc;
        }

        static byte[] RtuFrame(byte[] pdu)
        {
            if (pdu == null)
                return null;
            ushort crc = Crc(pdu, pdu.Length);
            byte[] frame = new byte[pdu.Length + 2];
            pdu.CopyTo(frame, 0);
            frame[pdu.Length] = (byte)crc;
            frame[pdu.Length + 1] = (byte)(crc >> 8);
            return frame;
        }

        static byte[] AsciiFrame(byte[] pdu)
        {
            if (pdu == null)
                return null;
            int sum = 0;
            foreach (byte b in pdu)
                sum += b;
            return Encoding.ASCII.GetBytes(":" + Convert.ToHexString(pdu) + ((-sum) & 0xFF).ToString("X2") + "\r\n");
        }

        // dotnet run --project stubs/ModuleSim -- <port> <moduleID> <address> <DI> <high latch> <low latch>, the last four in hex
        static void Main(string[] args)
        {
            ModuleSim sim = new ModuleSim(int.Parse(args[0]), args[1], Convert.ToByte(args[2], 16), Convert.ToByte(args[3], 16),
                Convert.ToByte(args[4], 16), Convert.ToByte(args[5], 16));
            sim.Start();
            Console.WriteLine("module {0} at address {1:X2} on 127.0.0.1:{2}", sim.id, sim.address, sim.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
