/*
 * Renderer fed either a Hashtable or component data, with Init and Dispose lifecycle calls.
 */
using System.Collections;

public interface IComponentRender
{
    void FeedData<T>(Hashtable source);

    void FeedData(IComponentData data);

    void Init();

    void Dispose();
}
