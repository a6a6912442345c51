/*
 * Lazily created singleton that caches one DbAccess per database file name. The first request for
 * a name copies the file from the packaged assets into the persistent data folder if it is not
 * already there, then opens it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DBManager
{
	private static DBManager _instance;

	private string appDBPath;

	public Dictionary<string, DbAccess> databases;

	public DBManager()
	{
		if (this.databases == null)
		{
			this.databases = new Dictionary<string, DbAccess>();
		}
	}

	public static DBManager Get()
	{
		if (DBManager._instance == null)
		{
			DBManager._instance = new DBManager();
		}
		return DBManager._instance;
	}

	public bool isDBExist(string dbName)
	{
		return File.Exists(Application.dataPath + "/" + dbName);
	}

	/// <summary>
	/// The new DbAccess is stored before Connect runs, so later calls return that same object even
	/// when Connect only logged an error.
	/// </summary>
	public DbAccess GetDB(string dbName)
	{
		if (this.databases.ContainsKey(dbName))
		{
			return this.databases[dbName];
		}
		Debug.Log("数据库文件:" + dbName);
		string text = Application.persistentDataPath + "/" + dbName;
		if (!File.Exists(text))
		{
			Debug.Log("下载数据库文件1");
			WWW www = new WWW("jar:file://" + Application.dataPath + "!/assets/" + dbName);
			while (!www.isDone)
			{
			}
			File.WriteAllBytes(text, www.bytes);
		}
		Debug.Log("下载数据库文件2");
		string connectionString = "URI = file:" + Application.persistentDataPath + "/" + dbName;
		DbAccess dbAccess = new DbAccess(connectionString);
		this.databases.Add(dbName, dbAccess);
		dbAccess.Connect();
		return dbAccess;
	}

	public void Disconnect(bool real = false)
	{
		// Does nothing unless real is true.
		if (real)
		{
			foreach (DbAccess current in this.databases.Values)
			{
				if (current != null)
				{
					current.CloseSqlConnection();
				}
			}
		}
	}

	public void Release()
	{
		foreach (DbAccess current in this.databases.Values)
		{
			if (current != null)
			{
				current.Release();
			}
		}
	}
}
