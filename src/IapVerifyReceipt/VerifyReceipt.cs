/*
 * Serializable receipt-verification reply holding an integer status, a detail, a message, a count
 * and a list of Product entries. ToString writes the fields in order and then each product's own
 * text, skipping a null list.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace IapVerifyReceipt {

    [Serializable]
    public class VerifyReceipt {

        /// <summary>
        /// status is an int here, while the code in Result and Status is a string.
        /// </summary>
        public int status;


        public string detail;


        public string message;


        public int count;


        public List<Product> product;

        public VerifyReceipt(){
        }

        override public string ToString() {

            StringBuilder sb = new StringBuilder("[VerifyReceipt] ");

            sb.Append("status: " + this.status + " ");

            sb.Append("detail: " + this.detail + " ");

            sb.Append("message: " + this.message + " ");

            sb.Append("count: " + this.count + " ");

            if (this.product != null) {
                foreach (Product product in this.product) {
                    sb.Append(product.ToString());
                }
            }

            return sb.ToString();
        }
    }
}
