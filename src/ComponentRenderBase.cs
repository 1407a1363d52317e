using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Base of the UI pieces that show one piece of data: FeedData keeps the data and calls Init,
/// which the subclass uses to fill its widgets; Dispose lets go of it.
/// </summary>
public class ComponentRenderBase : MonoBehaviour, IComponentRender
{
	[System.NonSerialized]
	public IComponentData data;

	/// <summary>Builds the data of type T from the table's fields and feeds it.</summary>
	public void FeedData<T>(Hashtable source)
	{
		T built = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
		FeedData(built as IComponentData);
	}

	public virtual void FeedData(IComponentData data)
	{
		this.data = data;
		Init();
	}

	public virtual void Init()
	{
	}

	public virtual void Dispose()
	{
		data = null;
	}
}
