/*
 * Runs PmmConfig's Ethernet and serial senders against the PmmDevice program, started as a child
 * process and reached on a free loopback port or through a socat pair of pseudo-terminals. Each
 * link writes the default settings frame and reads it back: the device echoes a 110 write and
 * answers a 111 read with the fields it stored. Frames the device does not answer, and an address
 * with nothing listening, are expected to give an empty string. Every started process is killed in
 * a finally block, so a failed assertion leaves nothing running.
 */
using PMM1003Config;
using PmmProductConfigurator;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace PmmProductConfigurator.Tests
{
    /// <summary>
    /// Talks to the module's stand-in (stubs/PmmDevice) over Ethernet on a free loopback port, and
    /// over serial through a socat pair of virtual ports.
    /// </summary>
    public class ModuleLinkTests
    {
        private readonly PmmConfig config = new PmmConfig();

        [Fact]
        public void EthernetWritesAndReadsTheDefaultFrames()
        {
            string address = "127.0.0.1:" + FreePort();
            using (Process device = StartDevice(address))
            {
                try
                {
                    AssertDefaultExchange(command => config.SendCommandEthernet(command, address));
                    // The device has no answer for id 999 and replies with status 404.
                    Assert.Equal("", config.SendCommandEthernet("999,000", address));
                    // A second free port has no listener, so the connection itself fails.
                    Assert.Equal("", config.SendCommandEthernet("111,000,000", "127.0.0.1:" + FreePort()));
                }
                finally
                {
                    // The device runs under the dotnet host, so the whole process tree is killed.
                    device.Kill(true);
                }
            }
        }

        [Fact]
        public void SerialWritesAndReadsTheDefaultFramesThroughClosedAndOpenPorts()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string hostEnd = Path.Combine(folder, "ttyPMM");
            string deviceEnd = Path.Combine(folder, "ttyDEV");
            // socat links two raw pseudo-terminals with echo off; what is written to one end is
            // read at the other, and each end appears at a path in the temp folder.
            using (Process pair = Process.Start("socat", "pty,raw,echo=0,link=" + hostEnd + " pty,raw,echo=0,link=" + deviceEnd))
            {
                Process device = null;
                try
                {
                    // Waits at most 100 × 50 ms = 5 s for both links to appear.
                    for (int i = 0; i < 100 && !(File.Exists(hostEnd) && File.Exists(deviceEnd)); i++)
                    {
                        Thread.Sleep(50);
                    }
                    // The device always takes an HTTP address first, so it gets an unused one even
                    // though only the serial end is used here.
                    device = StartDevice("127.0.0.1:" + FreePort(), deviceEnd);
                    using (SerialPort port = new SerialPort(hostEnd, 9600) { ReadTimeout = 2000 })
                    {
                        // No answer: the port opened for the exchange is closed again.
                        Assert.Equal("", config.SendCommandSerial("999,000", port));
                        Assert.False(port.IsOpen);

                        AssertDefaultExchange(command => config.SendCommandSerial(command, port));
                        Assert.False(port.IsOpen);

                        // A port that is already open is used as it is and left open after the
                        // exchange.
                        port.Open();
                        AssertDefaultExchange(command => config.SendCommandSerial(command, port));
                        Assert.True(port.IsOpen);
                    }
                }
                finally
                {
                    // device is still null if waiting for the links or starting the device threw.
                    device?.Kill(true);
                    device?.Dispose();
                    pair.Kill(true);
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Writes the default settings, then reads them back.
        /// </summary>
        private static void AssertDefaultExchange(Func<string, string> send)
        {
            PMMSERIAL unit = new PMMSERIAL();
            // Takes what follows the "110," id, since the read reply carries the same fields under
            // id 111.
            string fields = unit.CmdWrite_Serial.Substring("110,".Length);
            Assert.Equal("110," + fields, send(unit.CmdWrite_Serial));
            Assert.Equal("111," + fields, send(unit.CmdRead_Serial));
        }

        private static int FreePort()
        {
            // Port 0 makes the system pick a free port; the listener is stopped so that the device
            // can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts the stand-in and waits for the line that says it is listening.
        /// </summary>
        private static Process StartDevice(params string[] args)
        {
            // With stdin redirected, the device's console read blocks until the process is killed.
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PmmDevice.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            Process device = Process.Start(start);
            // The device prints its line only once its listener and serial port are open, so
            // reading it waits until the device is ready; null means it exited first.
            Assert.NotNull(device.StandardOutput.ReadLine());
            return device;
        }
    }
}
