/*
 * Keeps one TCP stream and a pair of UDP clients in static fields, so any script can send and
 * receive UTF-8 text through them. nstIN and UDPIN must hand over the connections before any send
 * or receive. TCP reads wait either five seconds or without limit, and tuusinKill closes
 * everything and clears the fields.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace System.tuusin
{
    public static class tuusin
    {
        static NetworkStream nst;//TCPのストリーム
        static UdpClient UDPsend;//UDP送信
        static UdpClient UDPreceive;//UDP受信

        public static void nstIN(NetworkStream n)
        {
            nst = n;
        }

        public static void TCPsosin(string s)//TCP送信
        {
            var b = Encoding.UTF8.GetBytes(s);
            nst.Write(b, 0, b.Length);
        }

        public static string TCPzyusi()//TCP受信（時間制限あり）
        {
            nst.ReadTimeout = 5000;
            return TCPyomu();
        }

        public static string TCPzyusinTime_NO()//TCP受信（時間制限なし）
        {
            nst.ReadTimeout = Timeout.Infinite;
            return TCPyomu();
        }

        static string TCPyomu()//1回の受信を文字列にする
        {
            var b = new byte[4096];
            // One Read returns whatever has arrived, up to 4096 bytes, so a message may come split
            // or joined with the next; a closed stream gives 0 bytes and an empty string.
            int n = nst.Read(b, 0, b.Length);
            return Encoding.UTF8.GetString(b, 0, n);
        }

        public static void TCPKILL()//TCP停止
        {
            nst?.Close();
            nst = null;
        }

        public static void UDPIN(UdpClient send, UdpClient receive)
        {
            UDPsend = send;
            UDPreceive = receive;
        }

        public static void UDPsousin(string s)//UDP送信
        {
            var b = Encoding.UTF8.GetBytes(s);
            UDPsend.Send(b, b.Length);
        }

        public static string UDPzyusin()//UDP受信
        {
            IPEndPoint ep = null;
            return Encoding.UTF8.GetString(UDPreceive.Receive(ref ep));
        }

        public static void tuusinKill()//TCPとUDPを停止
        {
            TCPKILL();
            UDPsend?.Close();
            UDPreceive?.Close();
            UDPsend = UDPreceive = null;
        }
    }
}
