/*
 * Sets two UI toggles from stored audio flags when the scene starts, then passes each later toggle
 * change to the audio controller.
 */
using System;
using DG.Tweening;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
	public Toggle bgmToggle;
	public Toggle soundToggle;

	private void Start()
	{
		// Setting isOn before the listeners are added keeps these initial values from calling the
		// audio controller; only the exact string "1" counts as on.
		this.bgmToggle.isOn = BeanPlayer.Bgm.Equals("1");
		this.soundToggle.isOn = BeanPlayer.Sound.Equals("1");
		this.bgmToggle.onValueChanged.AddListener(delegate(bool enable)
		{
			AudioController.Get().EnableBgm(enable);
		});
		this.soundToggle.onValueChanged.AddListener(delegate(bool enable)
		{
			AudioController.Get().EnableSound(enable);
		});
	}
}
