// Stand-in del servidor de liquidacion Kactus: cada respuesta sale de la entrada de la llamada
// y de su sesion (usuario, empresa, liquidaciones en curso, proveedores MIDAS).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LiquidationClient.ServiceReference;

namespace KactusServer
{
    // IncludeExceptionDetailInFaults: sin el, Mono no entrega al cliente el texto de una FaultException
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class SettlementService : ISettlementService
    {
        private string usuario;
        private string empresa;
        private readonly Dictionary<string, List<byte[]>> proveedores = new Dictionary<string, List<byte[]>>();
        private readonly List<int[]> liquidaciones = new List<int[]>();

        private List<byte[]> Proveedor(string ProviderName)
        {
            List<byte[]> paquetes;
            if (ProviderName == null || !proveedores.TryGetValue(ProviderName, out paquetes))
            {
                throw new FaultException("El proveedor " + ProviderName + " no existe");
            }
            return paquetes;
        }

        #region "MIDAS"
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            List<byte[]> paquetes;
            if (!proveedores.TryGetValue(ProviderName, out paquetes))
            {
                paquetes = proveedores[ProviderName] = new List<byte[]>();
            }
            paquetes.Add((byte[])Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            List<byte[]> paquetes = Proveedor(ProviderName);
            if (CommandText == null)
            {
                throw new FaultException("CommandText nulo");
            }
            List<byte[]> leidos = (Count == -1 ? paquetes : paquetes.Take(Count)).ToList();
            RecsOut = leidos.Count;
            return leidos.SelectMany(p => p).ToArray();
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor(ProviderName);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Proveedor(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor(ProviderName);
            Params = ProviderName + ": " + CommandText;
        }
        #endregion

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = null;
            if (pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("Salidas actualizadas: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (object)("Programas/" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            foreach (object item in pDataIN)
            {
                Console.WriteLine("RMT " + empresa + " " + item);
            }
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = null;
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "SQL vacio";
                return 1;
            }
            pDataOUT = new object[] { usuario, empresa, pDataIN[0] };
            return 0;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pStError = null;
            liquidaciones.Add(new int[] { 0, pDataIn.Length });
            pDataOut = new object[] { liquidaciones.Count - 1 };
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pStError = null;
            int[] liquidacion = liquidaciones[Convert.ToInt32(pDataIn[0])];
            liquidacion[0] = Math.Min(liquidacion[0] + 1, liquidacion[1]);
            pDataOut = new object[] { liquidacion[1] == 0 ? 100 : liquidacion[0] * 100 / liquidacion[1] };
            return 0;
        }
    }
}
