/*
 * Integer codes that classify a bookmark, where zero means Other.
 */
namespace DB
{
	public static class BookmarkType
	{
        		
		public const int Other = 0;
		public const int Friend = 1; 
		public const int Enemy = 2;
	}
}
