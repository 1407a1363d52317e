/*
 * Serializable response envelope with an api version, an identifier and a method, nesting one
 * Result. ToString appends the nested result's text only when it is present.
 */
using System;
using System.Text;

namespace IapResponse
{
    [Serializable]
    public class Response
    {
        public string api_version;



        public string identifier;


        public string method;


        public Result result;

        public Response()
        {
        }

        override public string ToString()
        {

            StringBuilder sb = new StringBuilder("[Response] ");

            sb.Append("api_version: " + this.api_version + " ");

            sb.Append("identifier: " + this.identifier + " ");

            sb.Append("method: " + this.method + " ");

            if (this.result != null)
            {
                sb.Append(" " + this.result.ToString());
            }

            return sb.ToString();
        }
    }
}
