// Plays the Delphi MIDAS client's part: creates KNmPples, logs in, asks the server's date and runs a statement.
using System;
using System.Runtime.InteropServices;
using KNmPplesBD;

namespace ClienteKNmPples
{
    class ClienteKNmPples
    {
        static void Main(string[] args)
        {
            KNmPples lServidor = new KNmPples();
            try
            {
                object lDatosSalida;
                string lError;
                // Arguments are host, port, user and password, plus an optional SQL statement as
                // the fifth; this matches how the tests call Set_Appserver and ProgramLogin.
                lServidor.Set_Appserver(args[0], args[1]);
                int lCodigo = lServidor.ProgramLogin(new object[] { args[2], args[3] }, out lDatosSalida, out lError);
                Console.WriteLine("ProgramLogin: " + lCodigo + " " + Texto(lCodigo, lDatosSalida, lError));
                Console.WriteLine("BuscarFechaServidor: " + lServidor.BuscarFechaServidor());
                // The statement runs only when a fifth argument is given.
                if (args.Length > 4)
                {
                    lCodigo = lServidor.EjecutarSQL(new object[] { args[4] }, out lDatosSalida, out lError);
                    Console.WriteLine("EjecutarSQL: " + lCodigo + " " + Texto(lCodigo, lDatosSalida, lError));
                }
            }
            catch (COMException ex)
            {
                // Server failures reach the client as COMException, as the tests expect, so only
                // the message is printed.
                Console.WriteLine("COMException: " + ex.Message);
            }
            finally
            {
                // Runs on both the success and the failure path, so the client is always disposed.
                lServidor.Dispose();
            }
        }

        static string Texto(int pCodigo, object pDatosSalida, string pStError)
        {
            // Code 0 with an array prints its items joined, e.g. a login answer {"admin"} prints
            // "admin"; any other code prints the error text, and a null text adds nothing.
            return (pCodigo == 0 && pDatosSalida is object[]) ? string.Join(", ", (object[])pDatosSalida) : pStError;
        }
    }
}
