/*
 * Hides the fight canvas and shows the main canvas when Finish is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightFinish : MonoBehaviour
{
	public Canvas main;

	public Canvas fight;

	private void Start()
	{
	}

	public void Finish()
	{
		this.fight.gameObject.SetActive(false);
		this.main.gameObject.SetActive(true);
	}
}
