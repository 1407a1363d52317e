// Stand-in for the DOTween tweening library (namespace DG.Tweening). The game's files import the
// namespace; none of them calls into it yet, so it holds no types.
namespace DG.Tweening
{
}
