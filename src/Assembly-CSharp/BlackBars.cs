/*
 * Slides two letterbox bars toward each other by displacement and back, relative to the local
 * positions captured in Start. Setting active runs one in, one-second hold, out Sequence.
 * SeriousMode and UnSeriousMode run only the in or out half; UnSerious starts from the displaced
 * position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlackBars : MonoBehaviour
{
	public Transform topBar;

	public Transform botBar;

	private Vector2 oriPosT;

	private Vector2 oriPosB;

	public bool active;

	/// <summary>
	/// With 50, the top bar moves from its start y down by 50 and the bottom bar up by 50.
	/// </summary>
	public float displacement;

	private void Start()
	{
		oriPosT = topBar.localPosition;
		oriPosB = botBar.localPosition;
	}

	private void Update()
	{
		if (active)
		{
			StartCoroutine(Sequence());
			// Cleared at once, so the sequence starts once each time active is set, not every
			// frame.
			active = false;
		}
	}

	private IEnumerator Sequence()
	{
		float duration = 0f;
		while (duration <= 1f)
		{
			// Each slide takes about one second of scaled time; Vector2.Lerp clamps t above 1, so
			// the last step lands exactly on the target.
			duration += Time.deltaTime * 1f;
			topBar.localPosition = Vector2.Lerp(oriPosT, oriPosT - new Vector2(0f, displacement), duration);
			botBar.localPosition = Vector2.Lerp(oriPosB, oriPosB + new Vector2(0f, displacement), duration);
			yield return null;
		}
		duration = 0f;
		yield return new WaitForSeconds(1f);
		while (duration <= 1f)
		{
			duration += Time.deltaTime * 1f;
			topBar.localPosition = Vector2.Lerp(oriPosT - new Vector2(0f, displacement), oriPosT, duration);
			botBar.localPosition = Vector2.Lerp(oriPosB + new Vector2(0f, displacement), oriPosB, duration);
			yield return null;
		}
	}

	private IEnumerator Serious()
	{
		float duration = 0f;
		while (duration <= 1f)
		{
			duration += Time.deltaTime * 1f;
			topBar.localPosition = Vector2.Lerp(oriPosT, oriPosT - new Vector2(0f, displacement), duration);
			botBar.localPosition = Vector2.Lerp(oriPosB, oriPosB + new Vector2(0f, displacement), duration);
			yield return null;
		}
	}

	private IEnumerator UnSerious()
	{
		float duration = 0f;
		while (duration <= 1f)
		{
			duration += Time.deltaTime * 1f;
			topBar.localPosition = Vector2.Lerp(oriPosT - new Vector2(0f, displacement), oriPosT, duration);
			botBar.localPosition = Vector2.Lerp(oriPosB + new Vector2(0f, displacement), oriPosB, duration);
			yield return null;
		}
	}

	public void SeriousMode()
	{
		StartCoroutine(Serious());
	}

	public void UnSeriousMode()
	{
		StartCoroutine(UnSerious());
	}
}
