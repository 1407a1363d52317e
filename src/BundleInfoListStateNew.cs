/// <summary>
/// The bundle version list step that Preloader registers: BundleInfoListState's work.
/// </summary>
public class BundleInfoListStateNew : BundleInfoListState
{
    public BundleInfoListStateNew(int step) : base(step)
    {
    }
}
