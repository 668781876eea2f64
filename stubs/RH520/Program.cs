// Stand-in for the RH520 meter, a device: it opens a COM port with the meter's settings, waits
// until the other side raises DTR, sends each line of a readings file ended by "\n" with a short
// pause between lines, and closes. It makes up no readings of its own.
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace RH520
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: RH520 <port> <readings file>");
                return 1;
            }

            string[] lines = File.ReadAllLines(args[1]);

            using (SerialPort sp = new SerialPort(args[0], 57600, Parity.None, 8, StopBits.One))
            {
                sp.Handshake = Handshake.None;
                sp.NewLine = "\n";
                sp.Open();

                Console.WriteLine("Waiting for DTR on " + args[0] + "...");
                while (!sp.DsrHolding)
                {
                    Thread.Sleep(100);
                }

                foreach (string line in lines)
                {
                    sp.WriteLine(line);
                    Thread.Sleep(100);
                }

                Console.WriteLine(lines.Length + " lines sent.");
            }

            return 0;
        }
    }
}
