using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;
using System.Net.Security;
using System.Net.Cache;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Runtime.Hosting;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Lifetime;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

/// <summary>
/// a cs file containing the AOT variants of every generic class used. This class is never called or instantiated
/// </summary>
public class AotTypes : MonoBehaviour
{
	/// <summary>
	/// Creating these instances references the converter types so AOT builds compile them. The
	/// fields are not read here.
	/// </summary>
	public static Int32Converter _unused1 = new Int32Converter();
	public static SingleConverter _unused2 = new SingleConverter();
	public static DecimalConverter _unused3 = new DecimalConverter();
	public static DoubleConverter _unused4 = new DoubleConverter();
	public static Int64Converter _unused5 = new Int64Converter();
    public static ArrayConverter _unused6 = new ArrayConverter();
    
}
