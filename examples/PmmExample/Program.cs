// Example caller: writes one unit's default settings to the module, reads them back and prints
// the unit's addresses and flag word.
// Run: dotnet run --project examples/PmmExample -- <device address, e.g. 127.0.0.1:8110, or serial port>
using PMM1003Config;
using PmmProductConfigurator;
using System;
using System.IO.Ports;
using System.Net;

namespace PmmExample
{
    class Program
    {
        static void Main(string[] args)
        {
            PmmConfig config = new PmmConfig();
            PMMSERIAL unit = new PMMSERIAL();
            Func<string, string> send;
            if (IPEndPoint.TryParse(args[0], out _))
            {
                send = command => config.SendCommandEthernet(command, args[0]);
            }
            else
            {
                // Left closed: PmmConfig opens it for each exchange and closes it again.
                SerialPort port = new SerialPort(args[0], 9600) { ReadTimeout = 3000 };
                send = command => config.SendCommandSerial(command, port);
            }

            send(unit.CmdWrite_Serial);
            string reply = send(unit.CmdRead_Serial);
            if (reply == "")
            {
                Console.WriteLine("no reply");
                return;
            }
            string[] fields = reply.Split(',');
            Console.WriteLine("reply: " + reply);
            Console.WriteLine("IP address: " + string.Join(".", config.ConvertDecimalToIP(fields[11])));
            Console.WriteLine("subnet mask: " + string.Join(".", config.ConvertDecimalToIP(fields[12])));
            Console.WriteLine("gateway: " + string.Join(".", config.ConvertDecimalToIP(fields[13])));
            Console.WriteLine("flags: " + config.ConvertDecimalToBool(Convert.ToInt32(fields[fields.Length - 1])));
        }
    }
}
