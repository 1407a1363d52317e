// Stand-in for the publisher SDK's social (Facebook) user: the name and email it reports.
namespace Ixnelix
{
	public class IxnelixSocialUser
	{
		readonly string _name;
		readonly string _email;

		public IxnelixSocialUser(string name, string email)
		{
			_name = name;
			_email = email;
		}

		public string GetName()
		{
			return _name;
		}

		public string GetEmail()
		{
			return _email;
		}
	}
}
