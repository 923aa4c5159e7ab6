/*
 * Shows the time left until the next gacha spin, counted from the player's last spin date in UTC.
 * Each enable runs Init: if the cooldown has passed, it calls the GachaControl action chosen by
 * autoHide; otherwise a coroutine refreshes two labels every second and calls Init again when it
 * ends. Disabling stops the countdown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopUpGacha : MonoBehaviour
{
	private GachaControl gacha;
	private GameManager gameManager;

	private enum AutoHide
	{
		Remind,
		Skip,	
	}
	
	private TimeSpan gachaSpan;
	private WaitForSeconds wait1s = new WaitForSeconds(1f);

	[SerializeField] private Text gachaSpanTextH;
	[SerializeField] private Text gachaSpanTextM;
	[SerializeField] private AutoHide autoHide;
	
	private void Awake()
	{
		gacha = FindObjectOfType<GachaControl>();
		gameManager = FindObjectOfType<GameManager>();
		gachaSpan = gacha.GetGachaSpan();
	}

	private void OnEnable()
	{
		Init();
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public void Init()
	{
		var now = DateTime.UtcNow;
		var lastGachaSpin = gameManager.playerData.lastGachaSpinDate;
		var timeSince = now - lastGachaSpin;
		if (timeSince >= gachaSpan)
		{
			switch (autoHide)
			{
				case AutoHide.Remind: gacha.ButtonNo();
					break;
				case AutoHide.Skip: gacha.ButtonSkipNo();
					break;
			}
			return;
		}
		StartCoroutine(Timer());
	}

	private IEnumerator Timer()
	{
		// MaxValue has a positive Seconds component, so the loop body runs at least once.
		var tsLeft = TimeSpan.MaxValue;
		while (tsLeft.Seconds > 0)
		{
			tsLeft = gachaSpan - (DateTime.UtcNow - gameManager.playerData.lastGachaSpinDate);
			// Under one hour the labels show minutes and seconds, so 0:05:07 gives 05 and 07;
			// otherwise they show hours and minutes, so 1:02:30 gives 01 and 02.
			if (tsLeft.Hours == 0)
			{
				gachaSpanTextH.text = CheckZero(tsLeft.Minutes);
				gachaSpanTextM.text = CheckZero(tsLeft.Seconds);
			}
			else
			{
				gachaSpanTextH.text = CheckZero(tsLeft.Hours);
				gachaSpanTextM.text = CheckZero(tsLeft.Minutes);
			}
			yield return wait1s;
		}
		Init();
	}
	
	private string CheckZero(int value)
	{
		// Pads single digits to two places: 7 gives 07 and 12 stays 12.
		return (value >= 10) ? $"{value}" : $"0{value}";
	}
}
