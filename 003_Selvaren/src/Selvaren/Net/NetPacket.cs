using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using Selvaren.Model;
using Timing;

namespace Selvaren.Net
{
    /// <summary>
    /// One packet on the wire: Global.Start_Bytes, a Global.NetCommands byte, the fields each
    /// after a '\n', then Global.End_Bytes; text is UTF-8.
    /// </summary>
    public static class NetPacket
    {
        public static byte[] Build(byte command, params string[] fields)
        {
            StringBuilder txt = new StringBuilder(Global.Start_Bytes);
            txt.Append((char)command);
            foreach (string field in fields)
                txt.Append('\n').Append(field);
            txt.Append(Global.End_Bytes);
            return Encoding.UTF8.GetBytes(txt.ToString());
        }

        /// <summary>
        /// Reads one packet and returns what stands between its delimiters: the command as its
        /// first character, then the fields. Null when the peer closed; TimeoutException when
        /// nothing came for timeoutSeconds (0 waits for ever).
        /// </summary>
        public static string Read(Socket socket, int timeoutSeconds)
        {
            List<byte> data = new List<byte>();
            byte[] one = new byte[1];
            ElapsedTimer timer = new ElapsedTimer();
            timer.Restart();
            while (!IsComplete(data))
            {
                if (socket.Poll(100000, SelectMode.SelectRead))
                {
                    if (socket.Receive(one) == 0)
                        return null;
                    data.Add(one[0]);
                    // Bytes before a start marker are dropped.
                    if (data.Count <= Global.Start_Bytes.Length && one[0] != Global.Start_Bytes[data.Count - 1])
                        data.Clear();
                }
                else if (timeoutSeconds > 0 && timer.ElapsedSeconds() >= timeoutSeconds)
                    throw new TimeoutException();
            }
            string text = Encoding.UTF8.GetString(data.ToArray());
            return text.Substring(Global.Start_Bytes.Length, text.Length - Global.Start_Bytes.Length - Global.End_Bytes.Length);
        }

        static bool IsComplete(List<byte> data)
        {
            int n = data.Count;
            return n > Global.Start_Bytes.Length + Global.End_Bytes.Length
                && data[n - 1] == Global.End_Bytes[1] && data[n - 2] == Global.End_Bytes[0];
        }
    }
}
