/*
 * Loads arena rows from the player database into a static list exposed through ListArena.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

public class ArenaManager : MonoBehaviour {
	
	private static List<BeanArena> listArena;

	public static List<BeanArena> ListArena {
		get{
			return listArena;
		}

		set{
			listArena = value;
		}
	}
	
	/// <summary>
	/// Reuses the existing list on repeat calls, so old entries are dropped rather than appended
	/// to.
	/// </summary>
	public static void Init(){
		if (listArena == null) {
			listArena=new List<BeanArena>();
		} else {
			listArena.Clear();
		}

		SqliteDataReader reader=DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteQuery(SqliteCmd.SQL_CHECK_ARENA());
		while (reader.Read()) {
			BeanArena bean = Utils.ParseSQLToArena (reader);
			listArena.Add (bean);
		}
	}
}
