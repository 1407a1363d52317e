// The game's platform namespace: RewardNormalItem and TroopInfoBar import it but use none of its
// types, so only the namespace is declared.
namespace NextPlatform
{
}
