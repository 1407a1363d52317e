// The namespace of the game's test and sample components. Files that list it among their usings
// (PitExploreScoreRankItemComponent) name nothing from it that the build needs.
namespace Test
{
}
