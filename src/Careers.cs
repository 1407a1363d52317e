// Two alliance building dialogs import this namespace of the game's without using anything from
// it; declaring it lets their using line resolve.
namespace Careers
{
}
