// The namespace of the game's newer tip controllers: GroupQuestComplete imports it but uses none of
// its types, so only the namespace is declared.
namespace UIControllers.NewTips
{
}
