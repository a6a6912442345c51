/*
 * Builds SQLite statement strings for the player, role, card, qhs, mission and arena tables;
 * callers pass the text to DBManager for execution. Only quoted string arguments go through
 * Escape. SET clauses, value lists and guid lists are inserted verbatim, so callers must supply
 * complete SQL fragments such as equipe=0.
 */
using UnityEngine;

public class SqliteCmd  {

    static string Escape(string value){
        // Doubling single quotes keeps a value inside its quoted literal, so O'Neil becomes
        // O''Neil; null stays null and formats as an empty string.
        return value == null ? null : value.Replace("'", "''");
    }

    public static string SQL_CHECK_PLAYER_INFO(string playerName){
        return string.Format("select * from {0} where name='{1}'", "origin_player", Escape(playerName));
    }

    public static string SQL_CHECK_SDS_ALL(){
        // Casting the text id to integer sorts numerically, so 10 comes after 9 rather than before
        // 2.
        return string.Format("select *,cast (id as integer) as mysort from origin_sds order by mysort asc");
    }

    public static string SQL_CHECK_SDS_TEAM(){
        // Cards whose equipe is '0' are not in a team; the rest come out in slot order.
        return string.Format("select *,(cast(equipe as integer)) as mySort from origin_sds where equipe!='0' order by mySort asc");
    }

    public static string SQL_CHECK_SDS_ID(string id){
        return string.Format("select * from 'origin_sds' where id='{0}'", Escape(id));
    }

    public static string SQL_CHECK_SY_TEAM(){
        return string.Format("select * from 'origin_sy' where equipe!='0' order by cast(equipe as integer) asc");
    }

    public static string SQL_CHECK_SY_ALL(){
        return string.Format("select *, cast (id as integer) as mysort from origin_sy order by mysort asc");
    }

    public static string SQL_CHECK_SY_ID(string id){
        return string.Format("select * from origin_sy where id='{0}'", Escape(id));
    }

    public static string SQL_CHECK_QHS_ALL(){
        return string.Format("select *, (cast (id as integer)) as mySort from origin_qhs order by mySort desc");
    }

    public static string SQL_CHECK_FIGHT_ALL(){
        return string.Format("select *, (cast (id as integer)) as mySort from mission_menu order by mySort desc");
    }

    public static string SQL_CHECK_FIGHT_MISSION(int id){
        // The integer id is compared as a quoted literal, and the rows come out newest guid first.
        return string.Format("select * from mission where id='{0}' order by guid desc", id);
    }

    public static string SQL_CHECK_ARENA(){
        return string.Format("select * from arena");
    }

    public static string SQL_UPDATE_MISSION(string value, int guid){
        return string.Format("update mission set {0} where guid={1}", value, guid);
    }

    public static string SQL_UPDATE_MISSION_MENU(string value, int guid){
        return string.Format("update mission_menu set {0} where guid={1}", value, guid);
    }

    public static string SQL_UPDATE_ARENA(string value, int guid){
        return string.Format("update arena set {0} where guid={1}", value, guid);
    }

    /// <summary>
    /// 更新player信息
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string SQL_UPDATE_PLAYER_INFO(string cmd, string name){
        return string.Format("update origin_player set {0} where name='{1}'", cmd, Escape(name));
    }

    public static string SQL_UPDATE_SDS_INFO(string cmd, int guid){
        return string.Format("update origin_sds set {0} where guid={1}", cmd, guid);
    }

    public static string SQL_UPDATE_SY_INFO(string cmd, int guid){
        return string.Format("update origin_sy set {0} where guid={1}", cmd, guid);
    }

    public static string SQL_UPDATE_QHS_INFO(int count, int id){
        return string.Format("update origin_qhs set count={0} where id={1}", count, id);
    }

    public static string SQL_UPDATE_SDS_ORIGIN(string cmd, string id){
        return string.Format("update origin_sds set {0} where id='{1}'", cmd, Escape(id));
    }

    public static string SQL_UPDATE_SY_ORIGIN(string cmd, int id){
        return string.Format("update origin_sy set {0} where id={1}", cmd, id);
    }

	public static string SQL_INSERT(string tableName, string cmd){
        // cmd is the full comma-separated value list, giving every column in table order, because
        // no column names are listed.
        return string.Format("insert into {0} values({1})", tableName, cmd);
    }

    public static string SQL_DELETE_ROLE(int guid){
        return string.Format("delete from origin_sds where guid={0}", guid);
    }

    public static string SQL_DELETE_ROLE(string guids)
    {
        // guids is a comma-separated list: "3,7,9" becomes guid in (3,7,9).
        return string.Format("delete from origin_sds where guid in ({0})", guids);
    }

    public static string SQL_DELETE_SY(int guid){
        return string.Format("delete from origin_sy where guid={0}", guid);
    }

    public static string SQL_DELETE_SY(string guids)
    {
        // Takes the same comma-separated guid list form as the role overload, applied to
        // origin_sy.
        return string.Format("delete from origin_sy where guid in ({0})", guids);
    }
}
