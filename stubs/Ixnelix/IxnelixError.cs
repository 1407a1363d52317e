// Stand-in for the publisher SDK's error object: a code and a message.
namespace Ixnelix
{
	public class IxnelixError
	{
		/// <summary>
		/// The code the SDK reports when its service cannot be reached.
		/// </summary>
		public const long NETWORK_ERROR = 101;

		readonly long _code;
		readonly string _message;

		public IxnelixError(long code, string message)
		{
			_code = code;
			_message = message;
		}

		public long GetErrorCode()
		{
			return _code;
		}

		public string GetErrorMessage()
		{
			return _message;
		}
	}
}
