// Stand-in for the PMM1003 module, a device that these machines lack. It keeps the fields of the
// last write frame (id 110) and answers read frames (id 111) over HTTP on a loopback address and,
// where a second argument names one, over a serial port (one end of a socat pair).
// Run: dotnet run --project stubs/PmmDevice -- 127.0.0.1:8110 [port], until Enter or Ctrl+C.
using System;
using System.IO.Ports;
using System.Net;
using System.Text;
using System.Threading;

namespace PmmDevice
{
    class Program
    {
        private static readonly object storedFieldsLock = new object();
        private static string storedFields;

        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + args[0] + "/");
            listener.Start();
            new Thread(() => ServeEthernet(listener)) { IsBackground = true }.Start();
            if (args.Length > 1)
            {
                SerialPort port = new SerialPort(args[1], 9600);
                port.Open();
                new Thread(() => ServeSerial(port)) { IsBackground = true }.Start();
            }
            Console.WriteLine("PMM1003 stand-in on http://" + args[0] + "/" + (args.Length > 1 ? " and " + args[1] : ""));
            // Without a console to read (started in the background), it runs until it is stopped.
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Gives the module's answer to one frame, or null where it gives none.
        /// </summary>
        static string Answer(string frame)
        {
            string[] parts = frame.Split(',', 2);
            string fields = parts.Length > 1 ? parts[1] : "";
            lock (storedFieldsLock)
            {
                if (parts[0] == "110")
                {
                    storedFields = fields;
                    return "110," + fields;
                }
                if (parts[0] == "111")
                {
                    return storedFields == null ? "111" : "111," + storedFields;
                }
            }
            return null;
        }

        static void ServeEthernet(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string answer = context.Request.Url.AbsolutePath == "/api" ? Answer(context.Request.QueryString["message"] ?? "") : null;
                if (answer == null)
                {
                    context.Response.StatusCode = 404;
                }
                else
                {
                    byte[] page = Encoding.UTF8.GetBytes("<html>\n<body>\n<p>\n" + answer + "\n</p>\n</body>\n</html>\n");
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(page, 0, page.Length);
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// Takes the bytes that arrive until the line has been quiet for a moment as one frame.
        /// </summary>
        static void ServeSerial(SerialPort port)
        {
            StringBuilder frame = new StringBuilder();
            while (true)
            {
                Thread.Sleep(50);
                if (port.BytesToRead > 0)
                {
                    frame.Append(port.ReadExisting());
                }
                else if (frame.Length > 0)
                {
                    string answer = Answer(frame.ToString());
                    frame.Clear();
                    if (answer != null)
                    {
                        port.Write(answer + "\n");
                    }
                }
            }
        }
    }
}
