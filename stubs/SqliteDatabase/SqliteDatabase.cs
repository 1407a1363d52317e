// Stand-in for the Unity SQLite plugin's SqliteDatabase: a database file under
// Application.persistentDataPath, run through the system's sqlite3 library.
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class SqliteDatabase
{
	private const int SQLITE_OK = 0;
	private const int SQLITE_OPEN_READWRITE = 0x2;
	private const int SQLITE_OPEN_CREATE = 0x4;
	private const int SQLITE_OPEN_FULLMUTEX = 0x10000;

	[DllImport("sqlite3", EntryPoint = "sqlite3_open_v2")]
	private static extern int sqlite3_open_v2(byte[] filename, out IntPtr db, int flags, IntPtr vfs);

	[DllImport("sqlite3", EntryPoint = "sqlite3_exec")]
	private static extern int sqlite3_exec(IntPtr db, byte[] sql, IntPtr callback, IntPtr arg, out IntPtr errmsg);

	[DllImport("sqlite3", EntryPoint = "sqlite3_free")]
	private static extern void sqlite3_free(IntPtr ptr);

	[DllImport("sqlite3", EntryPoint = "sqlite3_close")]
	private static extern int sqlite3_close(IntPtr db);

	private static string _folder;

	private IntPtr _db;

	/// <summary>Prepares the folder the database files live in.</summary>
	public static void Setup()
	{
		_folder = Application.persistentDataPath;
		Directory.CreateDirectory(_folder);
	}

	public SqliteDatabase(string dbName)
	{
		if (_folder == null)
		{
			Setup();
		}
		string path = Path.Combine(_folder, dbName);
		if (sqlite3_open_v2(ToUtf8(path), out _db, SQLITE_OPEN_READWRITE | SQLITE_OPEN_CREATE | SQLITE_OPEN_FULLMUTEX, IntPtr.Zero) != SQLITE_OK)
		{
			throw new IOException("Could not open database " + path);
		}
	}

	~SqliteDatabase()
	{
		if (_db != IntPtr.Zero)
		{
			sqlite3_close(_db);
			_db = IntPtr.Zero;
		}
	}

	/// <summary>Runs the statements; a failing one throws with sqlite's message.</summary>
	public void ExecuteQuery(string query)
	{
		IntPtr errmsg;
		// No callback is passed to sqlite3_exec, so the rows a SELECT returns are dropped here,
		// while the plugin's ExecuteQuery hands them back as a DataTable.
		if (sqlite3_exec(_db, ToUtf8(query), IntPtr.Zero, IntPtr.Zero, out errmsg) != SQLITE_OK)
		{
			string message = errmsg != IntPtr.Zero ? Marshal.PtrToStringAnsi(errmsg) : query;
			if (errmsg != IntPtr.Zero)
			{
				sqlite3_free(errmsg);
			}
			throw new InvalidOperationException(message);
		}
	}

	private static byte[] ToUtf8(string text)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
		byte[] result = new byte[bytes.Length + 1];
		Array.Copy(bytes, result, bytes.Length);
		return result;
	}
}
