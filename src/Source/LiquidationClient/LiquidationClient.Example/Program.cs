/*
 * Runs one payroll session against the settlement server from the command line. It points the
 * client at the given host and port, logs in, picks a company, runs a query, starts a settlement
 * and polls its progress, then generates the RMT output and updates outputs before disposing the
 * client. Every call passes and receives object arrays, and the id that Procesar returns is what
 * Progreso is asked about.
 */
using System;
using LiquidationClient;

namespace LiquidationClient.Example
{
    /// <summary>
    /// Llama a SettlementClient como lo hace el programa de nomina
    /// Uso: host puerto usuario clave [empresa]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            SettlementClient cliente = new SettlementClient();
            cliente.Set_Appserver(args[0], args[1]);

            object datos;
            string error;
            // ProgramLogin returns 1 on rejection, with the reason in error; on success datos
            // holds the user name first.
            if (cliente.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine("Login rechazado: " + error);
                return 1;
            }
            Console.WriteLine("Usuario: " + ((object[])datos)[0]);

            // The fifth argument is optional, and without it company "1" is assigned.
            cliente.AsignaEmpresa(new object[] { args.Length > 4 ? args[4] : "1" });
            Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());

            cliente.EjecutarSQL(new object[] { "SELECT * FROM NM_CONTR" }, out datos, out error);
            Console.WriteLine("SQL: " + string.Join(" | ", (object[])datos));

            cliente.Procesar(new object[] { "E1", "E2", "E3" }, out datos, out error);
            object id = ((object[])datos)[0];
            int porcentaje = 0;
            // Polls with no pause until the server reports 100; the loop has no other exit.
            while (porcentaje < 100)
            {
                cliente.Progreso(new object[] { id }, out datos, out error);
                porcentaje = Convert.ToInt32(((object[])datos)[0]);
                Console.WriteLine("Progreso: " + porcentaje + "%");
            }

            Console.WriteLine("RMT: " + cliente.GenerarRMT(new object[] { "E1", "E2", "E3" }) + " lineas");
            cliente.ActualizarSalidas("NM_LIQUI");
            Console.WriteLine("Salidas actualizadas");
            cliente.Dispose();
            return 0;
        }
    }
}
