/*
 * Inspector-driven preview: ticking refresh makes the next Update clone a role and a sy from their
 * origin templates, set level, star and equipment from the fields, and pass both to Data.RoleData.
 */
using UnityEngine;

public class DataTest : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		// The flag is cleared before rebuilding, so each tick causes exactly one rebuild.
		if (this.refresh)
		{
			this.refresh = false;
			this.showData();
		}
	}

	public void showData()
	{
		BeanRole role = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[this.roleId]);
		role.Lv = this.roleLv;
		role.Quality_curr = role.Quality_max;
		role.Star = this.roleStar;
		role.Equipe_qhs = this.qhsId;
		role.Equipe = 1;
		BeanSy sy = (BeanSy)Tools.CloneObject(SyManager.OriginSy[this.syId]);
		sy.Lv = this.syLv;
		sy.Quality_curr = sy.Quality_max;
		sy.Star = this.syStar;
		sy.Equipe = 1;
		Data.RoleData(role, sy, null, true);
	}

	public int roleId;

	public int syId;

	public int qhsId;

	public int roleLv;

	public int syLv;

	public int roleStar;

	public int syStar;

	public bool refresh;
}
