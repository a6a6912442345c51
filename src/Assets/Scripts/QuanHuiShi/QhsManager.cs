/*
 * Caches the rows of the player database's qhs query in a static dictionary keyed by Id, which
 * RoleManager.Init then adjusts.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

public class QhsManager {

	private static Dictionary<int, BeanQhs> qhsAll;

	public static void Init(){
		
		if (qhsAll == null) {
			qhsAll=new Dictionary<int, BeanQhs>();
		} else {
			qhsAll.Clear();
		}

		SqliteDataReader reader=DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteQuery(SqliteCmd.SQL_CHECK_QHS_ALL());
		while (reader.Read()) {
			BeanQhs bean = Utils.ParseSQLToQhs (reader);
			// Rows parsed with Id 0 are skipped; a repeated nonzero Id would make Add throw.
			if (bean.Id == 0) {
				continue;
			}
			qhsAll.Add (bean.Id, bean);
		}
		reader.Close ();
	}
	
	public static Dictionary<int, BeanQhs> QhsAll {
		get{
			return qhsAll;
		}
		
		set{
			qhsAll = value;
		}
	}
}
