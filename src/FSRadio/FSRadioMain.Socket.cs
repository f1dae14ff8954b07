namespace FSRadio
{
    public partial class FSRadioMain
    {
        /// <summary>
        /// Port of the push socket (SocketController) that the remote panel's scripts connect to,
        /// as ws://127.0.0.1:2113/. The pages themselves come from the web server on ServerPort.
        /// </summary>
        public const int SocketPort = 2113;
    }
}
