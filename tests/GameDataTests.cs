/*
 * Tests a config table's parsing and DBManager's loading without the running game: ConfigBuilding
 * is built from JSON, and LoadDatas is fed user rows stamped with server times. An update stamped
 * later than the last one replaces the row and raises onDataUpdate, while an older one leaves it
 * as it was.
 */
using System.Collections;
using DB;
using Xunit;

public class GameDataTests
{
	static ArrayList Rows(params Hashtable[] rows)
	{
		return new ArrayList(rows);
	}

	[Fact]
	public void AConfigTableParsesItsRowsAndAnswersByTypeAndLevel()
	{
		ConfigBuilding table = new ConfigBuilding();
		// Numbers come as strings here: "2" is looked up as level 2 and "1500.5" becomes the
		// storage 1500.5.
		table.BuildDB(Utils.Json2Object("{\"1001\": {\"id\": \"stronghold_2\", \"type\": \"stronghold\", \"level\": \"2\", \"storage\": \"1500.5\"}}", true));

		BuildingInfo info = table.GetData("stronghold", 2);
		Assert.Equal(1001, info.internalId);
		Assert.Equal(1500.5, info.Storage);
		// Looking up by id returns the same object as looking up by type and level.
		Assert.Same(info, table.GetData(1001));
		Assert.Null(table.GetData("stronghold", 3));
	}

	[Fact]
	public void LoadDatasFillsATableAndALaterUpdateRaisesItsEventButAnOlderOneIsRefused()
	{
		long updated = 0;
		// The handler records the uid of the last update, so a value of 4242 below shows the event
		// was raised.
		DBManager.inst.DB_User.onDataUpdate += uid => updated = uid;
		DBManager.inst.LoadDatas(new Hashtable { { "user", Rows(new Hashtable { { "uid", 4242L }, { "name", "First" } }) } }, 1000);
		Assert.Equal("First", DBManager.inst.DB_User.Get(4242).userName);

		DBManager.inst.LoadDatas(new Hashtable { { "user", Rows(new Hashtable { { "uid", 4242L }, { "name", "Second" } }) } }, 2000);
		Assert.Equal(4242, updated);
		Assert.Equal("Second", DBManager.inst.DB_User.Get(4242).userName);

		// Time 1500 is older than the 2000 already applied, so the name stays "Second".
		DBManager.inst.LoadDatas(new Hashtable { { "user", Rows(new Hashtable { { "uid", 4242L }, { "name", "Stale" } }) } }, 1500);
		Assert.Equal("Second", DBManager.inst.DB_User.Get(4242).userName);
	}
}
