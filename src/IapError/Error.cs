/*
 * Serializable error record holding a request id, an error code and a message, with ToString
 * giving a one-line form for logs.
 */
using System;
using System.Text;

namespace IapError
{
    [Serializable]
    public class Error
    {
        public string requestId;
        public string errorCode;
        public string errorMessage;
        public Error()
        {
        }

        override public string ToString()
        {
            StringBuilder p = new StringBuilder("[Error] ");
            p.Append("requestId: " + this.requestId + " ");
            p.Append("errorCode: " + this.errorCode + " ");
            p.Append("errorMessage: " + this.errorMessage + " ");
            return p.ToString();
        }
    }
}
