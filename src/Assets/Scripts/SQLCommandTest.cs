/*
 * Holds a database file name and two table names as inspector-editable strings.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class SQLCommandTest : MonoBehaviour
{
	private void Start()
	{
	}

	public string userDB = "test_1.db";

	public string clrTable1 = "origin_sds";

	public string clrTable2 = "origin_sy";
}
