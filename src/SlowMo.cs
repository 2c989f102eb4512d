using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SlowMo : Bonus
{
	private float timeScale = 0.3f; // коэффициент замедления времени
	private float slowMoTime = 3f; // длительность слоу мо
	private float inTransitionTime = 0.4f; // длительность входа в слоу мо
	private float outTransitionTime = 0.3f; // длительность выхода из слоу мо
	private GameObject boostTimerObj;
	private Image boostTimer;

	
	protected override void setPicture()
	{
		ico.sprite = Resources.Load<Sprite>("Bonuses/SlowMo");
		show();
	}
	
	// запускаем бонус слоу мо
	protected override void runBonus()
	{
		StartCoroutine("slowMoProcess");
	}

	
	// создаем таймер
	private void createTimer()
	{
		// Only one timer is created per bonus; a missing prefab leaves no timer, and setProgress
		// then does nothing.
		if (boostTimerObj == null)
		{	
			GameObject gamePrefabsObj = Resources.Load<GameObject>("Bonuses/BonusTimer");
			if (gamePrefabsObj != null)
			{
				boostTimerObj = Instantiate(gamePrefabsObj) as GameObject;
				boostTimerObj.transform.SetParent(Interface.obj.transform, false);
				boostTimerObj.name = transform.name + "_timer";
				boostTimer = boostTimerObj.GetComponent<Image>();
			}
		}
	}
	
	
	// сеттер для прогресса таймера
	private void setProgress( float delta )
	{
		if (boostTimer != null)
		{
			boostTimer.fillAmount = delta;
		}
	}
	
	// убиваем таймер
	private void destroyTimer()
	{
		if (boostTimerObj != null)
		{
			Destroy(boostTimerObj);
		}
	}
	
	
	// основной процесс работы бонуса
	private IEnumerator slowMoProcess()
	{
		Bonus.inSlowMoProcess = true; // выставляем статус бонусной процедуры
		createTimer(); // создаем таймер
		
		// Both transitions and the countdown run on unscaled time, so they keep real-time length
		// while Time.timeScale is lowered.
		float startTime = Time.unscaledTime; // момент запуска бонуса
		
		SoundManager.obj.playAudio("SlowMoStart", ChannelType.Default, DB.obj.getOptionsInfo().soundVolume ); // вход в процесс слоу мо
		SoundManager.obj.muteMusic();

		// отмечаем обучение использованию слоу мо как пройденное
		DB.setTutorDoneByType( TutorialType.UseSlowMo );

		// вычитаем это очко для информации, здесь таймскейл еще не тронули
		DB.obj.getBonusInfo().SlowMo--;
		DB.obj.saveBonusInfo();
		DB.obj.getPlayerInfo().slowMoUsed++;
		UberMind.instance.analytics.bonusUsed(BonusType.SlowMo.ToString(), Application.loadedLevel, Interface.obj.getLevelTime()); // аналитика


		// вход в процесс слоумо
		while (Time.unscaledTime < startTime + inTransitionTime)
		{
			float delta = (Time.unscaledTime - startTime) / inTransitionTime;
			Time.timeScale = Mathf.Lerp(1, timeScale, delta);
			// timeScale eases from 1 to 0.3 over 0.4 real seconds; at 0.2 s delta is 0.5, giving a
			// scale of 0.65.
			yield return new WaitForEndOfFrame();
		}
		// The loop exits before delta reaches 1, so the exact target is set here.
		Time.timeScale = timeScale; // выставляем коэффициент слоу мо
		
		
		// начинаем отсчитывать время длительности слоу мо
		startTime = Time.unscaledTime;
		while (Time.unscaledTime < startTime + slowMoTime)
		{
			// The bar drains from full to empty over 3 real seconds; at 1.5 s the fill is 0.5.
			setProgress(1 - (Time.unscaledTime - startTime)  / slowMoTime );
			yield return new WaitForEndOfFrame();
		}
		setProgress(0f);
		
		
		// начинаем отсчитывать время окончания медленного времени
		startTime = Time.unscaledTime;
		SoundManager.obj.playAudio("SlowMoEnd", ChannelType.Default, DB.obj.getOptionsInfo().soundVolume ); // выход из процесса слоу мо
		while (Time.unscaledTime < startTime + outTransitionTime)
		{
			float delta = (Time.unscaledTime - startTime) / outTransitionTime;
			Time.timeScale = Mathf.Lerp(timeScale, 1, delta);
			yield return new WaitForEndOfFrame();
		}
		// The loop ends just short of a scale of 1, so for this extra 0.6 s of scaled time the
		// game runs at almost full speed.
		yield return new WaitForSeconds(0.6f);
		// Music stays muted if the player died during the slowdown.
		if (!Player.obj.isDie)
		{
			SoundManager.obj.unMuteMusic();
		}
		// Normal time and both static flags are restored only here, at the end of the coroutine.
		Time.timeScale = 1; // возвращаем нормальный ход времени
		Bonus.bonusInProcess = false; // выставляем статус бонусной процедуры
		Bonus.inSlowMoProcess = false;
		destroyTimer(); // убиваем таймер
		destroy(true);
		
	}
}
