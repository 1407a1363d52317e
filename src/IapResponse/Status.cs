/*
 * Serializable status holding a code and a message as strings, with ToString giving a one-line
 * form for logs.
 */
using System;
using System.Text;

namespace IapResponse
{
    [Serializable]
    public class Status
    {
        public string code;


        public string message;

        public Status()
        {
        }

        override public string ToString()
        {
            StringBuilder sb = new StringBuilder("[Status] ");

            sb.Append("code: " + this.code + " ");

            sb.Append("message: " + this.message + " ");


            return sb.ToString();
        }
    }
}
