/*
 * Wraps one SQLite connection. The constructor builds it from a connection string, Connect opens
 * it, and each Execute method runs SQL text through a command kept in a field that the next call
 * overwrites. The builder helpers assemble statements by plain string concatenation and run them
 * through ExecuteQuery. CloseSqlConnection and Release both close the connection, and Release also
 * disposes the last command and reader.
 */
using Mono.Data.Sqlite;
using System;
using System.Data;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DbAccess
{
	private SqliteConnection dbConnection;

	private SqliteCommand dbCommand;

	private SqliteDataReader reader;

	private SqliteTransaction transaction;

	/// <summary>
	/// Set only after Open succeeds, so Connect does not reopen and CloseSqlConnection skips a
	/// connection that never opened.
	/// </summary>
	private bool isConnecting;

	/// <summary>
	/// Holds the whole connection string and is used only in log messages.
	/// </summary>
	private string dbName = string.Empty;

	public DbAccess(string connectionString)
	{
		this.OpenDB(connectionString);
	}

	public DbAccess()
	{
	}

	public void OpenDB(string connectionString)
	{
		try
		{
			this.dbConnection = new SqliteConnection(connectionString);
			this.dbName = connectionString;
		}
		catch (Exception ex)
		{
			if (this.dbConnection != null)
			{
				this.dbConnection.Close();
			}
			Debug.Log(ex.ToString());
		}
	}

	public void Connect()
	{
		if (this.dbConnection != null && !this.isConnecting)
		{
			try
			{
				this.dbConnection.Open();
				this.isConnecting = true;
				Debug.Log("Connected to db " + this.dbName);
			}
			catch (Exception ex)
			{
				Debug.Log("sqlite error = " + ex);
			}
		}
	}

	public void BeginTransaction()
	{
		if (this.dbConnection != null)
		{
			this.transaction = this.dbConnection.BeginTransaction();
		}
	}

	public void CommitTransaction()
	{
		if (this.dbConnection != null)
		{
			this.transaction.Commit();
			this.transaction.Dispose();
		}
	}

	public void CloseSqlConnection()
	{
		if (this.dbConnection != null && this.isConnecting)
		{
			Debug.Log("Disconnected from db " + this.dbName);
			this.dbConnection.Close();
			this.dbConnection.Dispose();
			this.isConnecting = false;
		}
	}

	/// <summary>
	/// Only the command and reader from the most recent Execute call are disposed, because each
	/// call replaces those fields.
	/// </summary>
	public void Release()
	{
		if (this.dbCommand != null)
		{
			this.dbCommand.Dispose();
		}
		this.dbCommand = null;
		if (this.reader != null)
		{
			this.reader.Dispose();
		}
		this.reader = null;
		if (this.dbConnection != null)
		{
			this.dbConnection.Close();
		}
		this.dbConnection = null;
		Debug.Log("Disconnected from db " + this.dbName);
	}

	/// <summary>
	/// The reader is also kept in a field so that Release can dispose it.
	/// </summary>
	public SqliteDataReader ExecuteQuery(string sqlQuery)
	{
		Debug.Log("db sqlQuery = " + sqlQuery);
		this.dbCommand = this.dbConnection.CreateCommand();
		this.dbCommand.CommandText = sqlQuery;
		this.reader = this.dbCommand.ExecuteReader();
		return this.reader;
	}

	public int ExecuteInsert(string sqlInsert)
	{
		Debug.Log("db sqlInsert = " + sqlInsert);
		this.dbCommand = this.dbConnection.CreateCommand();
		this.dbCommand.CommandText = sqlInsert;
		this.dbCommand.ExecuteNonQuery();
		// Reuses the same command to read the rowid of the last insert on this connection; returns
		// 0 if no row comes back.
		this.dbCommand.CommandText = "select last_insert_rowid() guid";
		SqliteDataReader sqliteDataReader = this.dbCommand.ExecuteReader();
		if (sqliteDataReader.Read())
		{
			int num = sqliteDataReader.GetInt32(0);
			sqliteDataReader.Close();
			return num;
		}
		return 0;
	}

	public int ExecuteUpdate(string sqlUpdate)
	{
		Debug.Log("db sqlUpdate = " + sqlUpdate);
		this.dbCommand = this.dbConnection.CreateCommand();
		this.dbCommand.CommandText = sqlUpdate;
		return this.dbCommand.ExecuteNonQuery();
	}

	public int ExecuteDelete(string sqlDelete)
	{
		Debug.Log("db sqlDelete = " + sqlDelete);
		this.dbCommand = this.dbConnection.CreateCommand();
		this.dbCommand.CommandText = sqlDelete;
		return this.dbCommand.ExecuteNonQuery();
	}

	public SqliteDataReader ReadFullTable(string tableName)
	{
		string sqlQuery = "SELECT * FROM " + tableName;
		return this.ExecuteQuery(sqlQuery);
	}

	public SqliteDataReader InsertInto(string tableName, string[] values)
	{
		// Values are added verbatim, so text values must already carry SQL quotes: table t with
		// {"1","'a'"} gives INSERT INTO t VALUES (1,'a').
		string text = "INSERT INTO " + tableName + " VALUES (" + values[0];
		for (int i = 1; i < values.Length; i++)
		{
			text = text + "," + values[i];
		}
		text += ")";
		return this.ExecuteQuery(text);
	}

	public SqliteDataReader UpdateInto(string tableName, string[] cols, string[] colsvalues, string selectkey, string selectvalue)
	{
		// Columns and values are paired by index, and the loop runs to colsvalues.Length, so cols
		// needs at least that many entries. selectvalue is also added verbatim.
		string text = "UPDATE " + tableName + " SET " + cols[0] + " = " + colsvalues[0];
		for (int i = 1; i < colsvalues.Length; i++)
		{
			text = text + ", " + cols[i] + " =" + colsvalues[i];
		}
		text = text + " WHERE " + selectkey + " = " + selectvalue + " ";
		return this.ExecuteQuery(text);
	}

	public SqliteDataReader CreateTable(string name, string[] col, string[] colType)
	{
		if (col.Length != colType.Length)
		{
			throw new SqliteException("columns.Length != colType.Length");
		}
		// Any existing table with this name is dropped first, so its rows are lost. col must hold
		// at least one entry for col[0].
		string sqlQuery = "DROP TABLE IF EXISTS " + name + ";";
		this.ExecuteQuery(sqlQuery);
		string text = "CREATE TABLE IF NOT EXISTS " + name + " (" + col[0] + " " + colType[0];
		for (int i = 1; i < col.Length; i++)
		{
			text = text + ", " + col[i] + " " + colType[i];
		}
		text += ")";
		return this.ExecuteQuery(text);
	}
}
