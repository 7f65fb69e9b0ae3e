/*
 * Runs the KNmPplesWCF server as a mono child process on a free loopback port, with providers
 * Clientes and Empleados, and collects every line it prints so tests can wait for a given line.
 * The constructor picks the port and starts the server. Detener and Iniciar let a test restart it
 * on the same port, and Dispose stops it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KNmPplesBD.Tests
{
    /// <summary>
    /// Inicia y detiene el servidor de stubs/KNmPplesWCF en un puerto libre de 127.0.0.1, como lo hace un usuario.
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        public readonly string Puerto;
        readonly List<string> g_salida = new List<string>();
        Process g_proceso;

        public ServidorFixture()
        {
            // Port 0 makes the system choose a free port, which is read and then released for the
            // server to bind.
            TcpListener lLibre = new TcpListener(IPAddress.Loopback, 0);
            lLibre.Start();
            Puerto = ((IPEndPoint)lLibre.LocalEndpoint).Port.ToString();
            lLibre.Stop();
            Iniciar();
        }

        public void Iniciar()
        {
            ManualResetEvent lListo = new ManualResetEvent(false);
            g_proceso = new Process();
            g_proceso.StartInfo = new ProcessStartInfo("mono", "KNmPplesWCF.exe " + Puerto + " Clientes Empleados")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Any printed line releases the wait below; the server's first line is its listening
            // message, printed once the host is open. Output from every restart accumulates in the
            // same list.
            g_proceso.OutputDataReceived += (s, e) => { lock (g_salida) g_salida.Add(e.Data); lListo.Set(); };
            g_proceso.Start();
            g_proceso.BeginOutputReadLine();
            Assert.True(lListo.WaitOne(30000), "el servidor no inició");
        }

        public bool Imprimio(string pStLinea)
        {
            // Checks up to 50 times, 100 ms apart, so a line that never appears gives false after
            // about five seconds.
            for (int i = 0; i < 50; i++, Thread.Sleep(100))
                lock (g_salida)
                    if (g_salida.Contains(pStLinea))
                        return true;
            return false;
        }

        public void Dispose()
        {
            Detener();
        }

        public void Detener()
        {
            g_proceso.Kill();
            g_proceso.WaitForExit();
        }
    }
}
