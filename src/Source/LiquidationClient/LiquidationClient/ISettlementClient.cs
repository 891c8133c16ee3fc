using System;
using System.Runtime.InteropServices;

namespace LiquidationClient
{
    /// <summary>
    /// COM clients bind to this interface by its Guid and, when early bound, by member order.
    /// Changing the Guid or reordering, inserting or removing members breaks compiled clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("F2D6A59C-B6BF-49E1-9A89-CCBFD4A82429")]
    public interface ISettlementClient
    {
        /// <summary>
        /// Must be called before any other member. It creates the service channel and keeps the
        /// address for reconnects.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);

        /// <summary>
        /// Logeo requerido para loggin a la DB
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Funcion ADO generica
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Retorna la fecha del servidor
        /// </summary>
        DateTime BuscarFechaServidor();

        /// <summary>
        /// Actualiza status de las salidas
        /// </summary>
        void ActualizarSalidas(string pStCodProg);

        /// <summary>
        /// Funcion para obtener el path de los programas
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Realiza generacioon del RMT de la liquidacion
        /// </summary>
        int GenerarRMT(object pDataIN);

        /// <summary>
        /// Asigna la empresa con la cual se esta trabajando
        /// </summary>
        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// Funcion ADO generica para ejecutar SQL
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
