using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        #region "Canal del servidor de aplicaciones"

        public T Channel { get; private set; }

        /// <summary>
        /// Abre el canal net.tcp hacia el servidor de aplicaciones en pStServidor:pStPuerto.
        /// </summary>
        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            // Transport security must match the server's binding, or the channel cannot connect.
            NetTcpBinding lBinding = new NetTcpBinding(SecurityMode.Transport);
            // The path is the contract name minus its first letter, so IKNmPplesWCF gives
            // .../KNmPplesWCF.
            string lDireccion = string.Format("net.tcp://{0}:{1}/{2}", pStServidor, pStPuerto, typeof(T).Name.Substring(1));
            Channel = new ChannelFactory<T>(lBinding, lDireccion).CreateChannel();
        }
        #endregion
    }
}
