/*
 * Serializable product entry of the store reply: id, name and price. ToString gives a one-line
 * form for logs.
 */
using System;
using System.Text;

namespace IapVerifyReceipt
{
    [Serializable]
    public class Product
    {
        public string id;

        public string name;

        public double price;

        public Product()
        {
        }

        override public string ToString()
        {
            StringBuilder sb = new StringBuilder("[Product] ");

            sb.Append("id: " + this.id + " ");

            sb.Append("name: " + this.name + " ");

            sb.Append("price: " + this.price + " ");

            return sb.ToString();
        }
    }
}
