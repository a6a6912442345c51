/*
 * Loads fight data from the player database into static lists; Init fills ListMain from the query,
 * while ListMission is only created or emptied.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

public class FightManager {

	private static List<BeanFightMain> listMain;

	private static List<BeanFightMission> listMission;

	public static List<BeanFightMain> ListMain {
		get{
			return listMain;
		}

		set{
			listMain = value;
		}
	}

	public static List<BeanFightMission> ListMission {
		get{
			return listMission;
		}

		set{
			listMission = value;
		}
	}

	public static void Init(){
		
		if (ListMain == null) {
			ListMain=new List<BeanFightMain>();
		} else {
			ListMain.Clear();
		}

		if (ListMission == null) {
			ListMission=new List<BeanFightMission>();
		} else {
			ListMission.Clear();
		}
		
		// Each row becomes one BeanFightMain in query order; nothing here adds to ListMission.
		SqliteDataReader reader=DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteQuery(SqliteCmd.SQL_CHECK_FIGHT_ALL());
		while (reader.Read()) {
			BeanFightMain bean = Utils.ParseSQLToFightMain (reader);
			ListMain.Add (bean);
		}
	}
}
