namespace Garvevik
{
    /// <summary>
    /// A failed server request: the message to show, the server's result code and the buttons it asks for.
    /// </summary>
    public class GarvevikWWWERROR
    {
        public string message;
        public string result_code;
        public string url;
        public string url_button;
        public string cancel_button;
        public bool show_alert;
        public bool url_flg;

        public GarvevikWWWERROR(string message)
        {
            this.message = message;
        }
    }
}
