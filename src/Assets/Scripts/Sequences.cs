/*
 * Builds one sequence: a rise with rotation, then a Y-scale, while a relative X move spans the
 * whole duration. It plays four yo-yo loops.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour 
{
	public Transform target;

	void Start () 
	{
		Sequence mySequence = DOTween.Sequence();

		mySequence.Append(target.DOMoveY(2, 1));

		mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));

		mySequence.Append(target.DOScaleY(0.2f, 1));

		mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());

		mySequence.SetLoops(4, LoopType.Yoyo);
	}
}
