namespace QuadaNo
{
	/// <summary>
	/// A manager set up with a configuration object and able to go back to its empty state.
	/// </summary>
	public interface IManager
	{
		void Initialize(QuarevikObject configParam);

		void Reset();
	}
}
