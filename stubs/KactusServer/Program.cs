// Stand-in del servidor de liquidacion Kactus: el servicio WCF real no se puede tener aqui.
// Aloja SettlementService en net.tcp://localhost:<puerto>/ISettlementService, como lo busca
// ServiceWrapper. Uso: mono KactusServer.exe <puerto>
using System;
using System.ServiceModel;
using LiquidationClient.ServiceReference;

namespace KactusServer
{
    public static class Program
    {
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(SettlementService));
            host.AddServiceEndpoint(typeof(ISettlementService), new NetTcpBinding(SecurityMode.Transport),
                "net.tcp://localhost:" + puerto + "/" + typeof(ISettlementService).Name);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("KactusServer escuchando en " + host.Description.Endpoints[0].Address);
            Console.ReadLine();
            host.Close();
        }
    }
}
