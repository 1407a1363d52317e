/*
 * Two exception types with fixed messages, one for corrupt data and one for invalid parameters.
 */
using System;

namespace SevenZip
{
	class DataErrorException : ApplicationException
	{
		public DataErrorException() : base("Data Error") { }
	}
    
	class InvalidParamException : ApplicationException
	{
		public InvalidParamException() : base("Invalid Parameter") { }
	}
}
