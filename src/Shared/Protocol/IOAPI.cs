using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LANNOTRA
{
    //the link to a module behind a serial-to-Ethernet gateway, which passes DCON lines and Modbus frames through a TCP port
    public static class IOAPI
    {
        /// <summary>
        /// Both limits count from the one stopwatch in transfer, so the connect and the read share
        /// the same 1000 ms.
        /// </summary>
        const Int32 timeOut = 1000;//ms to wait for a reply
        const Int32 quietTime = 50;//ms of silence that ends a reply of unknown length

        //sends cmd and CR, reply is the answer without its CR; 0 on a reply
        public static Int16 doDCONCmd(CIO io, CmdDebug p, ref Int16 response, string cmd, ref string reply, ref Int16 responseTime)
        {
            Byte[] recv = new Byte[1024];
            Int16 count = 0;
            Int16 retVal = transfer(io, Encoding.ASCII.GetBytes(cmd + "\r"), recv, 0, 0x0D, ref count, ref responseTime);
            if (retVal == 0)
            {
                // The CR is counted but not returned, so "!01\r" gives a response of 3.
                response = (Int16)(count - 1);
                reply = Encoding.ASCII.GetString(recv, 0, response);
            }
            return retVal;
        }
        //sends the first sendLen bytes as a Modbus RTU (useProtocol 1) or ASCII (3) frame, the reply bytes go into recv; 0 on a reply, 1 on none or on an exception reply
        public static Int16 doModbusCmd(CIO io, CmdDebug p, Int16 sendLen, Byte[] send, ref Int16 response, Byte[] recv, ref Int16 responseTime)
        {
            Int16 retVal;
            Int16 count = 0;
            // Two spare bytes hold the RTU CRC; the ASCII frame uses only one, for its LRC.
            Byte[] frame = new Byte[sendLen + 2];
            Array.Copy(send, frame, sendLen);
            if (io.useProtocol == 3)
            {
                // The LRC is the two's complement of the byte sum, mod 256.
                Byte lrc = 0;
                for (int i = 0; i < sendLen; i++)
                    lrc -= send[i];
                frame[sendLen] = lrc;
                frame = Encoding.ASCII.GetBytes(":" + Convert.ToHexString(frame, 0, sendLen + 1) + "\r\n");
                // An ASCII reply takes two hex characters per byte, plus the colon, CR and LF.
                Byte[] line = new Byte[2 * recv.Length + 4];
                retVal = transfer(io, frame, line, 0, 0x0A, ref count, ref responseTime);
                if (retVal == 0)
                {
                    // Drops the colon and the CR LF. The reply's own LRC byte stays in data and in
                    // count.
                    Byte[] data = Convert.FromHexString(Encoding.ASCII.GetString(line, 1, count - 3));
                    data.CopyTo(recv, 0);
                    count = (Int16)data.Length;
                    // An exception reply sets the top bit of the function code.
                    if ((data[1] & 0x80) != 0)
                        retVal = 1;//an exception reply
                }
            }
            else
            {
                // CRC-16 as Modbus defines it, sent low byte first.
                UInt16 crc = 0xFFFF;
                for (int i = 0; i < sendLen; i++)
                {
                    crc ^= send[i];
                    for (int b = 0; b < 8; b++)
                        crc = (UInt16)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
                }
                frame[sendLen] = (Byte)(crc & 0xFF);
                frame[sendLen + 1] = (Byte)(crc >> 8);
                retVal = transfer(io, frame, recv, ModUtil.toModResponseLength(send, recv), 0, ref count, ref responseTime);
            }
            response = count;
            return retVal;
        }
        //sends frame to io's host and port and reads into recv: want bytes, or up to the byte end when want is 0,
        //or what arrives until the line falls quiet when want is below 0; 1 when no whole reply came, 2 when the link failed
        static Int16 transfer(CIO io, Byte[] frame, Byte[] recv, Int16 want, Byte end, ref Int16 count, ref Int16 responseTime)
        {
            // Started before connecting, so responseTime includes the connect.
            Stopwatch sw = Stopwatch.StartNew();
            Int16 retVal = 1;
            count = 0;
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    Task link = client.ConnectAsync(io.host, io.port);
                    // A refused connect faults the task, and Wait then throws AggregateException,
                    // which is also caught below.
                    if (!link.Wait(timeOut))
                        throw new SocketException((int)SocketError.TimedOut);
                    NetworkStream ns = client.GetStream();
                    ns.Write(frame, 0, frame.Length);
                    while (retVal != 0)
                    {
                        // NetworkStream rejects a time-out of zero or less, hence the floor of 1
                        // ms. Once bytes of a reply of unknown length have arrived, 50 ms of quiet
                        // ends it.
                        ns.ReadTimeout = (want < 0 && count > 0) ? quietTime : Math.Max(1, timeOut - (Int32)sw.ElapsedMilliseconds);
                        int n = ns.Read(recv, count, recv.Length - count);
                        // Either the module closed the link, or recv is full and Read got no room.
                        if (n == 0)
                            break;
                        count += (Int16)n;
                        if ((want > 0 && count >= want) || (want == 0 && recv[count - 1] == end))
                            retVal = 0;
                    }
                }
            }
            catch (IOException)
            {
                //time-out: what came so far stays in recv
            }
            catch (Exception e) when (e is SocketException || e is AggregateException)
            {
                // The connect failed or timed out, so anything in recv is not a reply.
                retVal = 2;
            }
            if (retVal == 1 && want < 0 && count > 0)
                retVal = 0;//the line fell quiet after a reply of unknown length
            responseTime = (Int16)sw.ElapsedMilliseconds;
            return retVal;
        }
    }
}
