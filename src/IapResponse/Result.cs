/*
 * Serializable result model holding a message, a code, a transaction id, a receipt and a count,
 * plus a list of Product entries. ToString prints the scalar fields in order, then appends each
 * product's own ToString, and skips a null list.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace IapResponse
{
    [Serializable]
    public class Result
    {
        public string message;


        public string code;

        public string txid;

        public string receipt;

        /// <summary>
        /// count is a separate field, not derived from the product list's length.
        /// </summary>
        public int count;

        public List<Product> product;

        public Result()
        {
        }

        override public string ToString()
        {
            StringBuilder sb = new StringBuilder("[Result] ");


            sb.Append("message: " + this.message + " ");

            sb.Append("code: " + this.code + " ");

            sb.Append("txid: " + this.txid + " ");

            sb.Append("receipt: " + this.receipt + " ");

            sb.Append("count: " + this.count + " ");

            if (this.product != null)
            {
                foreach (Product product in this.product)
                {
                    sb.Append(product.ToString());
                }
            }

            return sb.ToString();
        }
    }
}
