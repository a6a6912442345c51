/*
 * Loads the player database's roles into two sorted static lists, equipped (ArrayOn) and free
 * (ArrayFree), and loads the origin database's roles into OriginRole keyed by Id. Init needs
 * QhsManager.Init to have filled QhsAll first, since it shifts the counts of each qhs a role
 * holds. RoleOn and the guid lookups read the lists Init builds.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

public class RoleManager {

	private static List<BeanRole> sdsArrayFree;

	private static List<BeanRole> sdsArrayOn;

	private static Dictionary<int, BeanRole> roleOn;

	private static Dictionary<int, BeanRole> originRole;

	public static void Init(){
		
		if (sdsArrayFree == null) {
			sdsArrayFree=new List<BeanRole>();
		} else {
			sdsArrayFree.Clear();
		}

		if (ArrayOn == null) {
			ArrayOn=new List<BeanRole>();
		} else {
			ArrayOn.Clear();
		}

		SqliteDataReader reader=DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteQuery(SqliteCmd.SQL_CHECK_SDS_ALL());
		while (reader.Read()) {
			BeanRole bean = Utils.ParseSQLToRole (reader);
			if (bean.Id == 0) {
				continue;
			}

			// An Equipe_qhs with no key in QhsAll throws here; each holding role moves one count,
			// e.g. Equipe 2, Free 5 becomes 3 and 4.
			if (bean.Equipe_qhs > 0) {
				QhsManager.QhsAll[bean.Equipe_qhs].Equipe++;
				QhsManager.QhsAll[bean.Equipe_qhs].Free--;
			}

			// Any positive Equipe puts the role in ArrayOn; zero or negative puts it in ArrayFree.
			if (bean.Equipe > 0) {
				sdsArrayOn.Add (bean);
			} else {
				sdsArrayFree.Add (bean);
			}

		}
		reader.Close ();

		// Only the millisecond component of the clock is logged, not elapsed time.
		Debug.Log ("sds start sort" + System.DateTime.Now.Millisecond);
		ArrayFree.Sort (SdsComparer.sortSds);
		Debug.Log ("sds end sort" + System.DateTime.Now.Millisecond);

		ArrayOn.Sort(SdsComparer.sortSdsOn);
	}

	public static void initOrigin(){

		if (originRole == null) {
			originRole=new Dictionary<int, BeanRole>();
		} else {
			originRole.Clear();
		}

		SqliteDataReader reader=DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteQuery(SqliteCmd.SQL_CHECK_SDS_ALL());
		while (reader.Read()) {
			BeanRole bean = Utils.ParseSQLToRole (reader);
			if (bean.Id == 0) {
				continue;
			}
			
			originRole.Add (bean.Id, bean);
		}
		reader.Close ();
	}
	
	public static List<BeanRole> ArrayFree {
		get{
			return sdsArrayFree;
		}
		
		set{
			sdsArrayFree = value;
		}
	}

	public static List<BeanRole> ArrayOn {
		get{
			return sdsArrayOn;
		}
		
		set{
			sdsArrayOn = value;
		}
	}

	public static Dictionary<int, BeanRole> OriginRole {
		get{
			return originRole;
		}
	}

	/// <summary>
	/// Builds a new dictionary on each read; if two entries share an Id, the first in ArrayOn wins.
	/// </summary>
	public static Dictionary<int, BeanRole> RoleOn {
		get{
			Dictionary<int, BeanRole> temp=new Dictionary<int, BeanRole>();
			for (int i = 0; i < ArrayOn.Count; i++) {
				if (temp.ContainsKey(ArrayOn[i].Id)) {
					continue;
				}
				temp.Add(ArrayOn[i].Id, ArrayOn[i]);
			}
			return temp;
		}
	}

	/// <summary>
	/// Searches ArrayFree only, so equipped roles give -1.
	/// </summary>
	public static int GetPositionByGuid(int guid){
		for (int i = 0; i < sdsArrayFree.Count; i++) {
			if(sdsArrayFree[i].Guid == guid){
				return i;
			}
		}

		return -1;
	}

	public static BeanRole GetRoleByGuid(int guid){
		for (int i = 0; i < sdsArrayFree.Count; i++) {
			if(sdsArrayFree[i].Guid == guid){
				return sdsArrayFree[i];
			}
		}
		return null;
	}
}
