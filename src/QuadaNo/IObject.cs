namespace QuadaNo
{
	/// <summary>
	/// An object that frees what it holds on Release.
	/// </summary>
	public interface IObject
	{
		void Release();
	}
}
