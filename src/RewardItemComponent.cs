/// <summary>
/// The reward list of a mail: the icons of its attachment's items, resources and gold.
/// </summary>
public class RewardItemComponent : IconListComponent
{
}
