// Stand-in for Firebase Analytics' event parameter: a name and a string value.
namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string Name;
		internal readonly string Value;

		public Parameter(string parameterName, string parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}
	}
}
