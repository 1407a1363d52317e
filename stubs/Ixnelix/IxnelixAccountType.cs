// Stand-in for the publisher SDK's account kinds. Express is the guest account.
namespace Ixnelix
{
	public enum IxnelixAccountType
	{
		FPAccountTypeUnknown,
		FPAccountTypeExpress,
		FPAccountTypeEmail,
		FPAccountTypeFacebook,
		FPAccountTypeGooglePlus,
		FPAccountTypeGameCenter,
		FPAccountTypeVK,
		FPAccountTypeWechat
	}
}
