/*
 * Moves cubeA and cubeB endlessly back and forth by a relative (-2, 2, 0) each second, once by
 * shortcut and once by DOTween.To.
 */
using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour 
{
	public Transform cubeA, cubeB;

	void Start ()
	{
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

		DOTween.To(() => cubeB.position, x => cubeB.position = x,
			new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
	}
}
