/*
 * Debug key handler: A or B grants a random sds or sy, C raises the player level, and D grants a
 * random qhs, setting Waiter refresh flags.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Test : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.A))
		{
			// Integer Random.Range excludes its maximum, so ids 96 to 196 are drawn.
			Utils.GetOneSds(UnityEngine.Random.Range(96, 197), 0);
			Waiter.FLAG_REFRESH_CARD_SDS = true;
			Waiter.FLAG_REFRESH_ON_SDS = true;
		}
		if (Input.GetKeyUp(KeyCode.B))
		{
			Utils.GetOneSy(UnityEngine.Random.Range(96, 190), 0);
			Waiter.FLAG_REFRESH_CARD_SY = true;
			Waiter.FLAG_REFRESH_ON_SY = true;
		}
		if (Input.GetKeyUp(KeyCode.C))
		{
			if (BeanPlayer.Lv > 999)
			{
				return;
			}
			BeanPlayer.Lv++;
			Waiter.FLAG_REFRESH_PLAYER = true;
			Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
			// A new level of 45 still refreshes the team and zr card, but 46 returns here.
			if (BeanPlayer.Lv > 45)
			{
				return;
			}
			Waiter.FLAG_REFRESH_MAIN_TEAM = true;
			Waiter.FLAG_REFRESH_CARD_ZR = true;
		}
		if (Input.GetKeyUp(KeyCode.D))
		{
			Utils.getOneQhs(UnityEngine.Random.Range(1, 51));
		}
	}
}
